/// <summary>
/// Returns the Android secure setting "android_id" through the Java bridge: it takes UnityPlayer's
/// current activity, gets its content resolver, and passes that to Settings.Secure.getString. Each
/// get repeats the whole lookup, and the using blocks dispose every Java reference afterwards. It
/// only works where the Android Java bridge is available.
/// </summary>
public static class Identifier
{
    public static string unique
    {
        get
        {
            using (UnityEngine.AndroidJavaClass clsUnity = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject objActivity = clsUnity.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
            using (UnityEngine.AndroidJavaObject objResolver = objActivity.Call<UnityEngine.AndroidJavaObject>("getContentResolver"))
            using (UnityEngine.AndroidJavaClass clsSecure = new UnityEngine.AndroidJavaClass("android.provider.Settings$Secure"))
            return clsSecure.CallStatic<string>("getString", objResolver, "android_id");
        }
    }
}
