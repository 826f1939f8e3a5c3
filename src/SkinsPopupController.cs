/*
 * Shows a popup that previews one chef skin and buys or equips it. PrepareForStoreSkin opens it in
 * store mode for a skin index at the store's hard-currency price. PrepareForSkin opens it in list
 * mode for a position in SkinsController's list, and Next and Prev move that position to the
 * nearest skin still locked. Both share one preview chef, created on first use under chefTransform
 * and replaced when the main chef's index changes, and both set storeSkin and actualSkinPosition,
 * which Button, RefreshText and GetActualSkin read later. Button spends hard coins and unlocks the
 * skin, while the three callbacks equip a skin on the main chef without charging.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsPopupController : UI_Backable
{
    public Text priceText;
    public Image currency;

    public Transform chefTransform;

    public Sprite softCurrency;
    public Sprite hardCurrency;

    public Image littleBackground;
    public Image bigBackground;
    public Text description;

    public GameObject buyButton;
    public GameObject installButton;
    public GameObject popup;
    public Text freeButtonText;

    /// <summary>
    /// Holds the list position in list mode and -1 in store mode; RefreshText does nothing and
    /// GetActualSkin returns -1 while it is negative.
    /// </summary>
    private int actualSkinPosition;
    /// <summary>
    /// The preview instance is owned by this popup and reused across openings while the main chef
    /// keeps the same index.
    /// </summary>
    private ChefController chef;

    /// <summary>
    /// When true, Update pulses the buy button.
    /// </summary>
    private bool parpadeo;

    public ParticleSystem estrellitas;
    /// <summary>
    /// Filled from estrellitas on the first Prepare call; loadedEstrellitas guards that one-time
    /// read.
    /// </summary>
    private ParticleSystem.EmissionModule estrellitasEm;
    private bool loadedEstrellitas = false;

    public static SkinsPopupController _instance;
    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Selects which branch Button runs and is set by whichever Prepare method ran last.
    /// </summary>
    private bool storeSkin;

    public void PrepareForStoreSkin(int index)
    {
        storeSkin = true;

        //inicializamos los emitter
        if (!loadedEstrellitas)
        {
            loadedEstrellitas = true;
            estrellitasEm = estrellitas.emission;
        }

        // Store mode never shows the particles.
        estrellitasEm.enabled = false;

        actualSkinPosition = -1;

        //Activamos y registramos en UI_Backs
        if (!popup.activeSelf)
        {
            popup.SetActive(true);
            // Registration with UI_Backable happens only when the popup goes from hidden to shown,
            // so repeated Prepare calls on an open popup do not register it twice.
            UI_Backable.Register(this);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        //Relocalizamos, recoloreamos, regeneramos y posicionamos
        if (chef != null && chef.index != GameControl.instance.chef.index)
        {
            // A preview whose index differs from the main chef's is destroyed and rebuilt below
            // from the current scenario's prefab.
            Destroy(chef.gameObject);
            chef = null;
        }

        // Store layout uses the hard-currency icon and the small background, with no description,
        // the buy button shown and the install button hidden.
        currency.sprite = hardCurrency;
        littleBackground.enabled = true;
        bigBackground.enabled = false;
        description.enabled = false;

        if (!buyButton.activeSelf)
        {
            buyButton.SetActive(true);
        }
        if (installButton.activeSelf)
        {
            installButton.SetActive(false);
        }

        priceText.color = Color.white;
        priceText.text = string.Empty + StoreController.skinPriceQty.content;
        // The price turns red when the player cannot afford it: with 40 hard coins and a price of
        // 50 it is red, and with 50 it stays white.
        priceText.color = GeneralStats.hardCoins.content < StoreController.skinPriceQty.content ? Color.red : Color.white;

        if (chef == null)
        {
            // The new preview is drawn on the popup's sprite layer and placed at chefTransform's
            // origin with unit scale.
            chef = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(GeneralStats.actualScenario.content)]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("PopupSpriteRenderers");
            chef.gameObject.transform.SetParent(chefTransform.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;
        }
        // index must be a key in all six skin dictionaries, or the lookup throws.
        chef.SetSkin(
            SkinsController.instance.skinsBodiesDictionary[index],
            SkinsController.instance.skinsArmsDictionary[index],
            SkinsController.instance.skinsBackDictionary[index],
            SkinsController.instance.skinsFrontDictionary[index],
            SkinsController.instance.skinsBehindEyesDictionary[index],
            SkinsController.instance.isKigurumiDictionary[index],
            index);

        // In store mode, only skin index 0 gets the pulsing buy button.
        parpadeo = index == 0;
    }

    public void PrepareForSkin(int index)
    {
        storeSkin = false;

        //inicializamos los emitter 
        if (!loadedEstrellitas)
        {
            loadedEstrellitas = true;
            estrellitasEm = estrellitas.emission;
        }

        estrellitasEm.enabled = false;

        actualSkinPosition = index;

        //Activamos y registramos en UI_Backs
        if (!popup.activeSelf)
        {
            popup.SetActive(true);
            UI_Backable.Register(this);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        //Relocalizamos, recoloreamos, regeneramos y posicionamos
        if (chef != null && chef.index != GameControl.instance.chef.index)
        {
            Destroy(chef.gameObject);
            chef = null;
        }

        // Maps the list position to the skin id; a negative entry in skinsPricesDictionary means
        // no price is set.
        int skinIndex = SkinsController.instance.skinPositionDictionary[actualSkinPosition];
        bool priceDefined = SkinsController.instance.skinsPricesDictionary[skinIndex] >= 0;
        bool isSoft = SkinsController.instance.priceIsSoftDictionary[skinIndex];
        int price = SkinsController.instance.skinsPricesDictionary[skinIndex];

        bool wasSpecialEventHat = false;
        int pos = -1;
        // Flags the skin if it is any month's event hat; skin 45 matches entry 2 of monthToSkinId.
        for (int i = 0; i < SpecialEventController.monthToSkinId.Length; ++i)
        {
            if (SpecialEventController.monthToSkinId[i] == skinIndex)
            {
                wasSpecialEventHat = true;
                pos = i;
            }
        }

        currency.sprite = !isSoft ? hardCurrency : softCurrency;
        littleBackground.enabled = false;
        bigBackground.enabled = true;
        description.enabled = true;

        if (buyButton.activeSelf)
        {
            buyButton.SetActive(false);
        }
        // The install button shows only for a skin with no price that is not an event hat, and
        // SetActive is called only when that state changes.
        if (installButton.activeSelf != (!priceDefined && !wasSpecialEventHat))
        {
            installButton.SetActive(!priceDefined && !wasSpecialEventHat);   
        }

        // The price text itself is filled by RefreshText, not here.
        priceText.color = Color.white;

        if (chef == null)
        {
            chef = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(GeneralStats.actualScenario.content)]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("PopupSpriteRenderers");
            chef.gameObject.transform.SetParent(chefTransform.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;
        }
        chef.SetSkin(
            SkinsController.instance.skinsBodiesDictionary[skinIndex],
            SkinsController.instance.skinsArmsDictionary[skinIndex],
            SkinsController.instance.skinsBackDictionary[skinIndex],
            SkinsController.instance.skinsFrontDictionary[skinIndex],
            SkinsController.instance.skinsBehindEyesDictionary[skinIndex],
            SkinsController.instance.isKigurumiDictionary[skinIndex],
            skinIndex);

        //Y ESTRELLITAS!!
        switch (skinIndex)
        {
            // Particles are on for skins 40, 41 and 55 to 58 and for any event hat, and off for
            // any other skin; skin 44 reaches the default case and stays on because it is an event
            // hat.
            case 41:
                estrellitasEm.enabled = true;
                break;
            case 40:
                estrellitasEm.enabled = true;
                break;
            case 55:
                estrellitasEm.enabled = true;
                break;
            case 56:
                estrellitasEm.enabled = true;
                break;
            case 57:
                estrellitasEm.enabled = true;
                break;
            case 58:
                estrellitasEm.enabled = true;
                break;
            default:
                estrellitasEm.enabled = wasSpecialEventHat;
                break;
        }

        //El parpadeo ahora solo sera para el gratis
        parpadeo = index == 0;
    }

    /// <summary>
    /// Recomputes the price label in list mode only; if the price is negative, the previous text is
    /// kept.
    /// </summary>
    public void RefreshText()
    {
        if (actualSkinPosition >= 0)
        {
            int skinIndex = SkinsController.instance.skinPositionDictionary[actualSkinPosition];

            bool priceDefined = SkinsController.instance.skinsPricesDictionary[skinIndex] >= 0;
            bool isSoft = SkinsController.instance.priceIsSoftDictionary[skinIndex];
            int price = SkinsController.instance.skinsPricesDictionary[skinIndex];

            priceText.color = Color.white;
            if (priceDefined)
            {
                priceText.text = string.Empty + price;
                // Soft prices are compared against coins and other prices against hard coins: a
                // soft price of 30 with 20 coins shows red.
                priceText.color = (!SkinsController.instance.priceIsSoftDictionary[skinIndex] ? GeneralStats.hardCoins.content : GeneralStats.coins.content) < SkinsController.instance.skinsPricesDictionary[skinIndex] ? Color.red : Color.white;
            }
        }
    }

    public void Button()
    {
        // The install button is hidden before either branch runs, whatever the outcome.
        installButton.SetActive(false);
        MelvovexAudio.WEvent("button", 0, 1f);

        if (storeSkin)
        {
            int skin = GeneralStats.storeSkin.content;
            // Store mode buys the skin in GeneralStats.storeSkin, not the index passed to
            // PrepareForStoreSkin; a negative value or an already unlocked skin makes the button
            // do nothing.
            if (skin >= 0 && !GeneralStats.skinsUnlocked.prefs[skin].content)
            {
                if (GeneralStats.hardCoins.content >= StoreController.skinPriceQty.content)
                {
                    // Coins are taken, then the skin is marked both unlocked and new before the
                    // panels are refreshed to show it.
                    GeneralStats.hardCoins.Add(-StoreController.skinPriceQty.content);
                    GeneralStats.skinsUnlocked.prefs[skin].SetValue(true);
                    GeneralStats.newSkinsUnlocked.prefs[skin].SetValue(true);

                    SkinsController.instance.RefreshPanels();
                    GameControl.instance.RefreshNotified();

                    // This popup closes and hides popupCanvas before QuestController's skin popup
                    // is prepared.
                    Close();
                    QuestController.instance.skinPopup.PrepareForSkin(skin, false, null, false);

                    MelvovexAudio.WEvent("wee", 0, 1f);
                    ConfetiController.instance.Play();

                    QuestController.instance.EvaluateAchievements();
                    QuestController.instance.RefreshAchievementsPanel(true);

                    GameControl.instance.RefreshNotified();
                    GameControl.instance.RefreshTexts();

                    StoreController.instance.RefreshSkinPanel();
                    StoreController.instance.coinsController.SoftRefresh();
                }
            }
        }
        else
        {
            int skinIndex = SkinsController.instance.skinPositionDictionary[actualSkinPosition];

            bool priceDefined = SkinsController.instance.skinsPricesDictionary[skinIndex] >= 0;
            bool isSoft = SkinsController.instance.priceIsSoftDictionary[skinIndex];
            int price = SkinsController.instance.skinsPricesDictionary[skinIndex];

            // List mode charges a flat 50 hard coins, then unlocks the skin and equips it on the
            // main chef.
            if (GeneralStats.hardCoins.content >= 50)
            {
                GeneralStats.hardCoins.Add(-50);
                GeneralStats.skinsUnlocked.prefs[skinIndex].SetValue(true);

                GameControl.instance.RefreshHardCoins();

                // The equipped skin is stored per chef, keyed by the main chef's index.
                GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(skinIndex);
                GameControl.instance.chef.SetSkin(
                    SkinsController.instance.skinsBodiesDictionary[skinIndex],
                    SkinsController.instance.skinsArmsDictionary[skinIndex],
                    SkinsController.instance.skinsBackDictionary[skinIndex],
                    SkinsController.instance.skinsFrontDictionary[skinIndex],
                    SkinsController.instance.skinsBehindEyesDictionary[skinIndex],
                    SkinsController.instance.isKigurumiDictionary[skinIndex],
                    skinIndex);

                SkinsController.instance.RefreshPanels();
                GameControl.instance.RefreshTexts();
                Close();
                ConfetiController.instance.Play();

                MainMenuController.instance.RefreshLocked();
                MainMenuController.instance.EnableButtons();

                GameControl.instance.chef.HappyFace();

                MelvovexAudio.WEvent("wee", 0, 1f);

                QuestController.instance.EvaluateAchievements();
                QuestController.instance.RefreshAchievementsPanel(true);

                GameControl.instance.RefreshNotified();
            }
            else
            {
                // With fewer than 50 hard coins, the store opens instead and nothing else changes.
                GameControl.instance.Store();
            }
        }

    }

    /// <summary>
    /// Equips skin 41 on the main chef and celebrates; it does not change coins or skinsUnlocked.
    /// </summary>
    public void HopCallback()
    {
        GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(41);
        GameControl.instance.chef.SetSkin(
            SkinsController.instance.skinsBodiesDictionary[41],
            SkinsController.instance.skinsArmsDictionary[41],
            SkinsController.instance.skinsBackDictionary[41],
            SkinsController.instance.skinsFrontDictionary[41],
            SkinsController.instance.skinsBehindEyesDictionary[41],
            SkinsController.instance.isKigurumiDictionary[41], 41);
        SkinsController.instance.RefreshPanels();
        Close();
        ConfetiController.instance.Play();

        MainMenuController.instance.RefreshLocked();
        MainMenuController.instance.EnableButtons();

        GameControl.instance.chef.HappyFace();

        MelvovexAudio.WEvent("wee", 0, 1f);
    }

    /// <summary>
    /// Follows the same flow as HopCallback for any given skin id, which must be a key in all the
    /// skin dictionaries.
    /// </summary>
    public void RRSSCallback(int skin)
    {
        GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(skin);
        GameControl.instance.chef.SetSkin(
            SkinsController.instance.skinsBodiesDictionary[skin],
            SkinsController.instance.skinsArmsDictionary[skin],
            SkinsController.instance.skinsBackDictionary[skin],
            SkinsController.instance.skinsFrontDictionary[skin],
            SkinsController.instance.skinsBehindEyesDictionary[skin],
            SkinsController.instance.isKigurumiDictionary[skin], skin);
        SkinsController.instance.RefreshPanels();
        Close();
        ConfetiController.instance.Play();

        MainMenuController.instance.RefreshLocked();
        MainMenuController.instance.EnableButtons();

        GameControl.instance.chef.HappyFace();

        MelvovexAudio.WEvent("wee", 0, 1f);
    }

    /// <summary>
    /// Follows the same flow as HopCallback with skin 40.
    /// </summary>
    public void SailorCallback()
    {
        GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(40);
        GameControl.instance.chef.SetSkin(
            SkinsController.instance.skinsBodiesDictionary[40],
            SkinsController.instance.skinsArmsDictionary[40],
            SkinsController.instance.skinsBackDictionary[40],
            SkinsController.instance.skinsFrontDictionary[40],
            SkinsController.instance.skinsBehindEyesDictionary[40],
            SkinsController.instance.isKigurumiDictionary[40], 40);
        SkinsController.instance.RefreshPanels();
        Close();
        ConfetiController.instance.Play();

        MainMenuController.instance.RefreshLocked();
        MainMenuController.instance.EnableButtons();

        GameControl.instance.chef.HappyFace();

        MelvovexAudio.WEvent("wee", 0, 1f);
    }

    /// <summary>
    /// -1 in store mode, where no list position is set.
    /// </summary>
    public int GetActualSkin()
    {
        return actualSkinPosition >= 0 ? SkinsController.instance.skinPositionDictionary[actualSkinPosition] : -1;
    }

    //      //Popup circle close button

    public void Close()
    {
        MelvovexAudio.WEvent("button", 0, 1f);

        if (popup.activeSelf)
        {
            popup.SetActive(false);
        }

        // popupCanvas is turned off even if it was already open before this popup.
        GameControl.instance.popupCanvas.SetActive(false);
    }

    //      //Next button

    public void Next()
    {
        MelvovexAudio.WEvent("button", 0, 1f);

        // Starting from -1 in store mode, the first step lands on position 0.
        int next = this.actualSkinPosition;

        //Show hats to next not bought skin
        for (int i = 0; i < SkinsController.instance.skinsIndex.Length; ++i)
        {
            // The scan covers at most one full lap: with 5 positions and current position 4, it
            // checks 0, 1, 2, 3 and 4, and if every skin is unlocked the position stays the same.
            next = (next + 1) % SkinsController.instance.skinsIndex.Length;
            int skinIndex = SkinsController.instance.skinPositionDictionary[next];
            if (!GeneralStats.skinsUnlocked.prefs[skinIndex].content)
            {
                actualSkinPosition = next;
                break;
            }
        }

        PrepareForSkin(actualSkinPosition);
    }

    //      //Prev button
    public void Prev()
    {
        MelvovexAudio.WEvent("button", 0, 1f);

        int prev = this.actualSkinPosition;

        //Show hats to prev not bought skin
        for (int i = 0; i < SkinsController.instance.skinsIndex.Length; ++i)
        {
            // Wraps backward: position 0, or -1 in store mode, steps to the last position.
            prev = prev - 1 >= 0 ? prev - 1 : SkinsController.instance.skinsIndex.Length - 1;
            int skinIndex = SkinsController.instance.skinPositionDictionary[prev];
            if (!GeneralStats.skinsUnlocked.prefs[skinIndex].content)
            {
                actualSkinPosition = prev;
                break;
            }
        }

        PrepareForSkin(actualSkinPosition);
    }



    void Update()
    {
        // PingPong(t*2, 1) rises from 0 to 1 and back each second, so the scale swings from 0.9 to
        // 1.1: at t = 0.25 it is 1.0, and at t = 0.5 it is 1.1.
        buyButton.transform.localScale = Vector3.one * (!parpadeo ? 1 : Mathf.Lerp(.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1)));
    }

    /// <summary>
    /// Back presses close the popup, and the method always returns true.
    /// </summary>
    public override bool DoBack()
    {
        Close();
        return true;
    }
}
