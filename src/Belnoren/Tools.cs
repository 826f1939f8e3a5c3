/*
 * Static helpers: Unix-style time counts, clock-style duration text, powers of two, and outlined
 * on-screen debug labels drawn with IMGUI.
 */
using System;
using UnityEngine;

namespace  Belnoren
{
	public static class Tools
	{
	    /// <summary>
	    /// Holds the frame number of the last computation. Starting at -1, it cannot match any real
	    /// frame, so the first call always computes.
	    /// </summary>
	    private static int nowSeconds_tick = -1;
	    private static long nowSeconds_cache;
	    public static long NowSeconds()
	    {
	        // The result is computed once per frame, so every call within the same frame returns
	        // the same second count. It counts from DateTime.Now, which is local clock time.
	        int frame = Time.frameCount;
	        if (frame != nowSeconds_tick)
	        {
	          DateTime thistime1970 = new DateTime(1970,1,1,0,0,0,0);
	          nowSeconds_cache = (long)((DateTime.Now - thistime1970).TotalSeconds);
	          nowSeconds_tick = frame;
	        }
	        return nowSeconds_cache;
	    }
	    public static long NowDays()
	    {
	    	DateTime thistime1970 = new DateTime(1970,1,1,0,0,0,0);
	        return (long)((DateTime.Now - thistime1970).TotalDays);
	    }
	    


	    public static string SecondsToText(int _seconds, bool _hours = true, bool _minutes = true)
	    {
	        string toReturn = string.Empty;   

	        // For example, 3725 seconds gives hLeft 1, which leaves 125. That gives mLeft 2, which
	        // leaves 5, so the text is "01:02:05". A zero hour or minute field is left out only
	        // when its flag is false.
	        int hLeft = _seconds/3600;
	        _seconds = _seconds - (hLeft*60*60);


	        int mLeft = _seconds/60;
	        _seconds = _seconds - (mLeft*60);
	        if (hLeft > 0 | _hours)
	            toReturn += hLeft.ToString("00") + ":";
	        if (mLeft > 0 || _minutes)
	            toReturn += mLeft.ToString("00") + ":";

	        return toReturn + _seconds.ToString("00");
	    }

	    public static int Power2(int _power)
	    {
	        // C# uses only the low five bits of an int shift count. So 31 gives int.MinValue and
	        // 32 gives 1 again.
	        return 1 << _power;
	    }

	    private static GUIStyle debugTextStyle;
	    public static void DebugText(string _text, int _x, int _y, int _size = 20)
	    {
	        DebugText(_text, _x, _y, Color.white, _size);
	    }
	    public static void DebugText(string _text, int _x, int _y, Color _color, int _size = 20)
	    {
	        if (debugTextStyle == null)
	        {
	            // The style is created lazily because GUI.skin can only be read inside OnGUI, so
	            // callers must draw from there.
	            debugTextStyle = new GUIStyle(GUI.skin.label);
	        }
	        // The size is scaled against an 800-pixel-tall screen: size 20 at height 1600 becomes
	        // 40.
	        debugTextStyle.fontSize = Mathf.CeilToInt(_size * (Screen.height/800f));

	        // Four black copies offset by one pixel form an outline behind the coloured text.
	        // GUI.color is then reset to white for later drawing.
	        GUI.color = Color.black;
	        GUI.Label(new Rect(_x - 1, _y, Screen.width, Screen.height), _text, debugTextStyle);
	        GUI.Label(new Rect(_x + 1, _y, Screen.width, Screen.height), _text, debugTextStyle);
	        GUI.Label(new Rect(_x, _y - 1, Screen.width, Screen.height), _text, debugTextStyle);
	        GUI.Label(new Rect(_x, _y + 1, Screen.width, Screen.height), _text, debugTextStyle);
	        GUI.color = _color;
	        GUI.Label(new Rect(_x, _y, Screen.width, Screen.height), _text, debugTextStyle);
	        GUI.color = Color.white;
	    }
	}
}
