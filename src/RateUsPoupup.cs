/*
 * Shows a rate-us popup with a display chef wearing skin 42. Prepare activates the popup,
 * registers it with the UI_Backable base and records that it was shown. It builds the chef on
 * first use and reuses it afterwards. Callback saves and equips skin 42 on the game's main chef,
 * refreshes the menus, force-closes the popup, plays confetti and a sound, and shows a happy face.
 * Close hides the popup; a forced close also closes an open options panel, and otherwise a button
 * sound plays.
 */
using UnityEngine;

public class RateUsPoupup : UI_Backable
{
    public Transform catTransform;
    public GameObject dontShowButton;
    public GameObject rateButton;
    ChefController chef;

    string origin;
    public void Prepare(bool forced, string _origin)
    {
        origin = _origin;
        gameObject.SetActive(true);
        Register(this);
        GeneralStats.rateUsShowed.SetValue(true);
        if (chef == null)
        {
            // The chef is made from the first character prefab, put in its unlocked, non-fire
            // state, moved to the popup's sorting layer and parented under catTransform at the
            // origin with unit scale.
            chef = Instantiate(GameControl.instance.characterPrefs[0]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("StoreOptionsSpriteRenderers");
            chef.gameObject.transform.SetParent(catTransform.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;

            chef.SetSkin(
                SkinsController.instance.skinsBodiesDictionary[42],
                SkinsController.instance.skinsArmsDictionary[42],
                SkinsController.instance.skinsBackDictionary[42],
                SkinsController.instance.skinsFrontDictionary[42],
                SkinsController.instance.skinsBehindEyesDictionary[42],
                SkinsController.instance.isKigurumiDictionary[42],
                42);
        }
        chef.HappyFace();
        // Forced blinking lets this copy blink even though its index may not be the active
        // scenario.
        chef.SetBlink(true, true);

        // The don't-show button appears only when the popup was forced.
        dontShowButton.SetActive(forced);
    }

    public void Rate()
    {
        // The rate link opens only when some network is reachable.
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            SocialManager.UrlClick("rate");
        }
    }

    public void Callback()
    {
        // The choice is saved under the main chef's index before the sprites are applied.
        GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(42);
        GameControl.instance.chef.SetSkin(
                SkinsController.instance.skinsBodiesDictionary[42],
                SkinsController.instance.skinsArmsDictionary[42],
                SkinsController.instance.skinsBackDictionary[42],
                SkinsController.instance.skinsFrontDictionary[42],
                SkinsController.instance.skinsBehindEyesDictionary[42],
                SkinsController.instance.isKigurumiDictionary[42],
                42);
        SkinsController.instance.RefreshPanels();

        Close(true);

        ConfetiController.instance.Play();
        MainMenuController.instance.RefreshLocked();
        MainMenuController.instance.EnableButtons();

        GameControl.instance.chef.HappyFace();

        MelvovexAudio.WEvent("wee");
    }

    public override bool DoBack()
    {
        Close();
        return true;
    }

    public void CloseButtons()
    {
        Close();
    }

    public void Close(bool force = false)
    {
        gameObject.SetActive(false);
        // Options panel case
        if (force && OptionsPanel.instance != null && OptionsPanel.instance.gameObject.activeSelf)
        {
            OptionsPanel.instance.Close();
        }
        else
        {
            MelvovexAudio.WEvent("button");
        }
    }

    public void DontShowAgain()
    {
        GeneralStats.showRateUs.SetValue(false);
        Close();
    }

    private void Update()
    {
        // Pulses the rate button between 0.9 and 1.1 scale, one full cycle per second.
        rateButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1f));
    }
}
