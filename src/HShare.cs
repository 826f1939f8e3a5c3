using UnityEngine;

/// <summary>
/// Hands a share to the phone's share sheet and runs the callback once the sheet is done. The
/// share view (AlternateShare) is on screen meanwhile; the text names what it shows.
/// </summary>
public class HShare : MonoBehaviour
{
    public static HShare instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The main menu shares the restaurant just unlocked.
    /// </summary>
    public void PrepareMainShare(System.Action _callback)
    {
        ShareSheet.Share(Localization.GetText("restaurant_names", GeneralStats.actualScenario.content), _callback);
    }

    public void PrepareSkinShare(System.Action _callback)
    {
        ShareSheet.Share(Localization.GetText("new_skin_popup", 0), _callback);
    }

    public void PrepareChefShare(System.Action _callback)
    {
        ShareSheet.Share(Localization.GetText("new_skin_popup", 1), _callback);
    }

    public static void ShareA(string _text)
    {
        ShareSheet.Share(_text, null);
    }
}
