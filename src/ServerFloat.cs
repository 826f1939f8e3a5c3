// Namespaces
using JetBrains.Annotations;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Server config float.
/// </summary>
public class ServerFloat : ServerVar {
    // Variables
    public float defaultContent;

    /// <summary>
    /// Providers are checked in list order; the first enabled one that passes the provider filter
    /// and has its ready flag set supplies the value. For example, if the first enabled provider is
    /// not ready and the second holds 2.5, the result is 2.5. With no match, the default is
    /// returned.
    /// </summary>
    public float content {
        get {
            foreach (ServerProvider _provider in ServerConfigs.providers) {
                if (_provider.Enabled()) {
                    if (provider == ServerConfigs.ProviderType.Any || provider == _provider.provider) {
                        if (providerReady[(int)_provider.provider].content) {
                            return providerContent[(int)_provider.provider].content;
                        }
                    }
                }
            }
            return defaultContent;
        }
    }

    /// <summary>
    /// Indexed by (int) provider type, while both arrays are sized by provider count, so provider
    /// type values must run from 0 to count minus 1.
    /// </summary>
    private PrefFloat[] providerContent;

    // Constructor
    public ServerFloat(string _key, float _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;

        providerReady = new PrefBool[ServerConfigs.providers.Count];
        providerContent = new PrefFloat[ServerConfigs.providers.Count];

        provider = _type;

        ServerConfigs.RegisterVar(this);

        foreach (ServerProvider _provider in ServerConfigs.providers) {
            // Cached value and ready flag per provider, stored under keys built from the provider
            // name and this var's key.
            providerContent[(int)_provider.provider] = new PrefFloat("cache_"
                                                                     + _provider.Name() + "_" + key, Pref.MergeType.Local, defaultContent, false);
            providerReady[(int)_provider.provider] = new PrefBool("cacheR_"
                                                                  + _provider.Name() + "_" + key, Pref.MergeType.Local, false, false);

            if (provider == ServerConfigs.ProviderType.Any || provider == _provider.provider) {
                // Only providers with getFirst are read during construction; a value found marks
                // the cache ready, and a missing value resets it.
                if (_provider.getFirst) {
                    // Check if provider value exists
                    if (_provider.HasValue(key)) {
                        // Set flag and cached value
                        providerContent[(int)_provider.provider].SetValue(_provider.GetFloat(key, defaultContent), false);
                        providerReady[(int)_provider.provider].SetValue(true, false);
                    } else {
                        // Reset if not exists
                        Reset(_provider.provider);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the value and marks it ready, so content can return it once this provider comes first
    /// among the enabled ones.
    /// </summary>
    public void UpdateProvider(float _value, ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(_value, false);
        providerReady[(int)_provider].SetValue(true, false);
    }

    /// <summary>
    /// Restores the default and clears the ready flag, so content skips this provider.
    /// </summary>
    public override void Reset(ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
