/*
 * Keeps one object alive across scene loads and spawns or removes the analytics object as the
 * consent state in Legal changes. The first instance registers itself and a consent listener, and
 * later copies destroy themselves. The static read helper runs a timed web read as a coroutine,
 * passes the fetched text and then reports whether the read ended before the timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belnoren
{
	public class Beacon : MonoBehaviour
	{
		public static Beacon instance;
		public GameObject gameAnalyticsPrefab;
		[System.NonSerialized]
		public GameObject gameAnalytics;

		public GameObject consentPrefab;

		private bool initialized = false;
		void Awake()
		{
			Initialize();
		}
		void Update()
		{
			Initialize();
		}
		/// <summary>
		/// Runs once unless forced. The initialized flag also decides whether OnDestroy
		/// unregisters, so a destroyed duplicate never removes the listener that the first instance
		/// added.
		/// </summary>
		private void Initialize(bool _force = false)
		{
			if (!initialized || _force)
			{
				if (instance != null)
				{
					Destroy(gameObject);
				}
				else
				{
					DontDestroyOnLoad(gameObject);
					instance = this;
					ConsiderGameAnalytics();
					Legal.Register(ConsiderGameAnalytics);
					initialized = true;
				}
			}
		}
		void OnDestroy()
		{
			if (initialized)
			{
				Legal.Forget(ConsiderGameAnalytics);
			}
		}
		void ConsiderGameAnalytics()
		{
			if (gameAnalyticsPrefab != null && Legal.consented)
			{
				gameAnalytics = Instantiate(gameAnalyticsPrefab);
			}

			if (!Legal.consented && gameAnalytics != null)
			{
				Destroy(gameAnalytics);
			}
		}

		public void ShowConsent()
		{
			Instantiate(consentPrefab);
		}
		/// <summary>
		/// Host order is the given behaviour, then the singleton, then a fresh CoroutineCaller.
		/// </summary>
		public static void ReadFirebaseWS(String _url, Action<String> _onSuccess, Action<bool> _onEnd, float _timeOut = 3f, MonoBehaviour _go = null)
		{
			if (_go != null)
			{
				_go.StartCoroutine(M_ReadFirebaseWS(_url, _onSuccess, _onEnd, _timeOut));
			}
			else
			{
				if (instance != null)
				{
					instance.StartCoroutine(M_ReadFirebaseWS(_url, _onSuccess, _onEnd, _timeOut));
				}
				else
				{
					CoroutineCaller.Create().StartCoroutine(M_ReadFirebaseWS(_url, _onSuccess, _onEnd, _timeOut));
				}
			}
		}
		public static IEnumerator M_ReadFirebaseWS(String _url, Action<String> _onSuccess, Action<bool> _onEnd, float _timeOut)
		{

			WWW www = new WWW(_url);
			float timer = 0;
			bool failed = false;
			// The timer adds scaled delta time, so with a time scale of 0 it never advances.
			// _onEnd(true) also follows an HTTP error, and only _onSuccess is skipped then.
			while (!www.isDone)
			{
				if (timer > _timeOut)
				{
					failed = true;
					break;
				}
				timer += Time.deltaTime;
				yield return null;
			}
			if (failed)
			{
				www.Dispose();
			}
			else
			{
				if (www.error == null && !String.IsNullOrEmpty(www.text))
				{
					_onSuccess?.Invoke(www.text);
				}
				www.Dispose();
			}
			_onEnd?.Invoke(!failed);
		}
	}
}
