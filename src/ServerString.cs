// Namespaces
using JetBrains.Annotations;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Server config string.
/// </summary>
public class ServerString : ServerVar {
    // Variables
    private string defaultContent;
    /// <summary>
    /// Walks ServerConfigs.providers in list order and returns the cached value of the first
    /// provider that is enabled, matches this var's provider type (or the type is Any) and is
    /// marked ready; if none qualifies, the default. For example, with Any and two enabled
    /// providers where only the second is ready, the second's cache is returned.
    /// </summary>
    public string content {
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
    /// The cached value for each provider, indexed by the provider type's numeric value, not by
    /// list position, the same way as providerReady.
    /// </summary>
    private PrefString[] providerContent;

    // Constructor
    public ServerString(string _key, string _default, ServerConfigs.ProviderType _type = ServerConfigs.ProviderType.Any) {
        key = _key;
        defaultContent = _default;

        providerReady = new PrefBool[ServerConfigs.providers.Count];
        providerContent = new PrefString[ServerConfigs.providers.Count];

        provider = _type;

        ServerConfigs.RegisterVar(this);

        for (int _i = 0; _i < ServerConfigs.providers.Count; _i++) {
            ServerProvider _provider = ServerConfigs.providers[_i];

            // Each provider gets its own cache and ready flag under keys built from its name and
            // this var's key, so two providers with different names keep separate caches.
            providerContent[(int)_provider.provider] = new PrefString("cache_" + _provider.Name() + "_" + key, Pref.MergeType.Local, defaultContent, false, string.Empty);
            providerReady[(int)_provider.provider] = new PrefBool("cacheR_" + _provider.Name() + "_" + key, Pref.MergeType.Local, false, false);

            if (provider == ServerConfigs.ProviderType.Any || provider == _provider.provider) {
                // Only providers with getFirst are read in the constructor; the others are left as
                // their prefs were created.
                if (_provider.getFirst) {
                    // Check if provider value exists
                    if (_provider.HasValue(key)) {
                        // Set flag and cached value
                        providerContent[(int)_provider.provider].SetValue(_provider.GetString(key, defaultContent), false);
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
    /// Puts this provider's cache back to the default and clears its ready flag, so content skips
    /// the provider and falls through to the next ready one or to the default.
    /// </summary>
    public override void Reset(ServerConfigs.ProviderType _provider) {
        providerContent[(int)_provider].SetValue(defaultContent, false);
        providerReady[(int)_provider].SetValue(false, false);
    }
}
