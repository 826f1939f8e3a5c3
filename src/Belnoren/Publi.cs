/*
 * Coordinates ads across an ordered array of network adapters, trying each in turn until one
 * reports success. Remote flags can let an interstitial stand in for a rewarded video or suppress
 * interstitials. A rewarded show stores its callbacks, and its finish and close events, arriving
 * in either order, decide whether the reward runs. Interstitials are spaced by a server-set
 * cooldown, and music is muted while an ad shows.
 */
using System;
using UnityEngine;

namespace Belnoren
{
	public static class Publi
	{
		private static PubliNetwork[] networks;
		public static PrefBool swapInterstitial;
		public static PrefBool removeInterstitial;
		public static PrefBool noadsPref;
		private static int m_noadsDebug = 5;
		public static int noadsDebug
		{
			get
			{
				return m_noadsDebug;
			}
			set
			{
				m_noadsDebug = value;
				if (value == 0)
				{
					Debug.Log("SHOWING ADS");
					ReloadInterstitial();
				}
			}
		}
		public static bool noads
		{
			get
			{
				// Interstitials are suppressed only while noadsDebug stays above 0. It starts at
				// 5, and setting it to 0 lets them show again and reloads one.
				return (noadsPref.content || removeInterstitial.content) && noadsDebug > 0;
			}
		}
		public static bool ready
		{
			get
			{
				// With the swap flag a ready interstitial also counts. A ready video always does.
				if (swapInterstitial.content)
				{
					foreach (PubliNetwork n in networks)
					{
						if (n.InterstitialReady())
						{
							return true;
						}
					}
				}
				foreach (PubliNetwork n in networks)
				{
					if (n.VideoReady())
					{
						return true;
					}
				}
				return false;
			}
		}
		public static bool readyInterstitial
		{
			get
			{
				foreach (PubliNetwork n in networks)
				{
					if (n.InterstitialReady())
					{
						return true;
					}
				}
				return false;
			}
		}

		public static bool onVideo = false;
		public static bool onInterstitial = false;
		public static bool rewarded = true;
		public static bool closed = true;

		private static Action rewardedSuccessAction = null;
		private static Action closeAction = null;

		public static ServerFloat interstitialTime;
		public static float lastInterstitial = 0;

