/*
 * Debug menu section that draws a column of data buttons, where the erase buttons need several
 * confirming taps. Entering the section resets the tap counters.
 */
using UnityEngine;

namespace Belnoren
{
	/// <summary>
	/// Gameplay section data load, save, erase.
	/// </summary>
	public class DebugMenu_Data : DebugSection
	{
		public DebugMenu_Data() : base("DATA","data")
		{
		}

		public override void Enter ()
		{
			// Each counter restarts at maxTaps, so a confirmation begun on an earlier visit does
			// not carry over.
			sureLocal = sureCloud = sureAll = maxTaps;
		}

		public override void Draw (float _y = 0, float _x = 0)
		{
			float _cx = _x;
			float _cy = _y;
			float _w = Screen.width * 0.33334f;
			float _h = Screen.height * 0.1f;

			if (Button(ref _cx, ref _cy, _w, _h, "FORCE SYNC"))
			{
				SaveCentral.saveCount.SetValue(SaveCentral.saveCount.content+1, false);
			}

			if (Button(ref _cx, ref _cy, _w, _h, "ERASE LOCAL" + (sureLocal < maxTaps ? "? " + (sureLocal+1) : "")))
			{
				// Starting from 3, three taps take the counter to 2, 1 and 0 while the label reads
				// "? 3", "? 2", "? 1". The fourth tap deletes all PlayerPrefs and quits.
				if (sureLocal == 0)
				{
					PlayerPrefs.DeleteAll();
					Quit();
				}
				sureLocal--;
			}

			if (Button(ref _cx, ref _cy, _w, _h, "ERASE CLOUD" + (sureCloud < maxTaps ? "? " + (sureCloud+1) : "")))
			{
				if (sureCloud == 0)
				{
					sureCloud = maxTaps;
				}
				else
				{
					sureCloud--;
				}
			}

			if (Button(ref _cx, ref _cy, _w, _h, "ERASE ALL" + (sureAll < maxTaps ? "? " + (sureAll+1) : "")))
			{
				sureAll--;
			}
		}

		int sureLocal, sureCloud, sureAll;
		const int maxTaps = 3;

		public static void Quit()
		{
			Application.Quit();
		}
	}

}
