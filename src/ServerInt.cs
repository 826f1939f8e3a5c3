// Namespaces
using JetBrains.Annotations;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Server config int.
/// </summary>
public class ServerInt : ServerVar {
    // Variables
    private int defaultContent;
    /// <summary>
    /// Returns the cached value of the first enabled, matching provider whose ready flag is set, in
    /// list order; otherwise the default. For example, with providers A (not ready) and B (ready,
    /// 7), both enabled, the result is 7.
    /// </summary>
    public int content {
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
    /// Indexed by (int) provider type but sized by provider count, so type values must stay below
    /// that count.
    /// </summary>
    private PrefInt[] providerContent;

    // Constructor
    public ServerInt(string _key, int _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;

        providerReady = new PrefBool[ServerConfigs.providers.Count];
        providerContent = new PrefInt[ServerConfigs.providers.Count];

        provider = _type;

        ServerConfigs.RegisterVar(this);

        for (int _i = 0; _i < ServerConfigs.providers.Count; _i++) {
            ServerProvider _provider = ServerConfigs.providers[_i];

            // Each provider gets a cached int and a ready flag under keys built from its name and
            // this var's key.
            providerContent[(int)_provider.provider] = new PrefInt("cache_" + _provider.Name() + "_" + key, Pref.MergeType.Local, defaultContent, false, string.Empty);
            providerReady[(int)_provider.provider] = new PrefBool("cacheR_" + _provider.Name() + "_" + key, Pref.MergeType.Local, false, false);

            if (provider == ServerConfigs.ProviderType.Any || provider == _provider.provider) {
                // Providers without getFirst are not read here and keep their stored cache.
                if (_provider.getFirst) {
                    // Check if provider value exists
                    if (_provider.HasValue(key)) {
                        // Set flag and cached value
                        providerContent[(int)_provider.provider].SetValue(_provider.GetInt(key, defaultContent), false);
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
    /// Marks this provider's value ready, so content can return it when this provider comes first.
    /// </summary>
    public void UpdateProvider(int _value, ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(_value, false);
        providerReady[(int)_provider].SetValue(true, false);
    }

    /// <summary>
    /// Puts back the default and clears readiness, so content falls through to later providers or
    /// the default.
    /// </summary>
    public override void Reset(ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