		public static bool ShowRewardedAd(Action _successAction, Action _showAction, Action _closeAction)
		{
			rewardedSuccessAction = _successAction;
			closeAction = _closeAction;

			// Both flags reset, so the finish and close events of this show are tracked from
			// scratch.
			rewarded = false;
			closed = false;

			if (ready)
			{
				bool done = false;
				// The interstitial stands in only when one is actually ready. Otherwise videos are
				// tried, even with the swap flag on.
				if (swapInterstitial.content && readyInterstitial)
				{
					foreach (PubliNetwork n in networks)
					{
						if (n.ShowInterstitial())
						{
							done = true;
							break;
						}
					}
				}
				else
				{
					foreach (PubliNetwork n in networks)
					{
						if (n.ShowVideo())
						{
							done = true;
							break;
						}
					}
				}
				if (done)
				{
					MelvovexAudio.musicVolume = 0f;
					onVideo = true;
					_showAction?.Invoke();
				}
				return done;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Example: finish then close pays at the close. Close then finish pays at the finish,
		/// after the close action already ran.
		/// </summary>
		public static void RewardedVideoFinished()
		{
			if (!rewarded)
			{
				rewarded = true;
			}
			if (closed)
			{
				DoEnd();
			}
		}
		public static void RewardedVideoClose()
		{
			onVideo = false;
			closed = true;
			MelvovexAudio.musicVolume = (Options.music.content) ? 1 : 0;
			if (rewarded)
			{
				DoEnd();
			}
			else
			{
				// Closed without finishing, so the close action runs but the reward does not.
				DoEndLight();
			}
		}
		public static bool ShowInterstitial()
		{
			// Example: with the default 120 s cooldown, an interstitial at time 30 blocks another
			// until the time passes 150.
			if (!noads && Time.time - lastInterstitial > interstitialTime.content && readyInterstitial)
			{
				foreach (PubliNetwork n in networks)
				{
					if (n.ShowInterstitial())
					{
						onInterstitial = true;
						lastInterstitial = Time.time;
						MelvovexAudio.musicVolume = 0f;
						return true;
					}
				}
				return false;
			}
			return false;
		}
		public static void ReloadInterstitial()
		{
			foreach (PubliNetwork n in networks)
			{
				if (n.LoadInterstitial())
				{
					break;
				}
			}
		}

		public static void InterstitialFail()
		{
			if (swapInterstitial.content && onVideo)
			{
				RewardedVideoClose();
			}
			onInterstitial = false;
			MelvovexAudio.musicVolume = (Options.music.content) ? 1 : 0;
		}
		public static void InterstitialClose()
		{
			if (swapInterstitial.content && onVideo)
			{
				RewardedVideoFinished();
				RewardedVideoClose();
			}
			onInterstitial = false;
			MelvovexAudio.musicVolume = (Options.music.content) ? 1 : 0;
		}

		private static void DoEnd()
		{
			if (rewardedSuccessAction != null)
			{
				rewardedSuccessAction.Invoke();
			}
			// A paid reward restarts the interstitial cooldown too.
			lastInterstitial = Time.time;
			DoEndLight();
		}
		private static void DoEndLight()
		{
			// The close action runs once: a finish that comes after the close gives only the reward.
			if (closeAction != null)
			{
				closeAction.Invoke();
				closeAction = null;
			}
		}
		public static void Initialize(PubliNetwork[] _networks)
		{
			noadsPref = SaveCentral.GetPref("noads") as PrefBool;
			swapInterstitial = new PrefBool("publi_swapInterstitial", Pref.MergeType.Local, false);
			removeInterstitial = new PrefBool("publi_removeInterstitial", Pref.MergeType.Local, false);
			RefreshSwap();
			RefreshRemoveInterstitials();
			// The array is copied, so its order sets network priority and later replacing entries
			// in the caller's array has no effect.
			networks = new PubliNetwork[_networks.Length];
			lastInterstitial = 0;
			interstitialTime = new ServerFloat("interstitialTime", 120, ServerConfigs.ProviderType.Any);
			// Starting one cooldown in the past lets the first interstitial show as soon as
			// Time.time is above 0.
			lastInterstitial = 0-interstitialTime.content;

			for (int n = 0; n < networks.Length; n++)
			{
				networks[n] = _networks[n];
			}
			foreach (PubliNetwork net in networks)
			{
				net.Initialize();
			}
		}

		public const string checkSwap = "https://ads-config.example/swapAd_ANDROID";
		public const string checkRemoveInterstitials = "https://ads-config.example/removeAd_ANDROID";

		private static bool readingSwap = false;
		private static bool readingRemoveInterstitials = false;
		private static bool readSwap = false;
		private static bool readRemoveInterstitials = false;
		public static void RefreshSwap()
		{
			if (!readingSwap)
			{
				readingSwap = true;
				Beacon.ReadFirebaseWS
				(
					checkSwap,
					(string content) =>
					{
						// Any text beginning with "1" turns the flag on, and other text turns it
						// off.
						swapInterstitial.SetValue(content.StartsWith("1"), false);
						ReloadInterstitial();
					},
					(bool success) =>
					{
						readingSwap = false;
						// readSwap stays true after any read that did not time out, even one that
						// returned an error.
						readSwap |= success;
					},
					3f
				);
			}
		}
		public static void RefreshRemoveInterstitials()
		{
			if (!readingRemoveInterstitials)
			{
				readingRemoveInterstitials = true;
				Beacon.ReadFirebaseWS
				(
					checkRemoveInterstitials,
					(string content) =>
					{
						removeInterstitial.SetValue(content.StartsWith("1"), false);
						ReloadInterstitial();
					},
					(bool success) =>
					{
						readingRemoveInterstitials = false;
						readRemoveInterstitials |= success;
					},
					3f
				);
			}
		}
	}
}
