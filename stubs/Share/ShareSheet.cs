// Stand-in for the phone's share sheet (the system dialog in which the player picks where to share).
// There is no phone here: it reports what is shared and answers that the sharing is done.
using System;
using UnityEngine;

public static class ShareSheet
{
    /// <summary>
    /// Shows the sheet for _text; _onDone runs when the player is done with it.
    /// </summary>
    public static void Share(string _text, Action _onDone)
    {
        Debug.Log("[Share] " + _text);

        if (_onDone != null)
        {
            _onDone();
        }
    }
}
