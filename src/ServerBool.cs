/*
 * Boolean remote setting. It keeps a cached value and a readiness flag for every provider in local
 * prefs. content returns the value from the first provider that is enabled, matches the requested
 * provider type and is marked ready. If no provider qualifies, it returns the default. The
 * constructor registers the variable and fills the cache at once from providers flagged getFirst.
 */
using UnityEngine;

public class ServerBool : ServerVar
{
    private bool defaultContent;
    private PrefBool[] providerContent;

    public bool content
    {
        get
        {
            // Iteration order of ServerConfigs.providers sets the precedence when several
            // providers are ready.
            foreach (ServerProvider _provider in ServerConfigs.providers)
                if (_provider.Enabled() && (this.provider == ServerConfigs.ProviderType.Any || this.provider == _provider.provider) && providerReady[(int)_provider.provider].content)
                    return providerContent[(int)_provider.provider].content;
            return defaultContent;
        }
    }

    public ServerBool(string _key, bool _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any)
    {
        key = _key;
        defaultContent = _default;
        // Sized by provider count but indexed by provider type, so every type value must be below
        // that count.
        providerReady = new PrefBool[ServerConfigs.providers.Count];
        providerContent = new PrefBool[ServerConfigs.providers.Count];
        provider = _type;
        ServerConfigs.RegisterVar(this);
        
        foreach (var _provider in ServerConfigs.providers)
        {
            // The "cache_" and "cacheR_" prefixes keep each provider's value and its ready flag
            // under separate pref keys.
            providerContent[(int)_provider.provider] = new PrefBool("cache_" + _provider.Name() + "_" + key, Pref.MergeType.Local, defaultContent, false);
            providerReady[(int)_provider.provider] = new PrefBool("cacheR_" + _provider.Name() + "_" + key, Pref.MergeType.Local, false, false);
            if ((this.provider == ServerConfigs.ProviderType.Any || this.provider == _provider.provider) && _provider.getFirst)
            {
                // If the provider lacks the key, Reset restores the default and marks this
                // provider not ready.
                if (_provider.HasValue(key))
                {
                    providerContent[(int)_provider.provider].SetValue(_provider.GetBool(key, defaultContent),false);
                    providerReady[(int)_provider.provider].SetValue(true,false);
                }
                else
                    Reset(_provider.provider);
            }
        }
    }

    /// <summary>
    /// Stores a value from a provider and marks it ready, so content can return it.
    /// </summary>
    public void UpdateProvider(bool _value, ServerConfigs.ProviderType _provider)
    {
        providerContent[(int)_provider].SetValue(_value,false);
        providerReady[(int)_provider].SetValue(true,false);
    }

    /// <summary>
    /// Clearing the ready flag makes content skip this provider and fall through to later providers
    /// or the default.
    /// </summary>
    public override void Reset(ServerConfigs.ProviderType _provider)
    {
        providerContent[(int)_provider].SetValue(defaultContent,false);
        providerReady[(int)_provider].SetValue(false,false);
    }
}
