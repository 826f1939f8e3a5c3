/*
 * Celebrates a newly unlocked skin or chef. PrepareForSkin or PrepareForChef plays confetti, opens
 * the popup canvas, spawns a chef under chefTransform and shows a share button that pays one gem
 * while the daily share gem is unclaimed. Share passes the index to AlternateShare with
 * ShareCallback as its reply. Close restores the main coin counter and may open the rate-us popup.
 * It then runs the start animation, the stored endAction and the chest background close, in that
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewSkinPopupController: UI_Backable
{
    public GameObject popup;

    public Transform chefTransform;

    public CoinsController coinsController;

    public Image shareGem;

    public Image shareIcon;

    public Text popupTitle;

    public GameObject shareButton;
    /// <summary>
    /// Skin or chef index from the last Prepare call, used by Share and by the rate-us check in
    /// Close.
    /// </summary>
    private int actualIndex;

    private ChefController chef;

    /// <summary>
    /// True after PrepareForSkin and false after PrepareForChef; it chooses the share path and
    /// gates the rate-us popup.
    /// </summary>
    bool skin = false;
    private bool startAnim = false;
    private bool avoidBackground = false;

    public Image background;

    public Color backgroundColor;
    private void Start()
    {
       
    }

    private void OnEnable()
    {
        // Runs on each activation, so the gem fly-in effect is set up before ShareCallback can
        // start it.
        coinsController.Initialize("PopupSpriteRenderers", 2000);
    }

    public void PrepareForSkin(int index, bool _startAnim = false, System.Action _endAction = null, bool _avoidBackground = false)
    {
        startAnim = _startAnim;
        avoidBackground = _avoidBackground;

        skin = true;
        ConfetiController.instance.Play();
        actualIndex = index;


        if (!popup.activeSelf)
        {
            popup.SetActive(true);
            UI_Backable.Register(this);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        if(chef != null)
        {
            Destroy(chef.gameObject);
            chef = null;
        }

        // With avoidBackground the dim backdrop is fully transparent, and Close then asks the
        // quest chest animator to close its background.
        background.color = avoidBackground? new Color(1, 1, 1, 0):backgroundColor;

        bool isCoins = SkinsController.instance.skinsPricesDictionary[actualIndex] >= 0;
        bool soft = SkinsController.instance.priceIsSoftDictionary[actualIndex];
        int price = SkinsController.instance.skinsPricesDictionary[actualIndex];

        if (chef == null)
        {
            // The skin preview uses the chef of the current scenario. SetSkin then dresses it with
            // every part stored under the skin index.
            chef = GameObject.Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(GeneralStats.actualScenario.content)]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("PopupSpriteRenderers");
            chef.gameObject.transform.SetParent(chefTransform.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;
        }
        chef.SetSkin(SkinsController.instance.skinsBodiesDictionary[actualIndex], SkinsController.instance.skinsArmsDictionary[actualIndex], SkinsController.instance.skinsBackDictionary[actualIndex], SkinsController.instance.skinsFrontDictionary[actualIndex], SkinsController.instance.skinsBehindEyesDictionary[actualIndex], SkinsController.instance.isKigurumiDictionary[actualIndex], actualIndex);
        chef.HappyFace();

        // The main coin counter is hidden while the popup is open, and Close shows it again.
        GameControl.instance.coinsController.gameObject.SetActive(false);

        popupTitle.text = Localization.GetText("new_skin_popup", 0);

        // The gem and its fly-in effect appear only while today's share gem is unclaimed.
        shareGem.enabled = !GeneralStats.dailyShareGemClaimed.content;
        coinsController.gameObject.SetActive(!GeneralStats.dailyShareGemClaimed.content);

        // Replaces any earlier action; Close invokes it after the popup is hidden.
        endAction = _endAction;
    }
    public void PrepareForChef(int index, System.Action _endAction = null)
    {
        skin = false;
        ConfetiController.instance.Play();

        actualIndex = index;

        if (!popup.activeSelf)
        {
            popup.SetActive(true);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        if (chef != null)
        {
            Destroy(chef.gameObject);
            chef = null;
        }

        if (chef == null)
        {
            // Here index chooses the character prefab itself, not a skin.
            chef = GameObject.Instantiate(GameControl.instance.characterPrefs[index]).GetComponent<ChefController>();
            chef.ActivateFire(false);
            chef.SetLocked(false);
            chef.SetLayer("PopupSpriteRenderers");
            chef.gameObject.transform.SetParent(chefTransform.transform);
            chef.transform.localPosition = Vector3.zero;
            chef.transform.localScale = Vector3.one;
        }

        GameControl.instance.coinsController.gameObject.SetActive(false);

        popupTitle.text = Localization.GetText("new_skin_popup", 1);

        chef.HappyFace();

        shareGem.enabled = !GeneralStats.dailyShareGemClaimed.content;
        coinsController.gameObject.SetActive(!GeneralStats.dailyShareGemClaimed.content);

        endAction = _endAction;
    }

    public void Share()
    {
        if(skin)
        {
            AlternateShare.instance.PrepareForSkin(actualIndex, ShareCallback, false);
        }
        else
        {
            AlternateShare.instance.PrepareForChef(actualIndex, ShareCallback);
        }
    }

    public void ShareCallback()
    {
        // Pays only once: the flag is set before the gem is granted, so a second share callback
        // gives nothing.
        if(!GeneralStats.dailyShareGemClaimed.content)
        {
            GeneralStats.dailyShareGemClaimed.SetValue(true);
            // Animates a single gem from the share gem's position, matching the one hard coin
            // added next.
            coinsController.StartAnim(1, shareGem.transform.position, 1, true);
            GeneralStats.AddHardCoins(1);
            GameControl.instance.RefreshHardCoins();

            shareGem.enabled = false;
        }
    }

    private System.Action endAction;
    public void Close()
    {
        MelvovexAudio.WEvent("button");

        if (popup.activeSelf)
        {
            popup.SetActive(false);
        }

        GameControl.instance.popupCanvas.SetActive(false);
        GameControl.instance.coinsController.gameObject.SetActive(true);

        int popupPanel = 0;

        // States -1 to 1 use a stored panel, choosing 0 or 1 at random the first time, since the
        // integer Random.Range excludes 2. State 2 forces panel 0 and state 3 forces panel 1.
        switch (GeneralStats.rateUsPopupState.content)
        {
            case -1:
            case 0:
            case 1:
                if(GeneralStats.rateUsPopupPanel.content < 0)
                {
                    GeneralStats.rateUsPopupPanel.SetValue(Random.Range(0, 2));
                }

                popupPanel = GeneralStats.rateUsPopupPanel.content;
                break;
            case 2:
                popupPanel = 0;
                break;
            case 3:
                popupPanel = 1;
                break;
        }

        // The rate-us popup needs all of these: a skin popup, at least 1 claimed chest for panel 0
        // or 2 otherwise, rate-us enabled and not yet shown, a skin index other than 40 to 42, no
        // open store, and no start animation. Each showing raises rateUsPopupShowed by one.
        if (skin && GeneralStats.claimedChests.content >= (GeneralStats.rateUsPopupPanel.content == 0 ? 1 : 2) && GeneralStats.showRateUs.content && !GeneralStats.rateUsShowed.content && actualIndex != 40 &&actualIndex != 41 && actualIndex != 42 && (StoreController.instance == null || !StoreController.instance.gameObject.activeSelf) && !startAnim)
        {
            SkinsController.instance.rateUsPopup.Prepare(true, "newSkin");
            GeneralStats.rateUsPopupShowed.SetValue(GeneralStats.rateUsPopupShowed.content + 1);
        }

        // A chef popup with no endAction reports to ClienchefsGameOverController instead.
        if(!skin && endAction == null)
        {
            ClienchefsGameOverController.instance.ClosedChefPopup();
        }

        if(startAnim)
            GameControl.instance.StartAnim();

        if(endAction != null)
        {
            endAction();
        }

        if(avoidBackground)
            QuestController.instance.chestAnimator.CloseBackground();
    }

    private void Update()
    {
        // The share button pulses while the gem reward is on offer and rests at scale 1 once it is
        // claimed.
        shareButton.transform.localScale = Vector3.one * (!shareGem.enabled ? 1 : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1)));
    
    }

    public override bool DoBack()
    {
        this.Close();
        return true;
    }
}
