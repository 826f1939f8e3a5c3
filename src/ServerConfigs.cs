/*
 * Holds a static registry of keyed server variables and a list of providers. Initialize and
 * TryConnect forward to every provider in list order. RegisterCallback stores a callback for
 * OnProcessed and also runs it at once for each provider whose getFirst is set. GetVar hands back
 * the registered variable for a key or builds one from the default.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ServerConfigs {
	public enum ProviderType {
		None = 100,
		/// <summary>
		/// Any takes the value after None, so it is 101, while Firebase is 0.
		/// </summary>
		Any,
		Firebase = 0
	}

	static System.Action onProcessed;

	static Dictionary<string,ServerVar> m_serverVars = null;
	public static Dictionary<string,ServerVar> serverVars => m_serverVars ?? (m_serverVars = new Dictionary<string, ServerVar> (500));

	static List<ServerProvider> m_providers = null;
	public static List<ServerProvider> providers => m_providers ?? (m_providers = new List<ServerProvider> (4));

	public static void Initialize () {
		foreach (ServerProvider provider in providers) provider.Initialize ();
	}
	public static void RegisterVar (ServerVar _variable) {
		// Dictionary.Add throws if a variable with the same key is already registered.
		serverVars.Add(_variable.key, _variable);
	}
	public static ServerInt GetVar (string _key, int _default, ProviderType _type = ProviderType.Any) {
		// A key registered under another variable type yields null from the as cast rather than a
		// new variable.
		return serverVars.ContainsKey(_key) ? serverVars[_key] as ServerInt : new ServerInt(_key, _default, _type);
	}
	public static ServerBool GetVar (string _key, bool _default, ProviderType _type = ProviderType.Any) {
		return serverVars.ContainsKey(_key) ? serverVars[_key] as ServerBool : new ServerBool(_key, _default, _type);
	}
	public static ServerFloat GetVar (string _key, float _default, ProviderType _type = ProviderType.Any) {
		return serverVars.ContainsKey(_key) ? serverVars[_key] as ServerFloat : new ServerFloat(_key, _default, _type);
	}
	public static ServerString GetVar (string _key, string _default, ProviderType _type = ProviderType.Any) {
		return serverVars.ContainsKey(_key) ? serverVars[_key] as ServerString : new ServerString(_key, _default, _type);
	}
	
	public static void RegisterCallback (System.Action _callback) {
		onProcessed += _callback;
		foreach (ServerProvider provider in providers) if (provider.getFirst) _callback.Invoke ();
	}
		
	public static void TryConnect () {
		foreach (ServerProvider provider in providers) provider.TryConnect ();
	}
	public static void OnProcessed (ProviderType _provider) {
		if (onProcessed != null) onProcessed ();
	}
}
