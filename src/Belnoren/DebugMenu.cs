/*
 * Draws an IMGUI debug overlay made of DebugSection tabs, with all state static and shared by
 * every DebugMenu component. Initiate builds the sections and their enable switches once.
 * TickOpen, called per tap, toggles the overlay after ten taps. Update ticks each enabled section.
 * OnGUI draws the collapsed "+" button, the tab row with paging and the selected section, or a
 * modal number prompt started by StartNumberWindow. While the overlay is open the current
 * EventSystem is disabled, so taps do not reach the game's UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Belnoren
{
	public class DebugMenu : MonoBehaviour
	{
		private const string build = "2018_12_05_03";
		public const bool debug = true;
		public static List<DebugSection> sections;

		private static PrefBool debugActive;
		public static PrefBool debugEnabledAll;
		private static ServerBool generalSwitch;
		private static bool initiated = false;

		public static bool active
		{
			get
			{
				return debugActive.content;
			}
		}
		/// <summary>
		/// True only when the server switch is on and either every section is enabled or at least
		/// one section's own switch is set.
		/// </summary>
		private static bool debugEnabled
		{
			get
			{
				if (debugEnabledAll.content)
				{
					return generalSwitch.content;
				}
				else
				{
					for (int s = 0; s < sections.Count; s++)
					{
						if (sections[s].sectionEnabled.content)
						{
							return generalSwitch.content;
						}
					}
				}
				return false;
			}
		}

		private static bool onNumberWindow = false;
		private static int numberWindowMin = 0;
		private static int numberWindowMax = 1;
		private static Action<int> numberWindowAction = null;

		/// <summary>
		/// Ignored when _min exceeds _max or no callback is given. Otherwise OnGUI shows only this
		/// prompt until the player presses OK with a valid number or presses Cancel.
		/// </summary>
		public static void StartNumberWindow(int _min,int _max,int _current,Action<int> _onEnd)
		{
			if (_min <= _max && _onEnd != null)
			{
				onNumberWindow = true;
				numberWindowMax = _max;
				numberWindowMin = _min;
				currentWindowNumber = _current.ToString();
				numberWindowAction = _onEnd;
			}
		}
		public static void Initiate()
		{
			if (!initiated)
			{
				sections = new List<DebugSection>(32);
				sections.Add(new DebugMenu_Data());
				sections.Add(new DebugMenu_Kitchen());
				debugEnabledAll = new PrefBool("belnoren_debugmenu_enabledAll", Pref.MergeType.Local, false);
				debugActive = new PrefBool("belnoren_debugmenu_active", Pref.MergeType.Local, false);
				generalSwitch = ServerConfigs.GetVar("belnoren_debugmenu_generalSwitch", true, ServerConfigs.ProviderType.Any);
				eventSystem = EventSystem.current;
				initiated = true;
			}
		}
		private static int open = 0;
		private static EventSystem eventSystem = null;
		public static bool showing = false;
		public static void TickOpen()
		{
			if (!initiated)
			{
				Initiate();
			}
			if (!debugEnabled)
			{
				return;
			}
			// Example: ten calls while enabled flip debugActive once and reset the count. Turning
			// it off also forces showing to false.
			open++;
			if (open >= 10)
			{
				debugActive.SetValue(!debugActive.content, false);
				showing = showing && debugActive.content;
				if (eventSystem == null)
				{
					eventSystem = EventSystem.current;
				}
				eventSystem.enabled = !showing;
				open = 0;
			}
		}

		private static int currentSection = -1;
		private static int page = 0;

		private static string currentWindowNumber = "0";
		public void Start()
		{
			DebugMenu.Initiate();
		}
		public void Update()
		{
			if (!initiated || !debugEnabled)
			{
				return;
			}
			for (int s = 0; s < sections.Count; s++)
			{
				if (debugEnabledAll.content || sections[s].sectionEnabled.content)
				{
					// Unscaled time keeps sections ticking while the game is paused. The flag
					// tells a section whether it is the selected tab.
					sections[s].Update(Time.unscaledDeltaTime, s == currentSection);
				}
			}
		}
		private void OnGUI()
		{
			if (!(initiated && debugEnabled) || !active)
			{
				return;
			}

			// The number prompt replaces the whole overlay and hides the tab bar until it closes.
			if (onNumberWindow)
			{
				OnNumberWindow();
				return;
			}
			if (!showing)
			{
				if (GUI.Button(new Rect(0, Screen.height * 0.45f, Screen.width * 0.1f, Screen.width * 0.1f), "+"))
				{
					showing = true;
					eventSystem.enabled = false;
					if (currentSection >= 0)
					{
						sections[currentSection].Show();
					}
				}
				return;
			}

			if (GUI.Button(new Rect(0f, 0, Screen.width * 0.5f, Screen.height * 0.05f), "Build: " + build))
			{

			}

			if (GUI.Button(new Rect(Screen.width * 0.5f, 0, Screen.width * 0.5f, Screen.height * 0.05f), "CLOSE"))
			{
				showing = false;
				eventSystem.enabled = true;
				sections[currentSection].Hide();
			}

			int enabledSections = 0;
			foreach (DebugSection s in sections)
			{
				if (debugEnabledAll.content || s.sectionEnabled.content)
				{
					enabledSections++;
				}
			}


			// Example: portrait with 7 enabled sections gives 5 slots with paging on, 4 tabs per
			// page and the last slot for ">". The page count is 7/4+1 = 2, and page 1 shows the
			// last 3. Exactly 5 enabled sections use all 5 slots with no paging.
			bool portrait = Screen.orientation != ScreenOrientation.LandscapeLeft;
			int maxPrColumn = ((portrait) ? 5 : 9);
			bool pageControl = maxPrColumn < enabledSections;
			int perPage = (maxPrColumn == enabledSections)? maxPrColumn : Mathf.Min(maxPrColumn - 1, enabledSections);
			int width = Screen.width / maxPrColumn;


			int lastSection = currentSection;
			int buttons = 0;
			int passed = 0;
			for (int s = 0; s < sections.Count; s++)
			{
				if (buttons >= perPage)
				{
					break;
				}
				if (!debugEnabledAll.content && !sections[s].sectionEnabled.content)
				{
					continue;
				}
				// Sections before the current page are counted in passed but not drawn.
				if (passed >= page * (perPage))
				{
					GUI.color = (currentSection == s) ? Color.yellow : Color.white;
					if (GUI.Button(new Rect(width * buttons, Screen.height * 0.05f, width, Screen.height * 0.05f), sections[s].title))
					{
						currentSection = s;
					}
					GUI.color = Color.white;
					buttons++;
				}
				passed++;
			}
			if (pageControl)
			{
				if (GUI.Button(new Rect(Screen.width - width, Screen.height * 0.05f, width, Screen.height * 0.05f), ">"))
				{
					page = (page + 1) % ((enabledSections / perPage) + 1);
				}
			}

			// On the first drawn frame no tab is chosen yet, so section 0 is selected and entered.
			if (lastSection < 0)
			{
				lastSection = 0;
				currentSection = 0;
				sections[0].Enter();
			}
			// The new tab is entered before the old one is exited.
			if (lastSection != currentSection)
			{
				sections[currentSection].Enter();
				sections[lastSection].Exit();
			}
			if (debugEnabledAll.content || sections[currentSection].sectionEnabled.content)
			{
				// Content starts at 12.5% of the screen height, below the build bar and the tab
				// row, which each take 5%.
				sections[currentSection].Draw(Screen.height * 0.125f);
			}
		}



		private static void OnNumberWindow()
		{
			// The text is kept in currentWindowNumber between frames so typing persists.
			currentWindowNumber = GUI.TextField(new Rect(Screen.width * 0.25f, Screen.height * 0.4f, Screen.width * 0.5f, Screen.height * 0.1f), currentWindowNumber);
			if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.5f, Screen.width * 0.25f, Screen.height * 0.1f), "OK", DebugSection.GetDefaultStyle()))
			{
				int number = 0;

				// Input that does not parse keeps the window open. A number outside the window's min
				// and max is clamped to them.
				if (Int32.TryParse(currentWindowNumber, out number))
				{
					onNumberWindow = false;
					numberWindowAction(Mathf.Clamp(number, numberWindowMin, numberWindowMax));
				}
			}
			if (GUI.Button(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 0.25f, Screen.height * 0.1f), "Cancel", DebugSection.GetDefaultStyle()))
			{
				onNumberWindow = false;
			}
		}
	}
}
