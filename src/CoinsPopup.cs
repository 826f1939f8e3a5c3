using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a coins or gems reward, which its caller pays after PrepareFor. Closing it sends the pieces
/// flying to the main counter, then hands on to whatever flow opened it.
/// </summary>
public class CoinsPopup : UI_Backable
{
    public Text qtyText;

    public Image currency;
    public Sprite softCoin;
    public Sprite hardCoin;

    public Image background;
    public Color backgroundColor;

    private bool soft;
    private int qty;
    private bool collectAll;
    private bool startAnim;
    private bool avoidBackground;

    /// <summary>
    /// _collectAll: opened by the monthly event's "collect all", which pays its next prize when
    /// this closes. _dailyCollect is passed true only by the event's daily collect, and every
    /// caller passes a null _endAction; nothing here reads them.
    /// _startAnim and _avoidBackground work as in NewSkinPopupController.PrepareForSkin.
    /// </summary>
    public void PrepareFor(bool _soft, int _qty, bool _collectAll = false, bool _dailyCollect = false, bool _startAnim = false, System.Action _endAction = null, bool _avoidBackground = false)
    {
        soft = _soft;
        qty = _qty;
        collectAll = _collectAll;
        startAnim = _startAnim;
        avoidBackground = _avoidBackground;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            UI_Backable.Register(this);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        background.color = avoidBackground ? new Color(1, 1, 1, 0) : backgroundColor;

        qtyText.text = "+" + qty;
        currency.sprite = soft ? softCoin : hardCoin;
    }

    public void Close()
    {
        MelvovexAudio.WEvent("button");

        gameObject.SetActive(false);

        GameControl.instance.popupCanvas.SetActive(false);

        GameControl.instance.coinsController.StartAnim(soft ? 0 : 1, currency.transform.position, qty, false);

        if (avoidBackground)
            QuestController.instance.chestAnimator.CloseBackground();

        if (startAnim)
            GameControl.instance.StartAnim();

        // The level rewards after a round go on with their next step; outside that panel this
        // does nothing.
        ClienchefsGameOverController.instance.ClosedPopup();

        if (collectAll)
        {
            SpecialEventController.instance.PopupCallback();
        }
    }

    public override bool DoBack()
    {
        this.Close();
        return true;
    }
}
