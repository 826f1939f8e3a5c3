/*
 * Holds a key, a provider and readiness flags; its Reset does nothing.
 */
using System.Xml.Serialization;

public class ServerVar
{
    public string key;
    public ServerConfigs.ProviderType provider;
    public PrefBool[] providerReady;

    public virtual void Reset(ServerConfigs.ProviderType _type) { }
}
