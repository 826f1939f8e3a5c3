using System;
using UnityEngine;

/// <summary>
/// Pages of the skins panel: slides the container so that the chosen page of
/// SkinsController.menuPages is in view.
/// </summary>
public class ScreenSwipe : MonoBehaviour
{
    public RectTransform container;
    public float tweenTime = 0.5f;
    public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;

    private int currentScreen = 0;

    public void GoToScreen(int screenNumber)
    {
        currentScreen = screenNumber;

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", container.anchoredPosition.x, "to", -SkinsController.instance.menuPages[screenNumber].transform.localPosition.x, "easeType", easeType, "time", tweenTime, "onupdate", (Action<float>)((x) =>
        {
            container.anchoredPosition = new Vector2(x, container.anchoredPosition.y);
        })));
    }

    /// <summary>
    /// Clears the "new" marks of the page shown last, once the player has seen it.
    /// </summary>
    public void CleanNewLastPanel()
    {
        SkinMenuPage page = SkinsController.instance.menuPages[currentScreen];

        for (int j = 0; j < page.panels.Length; ++j)
        {
            if (page.panels[j].gameObject.activeSelf && page.panels[j].skinID >= 0 && GeneralStats.newSkinsUnlocked.prefs[page.panels[j].skinID].content)
            {
                GeneralStats.newSkinsUnlocked.prefs[page.panels[j].skinID].SetValue(false, false);
            }
        }

        SkinsController.instance.RefreshPanelsNewState();
    }
}
