/*
 * Base class for a debug-menu tab. Subclasses override the empty hooks that DebugMenu calls, and
 * the static Button and style helpers lay out IMGUI buttons.
 */
using UnityEngine;

namespace Belnoren
{
	public class DebugSection
	{
		public static GUIStyle style = new GUIStyle("box");
		public string title;
		public string id;
		public PrefBool sectionEnabled;
		public DebugSection(string _title,string _id)
		{
			title = _title;
			id = _id;
			sectionEnabled = new PrefBool("belnoren_debugmenu_sectionEnabled_" + id,Pref.MergeType.Local, false);
		}
		public virtual void Draw(float _y = 0,float _x = 0)
		{

		}
		public virtual void Enter()
		{

		}
		public virtual void Exit()
		{

		}
		public virtual void Show()
		{

		}
		public virtual void Hide()
		{

		}
		public virtual void Update(float _deltaTime, bool _active)
		{

		}
		/// <summary>
		/// Advances _x by the width and wraps to a new row near the screen edge. For example, a
		/// width of Screen.width/4 wraps after four buttons.
		/// </summary>
		public static bool Button(ref float _x, ref float _y, float _width, float _height, string _content)
		{
			Rect r = new Rect(_x, _y, _width, _height);
			_x += _width;
			if (_x >= Screen.width - 1)
			{
				_y += _height;
				_x = 0;
			}
			GetDefaultStyle();
			return GUI.Button(r, _content, style);
		}
		public static GUIStyle GetDefaultStyle()
		{
			style = GUI.skin.button;
			// Font size steps by 12 for each 614 pixels of height, rounded. A height of 1080 gives
			// 24.
			style.fontSize = Mathf.RoundToInt(Screen.height / 614f) * 12;
			return style;
		}
	}
}
