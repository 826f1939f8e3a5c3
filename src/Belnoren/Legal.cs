/*
 * Tracks the player's consent answer and minor flag in stored prefs, tells listeners when the
 * effective consent flips and reports each answer to a stats endpoint through Beacon's web read. A
 * fetched consent text decides whether asking is needed at all. state reads the prefs directly, so
 * Initialize, which consented calls, must have run first.
 */
using System;
using UnityEngine;

namespace Belnoren
{
	public static class Legal
	{
		public static PrefString consentText;
		private static PrefBool minor;
		private static PrefBool consent;
		private static PrefBool askedFirst;

		private static Action onChangedConsent;

		public const String defaultConsentText = "n";
		private const float timeOut = 3f;

		private enum LegalState
		{
			yes,
			no,
			min
		}
		/// <summary>
		/// The minor flag outranks consent, so a minor with consent stored still counts as min.
		/// </summary>
		private static LegalState state
		{
			get
			{
				if (minor.content)
				{
					return LegalState.min;
				}
				else
				{
					return ((consent.content) ? LegalState.yes : LegalState.no);
				}
			}
		}
		public static bool consented
		{
			get
			{
				Initialize();
				// With the default text "n", hideConsent is true, so consent counts as given until
				// a fetched text differs.
				return hideConsent || (!minor.content && consent.content);
			}
		}
		public static bool hideConsent
		{
			get
			{
				return consentText.content == "N" || consentText.content == "n";
			}
		}

		public static bool Initialize()
		{
			if (minor == null)
			{
				minor = new PrefBool("legal_minor", Pref.MergeType.Local, false);
				consent = new PrefBool("legal_consent", Pref.MergeType.Local, false);
				askedFirst = new PrefBool("legal_asked", Pref.MergeType.Local, false, true);
				consentText = new PrefString("legal_text", Pref.MergeType.Local, defaultConsentText, true, string.Empty);
			}
			return askedFirst.content;
		}

		public static void Register(Action _onChangedConsent)
		{
			onChangedConsent += _onChangedConsent;
		}
		public static void Forget(Action _onChangedConsent)
		{
			onChangedConsent -= _onChangedConsent;
		}

		public static void HitMinor()
		{
			// Snapshots the old state and effective consent. The listener then fires only on a
			// flip, and the stats call can name the transition.
			LegalState s = state;
			bool o = consented;

			minor.SetValue(true, false);

			if (onChangedConsent != null && consented != o)
			{
				onChangedConsent.Invoke();
			}
			// The first answer ever reports just the new state and marks the question asked. Later
			// answers report old_new, and only when the state changed.
			if (!askedFirst.content)
			{
				SendBase(state);
				askedFirst.SetValue(true, false);
			}
			else
			{
				SendChange(s, state);
			}
		}
		public static void HitNoConsent()
		{
			LegalState s = state;
			bool o = consented;

			minor.SetValue(false, false);
			consent.SetValue(false, false);


			if (onChangedConsent != null && consented != o)
			{
				onChangedConsent.Invoke();
			}
			if (!askedFirst.content)
			{
				SendBase(state);
				askedFirst.SetValue(true, false);
			}
			else
			{
				SendChange(s, state);
			}
		}
		public static void HitConsent()
		{
			LegalState s = state;
			bool o = consented;

			minor.SetValue(false, false);
			consent.SetValue(true, false);

			if (onChangedConsent != null && consented != o)
			{
				onChangedConsent.Invoke();
			}
			if (!askedFirst.content)
			{
				SendBase(state);
				askedFirst.SetValue(true, false);
			}
			else
			{
				SendChange(s, state);
			}
		}

		public const string checkConsent = "https://consent-config.example/activeG_ANDROID";


		public static bool read = false;
		private static bool reading = false;
		private static Action onRead;
		/// <summary>
		/// Fetches the consent text only until one success. A caller that asks while a fetch runs
		/// is called back when it ends, and one that asks after a success at once. The callback is
		/// skipped if the caller object has been destroyed.
		/// </summary>
		public static void RefreshConsent(Action _callback, GameObject _caller)
		{
			Initialize();
			if (!read)
			{
				onRead += () =>
				{
					if (_caller != null && _callback != null)
					{
						_callback.Invoke();
					}
				};
				if (!reading)
				{
					reading = true;
					Beacon.ReadFirebaseWS
					(
						checkConsent,
						(String text) =>
						{
							// A read that times out, errors or returns empty text leaves read
							// false, so the next RefreshConsent fetches again.
							read = true;
							consentText.SetValue(text, false);
						},
						(bool a) =>
						{
							reading = false;
							// onRead is cleared before invoking, so each waiting callback runs
							// once. It is never null here, because RefreshConsent adds a callback
							// before starting the read.
							Action waiting = onRead;
							onRead = null;
							waiting.Invoke();
						},
						timeOut
					);
				}
			}
			else if (_caller != null && _callback != null)
			{
				_callback.Invoke();
			}
		}

		private const string stats_base = "https://consent-config.example/g_android_";

		/// <summary>
		/// Sends the first answer. When that read ends either way, it starts a second read to the
		/// total counter.
		/// </summary>
		private static void SendBase(LegalState _state)
		{
			Initialize();
			String url = stats_base;
			url += LegalStateToString(_state);
			Beacon.ReadFirebaseWS
			(
				url,
				(String a) =>
				{
				},
				(bool a) =>
				{
					Beacon.ReadFirebaseWS
					(
						"https://consent-config.example/g_android_total",
						(String g) =>
						{
						},
						(bool h) =>
						{
						},
						timeOut
					);
				},
				timeOut
			);
		}

		private static void SendChange(LegalState _state, LegalState _state2)
		{
			if (_state2 != _state)
			{
				Initialize();
				String url = stats_base;
				url += LegalStateToString(_state);
				// Example: a change from yes to no appends "yes_no".
				url += "_" + LegalStateToString(_state2);
				Beacon.ReadFirebaseWS
				(
					url,
					(String a) =>
					{
					},
					(bool a) =>
					{
					},
					timeOut
				);
			}
		}
		private static string LegalStateToString(LegalState _state)
		{
			String l = String.Empty;
			switch (_state)
			{
				case LegalState.no:
					l = "no";
					break;
				case LegalState.yes:
					l = "yes";
					break;
				case LegalState.min:
					l = "min";
					break;
			}
			return l;
		}
	}
}
