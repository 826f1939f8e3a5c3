/*
 * Base for a config value source that does nothing: its start-up hooks are empty and each lookup
 * gives back the caller's default, so subclasses override what they need.
 */
using UnityEngine;

public class ServerProvider
{
    protected float lastTime;

    protected bool initialized;
    protected ServerInt minutesInterval;
    protected const int minutesIntervalOriginal = 60;

    public ServerConfigs.ProviderType provider;

    public bool getFirst = false;

    public virtual void Initialize() {}
    public virtual void TryConnect() {}
    public virtual void Process() {}

    public virtual string Name() { return "void"; }

    public virtual bool Enabled() { return true; }

    public virtual bool HasValue(string _key) { return false; }

    /// <summary>
    /// Each getter returns _default unchanged, matching HasValue reporting no key, so a caller
    /// keeps its own fallback until a subclass overrides both.
    /// </summary>
    public virtual int GetInt(string _key, int _default) { return _default; }
    public virtual string GetString(string _key, string _default) { return _default; }
    public virtual float GetFloat(string _key, float _default) { return _default; }
    public virtual bool GetBool(string _key, bool _default) { return _default; }
}
