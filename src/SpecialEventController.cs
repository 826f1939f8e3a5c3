/*
 * Runs a monthly event that pays four coin prizes, one each time Collect runs, and unlocks the
 * month's hat on the fifth. Initialize acts only after at least one completed order and when
 * Belnoren.Tools.NowDays differs from the stored day. It resets progress when the month changed
 * and opens the panel while the hat is still locked, returning whether it did.
 * GeneralStats.specialEventProgression counts collections: Collect grants the prize at that index
 * or the hat, then advances it. CollectAll and PopupCallback form a chain that grants every prize
 * one popup at a time and ends on the hat. Prize amounts and currencies are read through
 * ServerConfigs.GetVar with built-in defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpecialEventController : UI_Backable
{
	/// <summary>
	/// Assigned in Initialize, not Awake, so it stays null until Initialize has run once.
	/// </summary>
	public static SpecialEventController instance;

    public GameObject collectAllButton;

    public SpriteRenderer body;
    public SpriteRenderer back;
    public SpriteRenderer front;
    public SpriteRenderer behindEyes;

    public SpriteRenderer[] hands;

    /// <summary>
    /// Maps month index 0 to 11 to that month's hat skin id; SkinsPopupController also scans it to
    /// spot event hats.
    /// </summary>
    public static readonly int[] monthToSkinId = new int[] { 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54 };

    /// <summary>
    /// Defaults for the four prizes, paired by index with softCoin_original; true there means the
    /// amount is paid in coins, and false means hard coins.
    /// </summary>
    private static readonly int[] prizesQty_original = new int[] { 100, 3, 250, 500 };
    private static readonly bool[] softCoin_original = new bool[] { true, false, true, true };

    private static ServerInt[] prizesQty_p;
    /// <summary>
    /// Built on first access with one ServerConfigs variable per default, so its length always
    /// matches prizesQty_original.
    /// </summary>
    public static ServerInt[] prizesQty
    {
        get
        {
            if (prizesQty_p == null)
            {
                prizesQty_p = new ServerInt[prizesQty_original.Length];
                for (int i = 0; i < prizesQty_p.Length; ++i)
                {
                    // The key for index 2 is event_prizesQty_2, with default 250.
                    prizesQty_p[i] = ServerConfigs.GetVar("event_prizesQty_" + i, prizesQty_original[i]);
                }
            }

            return prizesQty_p;
        }
    }

    private static ServerBool[] softCoin_p;
    public static ServerBool[] softCoin
    {
        get
        {
            if (softCoin_p == null)
            {
                softCoin_p = new ServerBool[softCoin_original.Length];
                for (int i = 0; i < softCoin_p.Length; ++i)
                {
                    softCoin_p[i] = ServerConfigs.GetVar("event_softCoin_" + i, softCoin_original[i]);
                }
            }

            return softCoin_p;
        }
    }

    public UnityEngine.UI.Text timeLeft;

    public SpecialEventDayPanel[] panels;

    public Text day5Text;
    public Image day5selectedBackground;

    public GameObject firstPanel;
    public GameObject secondPanel;

    public Image[] secondPanelCurrencies;
    public Text[] secondPanelQtys;
    public Text secondPanelPrice;

    public Transform firstPanelCatPosition;
    public Transform secondPanelCatPosition;

    public Transform catContainer;
    public Transform[] panelsContainers;

    /// <summary>
    /// Starts below zero so the first Update fills the countdown at once.
    /// </summary>
    float timer = -1;

    private int month;

    public bool Initialize()
    {
        instance = this;

        // DateTime months run from 1 to 12, so January gives index 0 and December gives 11.
        month = DateTime.Today.Month - 1;

        long nowDays = Belnoren.Tools.NowDays();

        bool answer = false;//si hay que abrir el panel

        if (GeneralStats.ordersCompleted.content > 0 && nowDays != GeneralStats.lastSessionDaySpecialEvent.content)
        {
            // The day is stored before the month and hat checks, so the event is checked at most
            // once per stored day even when nothing opens.
            GeneralStats.lastSessionDaySpecialEvent.SetValue(nowDays);

            //comprobar si es del mes anterior para resetear el progreso
            if (GeneralStats.lastMonthSpecialEvent.content != month)
            {
                //reseteamos el progreso y seteamos el mes
                GeneralStats.lastMonthSpecialEvent.SetValue(month);
                // A new month restarts the event at day 0.
                GeneralStats.specialEventProgression.SetValue(0);
            }

            //comprobamos que el gorro no esté desbloqueado
            if (!GeneralStats.skinsUnlocked.prefs[monthToSkinId[month]].content)
            {
                this.gameObject.SetActive(true);
                answer = true;
                UI_Backable.Register(this);
                

                // The preview shows this month's hat, and both hands use the same arm sprite.
                body.sprite = SkinsController.instance.skinsBodiesDictionary[monthToSkinId[month]];
                back.sprite = SkinsController.instance.skinsBackDictionary[monthToSkinId[month]];
                front.sprite = SkinsController.instance.skinsFrontDictionary[monthToSkinId[month]];
                behindEyes.sprite = SkinsController.instance.skinsBehindEyesDictionary[monthToSkinId[month]];
                hands[0].sprite = SkinsController.instance.skinsArmsDictionary[monthToSkinId[month]];
                hands[1].sprite = SkinsController.instance.skinsArmsDictionary[monthToSkinId[month]];

                //poner textos en los paneles y desmarcar
                for (int i = 0; i < panels.Length; ++i)
                {
                    // panels, secondPanelCurrencies, secondPanelQtys and the prize arrays are
                    // indexed together, so none of them may be shorter than panels.
                    panels[i].bottomText.text = prizesQty[i].content.ToString();
                    panels[i].currency.sprite = !softCoin[i].content ? panels[i].hardCoin : panels[i].softCoin;
                    secondPanelCurrencies[i].sprite = !softCoin[i].content ? panels[i].hardCoin : panels[i].softCoin;
                    secondPanelQtys[i].text = prizesQty[i].content.ToString();
                    // With progression 2, panels 0 and 1 show the collected background, a tick and
                    // a faded icon, panel 2 shows only the selected background, and panel 3 stays
                    // normal.
                    panels[i].normalBackground.enabled = GeneralStats.specialEventProgression.content != i;
                    panels[i].normalBackground.sprite = GeneralStats.specialEventProgression.content >= i ? panels[i].collectedBackgroundSprite : panels[i].normalBackgroundSprite;
                    panels[i].selectedBackground.enabled = GeneralStats.specialEventProgression.content == i;
                    panels[i].tick.enabled = GeneralStats.specialEventProgression.content > i;
                    panels[i].currency.color = GeneralStats.specialEventProgression.content <= i ? Color.white : new Color(1, 1, 1, .5f);
                    panels[i].topText.text = Localization.GetText("special_event", 3).Replace("{x}", string.Empty + (i + 1));
                }

                day5Text.text = Localization.GetText("special_event", 3).Replace("{x}", string.Empty + (5));
                // The fifth day has no prize panel of its own; it is highlighted when progression
                // is 4.
                day5selectedBackground.enabled = GeneralStats.specialEventProgression.content == 4;

                FirstPanel();
                // Calling Update here fills the countdown and starts the pulse immediately rather
                // than on the next frame.
                Update();
            }
        }

        return answer;
    }

    public void FirstPanel()
    {
        if (!firstPanel.activeSelf)
        {
            firstPanel.SetActive(true);
        }
        if (secondPanel.activeSelf)
        {
            secondPanel.SetActive(false);
        }

        // The cat preview is reparented and snapped to the first panel's anchor; SecondPanel does
        // the same for the other anchor.
        catContainer.transform.SetParent(firstPanelCatPosition.transform);
        catContainer.position = firstPanelCatPosition.position;
    }

    public void SecondPanel()
    {
        if (firstPanel.activeSelf)
        {
            firstPanel.SetActive(false);
        }
        if (!secondPanel.activeSelf)
        {
            secondPanel.SetActive(true);
        }

        catContainer.transform.SetParent(secondPanelCatPosition.transform);
        catContainer.position = secondPanelCatPosition.position;
    }

    public override bool DoBack()
    {
        // Backing out still collects the current day's reward and closes the panel.
        this.Collect();
        return true;
    }

    public void Collect()
    {
        // Indices below the prize count, 0 to 3, pay that day's prize; at 4 or above, the month's
        // hat is unlocked and shown instead.
        if (GeneralStats.specialEventProgression.content < prizesQty.Length)
        {
            QuestController.instance.coinsPopup.PrepareFor(
                softCoin[GeneralStats.specialEventProgression.content].content,
                prizesQty[GeneralStats.specialEventProgression.content].content,
                false, true, true, null, false);
            if (softCoin[GeneralStats.specialEventProgression.content].content)
            {
                GeneralStats.AddCoins(prizesQty[GeneralStats.specialEventProgression.content].content);
            }
            else
            {
                GeneralStats.AddHardCoins(prizesQty[GeneralStats.specialEventProgression.content].content);
            }
            GameControl.instance.RefreshTexts();
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
        }
        else
        {
            //desbloquear gorro y mostrar popup
            int index = monthToSkinId[month];
            GeneralStats.skinsUnlocked.prefs[index].SetValue(true);
            GeneralStats.newSkinsUnlocked.prefs[index].SetValue(true);

            SkinsController.instance.RefreshPanels();
            GameControl.instance.RefreshNotified();
            QuestController.instance.skinPopup.PrepareForSkin(index, true, null, false);

            MelvovexAudio.WEvent("wee", 0, 1f);
            ConfetiController.instance.Play();

            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);

            GameControl.instance.RefreshNotified();
            GameControl.instance.RefreshTexts();
        }
        // Progression advances after either branch, so the next opening shows the following day.
        GeneralStats.specialEventProgression.Add(1);
        this.Close();
    }

    public void CollectAll()
    {
        // Restarts the chain at prize 0; later prizes are granted by PopupCallback.
        collectAllIndex = 0;
        CollectAllCallback();
    }

    private int collectAllIndex = 0;

    public void CollectAllCallback()
    {
        // Progression jumps to 4 and the hat is unlocked at the start of the chain, before any
        // prize has been shown.
        GeneralStats.specialEventProgression.SetValue(4);
        QuestController.instance.coinsPopup.PrepareFor(
            softCoin[collectAllIndex].content,
            prizesQty[collectAllIndex].content,
            true, false, false, null, false);
        
        int index = monthToSkinId[month];
        GeneralStats.skinsUnlocked.prefs[index].SetValue(true);
        if (softCoin[collectAllIndex].content)
        {
            GeneralStats.AddCoins(prizesQty[collectAllIndex].content);
        }
        else
        {
            GeneralStats.AddHardCoins(prizesQty[collectAllIndex].content);
        }
        GameControl.instance.RefreshTexts();
        QuestController.instance.EvaluateAchievements();
        QuestController.instance.RefreshAchievementsPanel(true);
        this.Close();
    }

    public void PopupCallback()
    {
        // With four prizes, the callbacks after CollectAll grant prizes 1, 2 and 3, and the fourth
        // callback, at index 4, shows the hat instead.
        collectAllIndex++;
        if (collectAllIndex < prizesQty.Length)
        {
            QuestController.instance.coinsPopup.PrepareFor(
            softCoin[collectAllIndex].content,
            prizesQty[collectAllIndex].content,
            true, false, false, null, false);
            if (softCoin[collectAllIndex].content)
            {
                GeneralStats.AddCoins(prizesQty[collectAllIndex].content);
            }
            else
            {
                GeneralStats.AddHardCoins(prizesQty[collectAllIndex].content);
            }
            GameControl.instance.RefreshTexts();
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
        }
        else
        {
            //desbloquear gorro y mostrar popup
            int index = monthToSkinId[month];
            // The hat is already unlocked by CollectAllCallback, so here it is only flagged as new
            // and shown.
            GeneralStats.newSkinsUnlocked.prefs[index].SetValue(true);

            SkinsController.instance.RefreshPanels();
            GameControl.instance.RefreshNotified();
            QuestController.instance.skinPopup.PrepareForSkin(index, true, null, false);

            MelvovexAudio.WEvent("wee", 0, 1f);
            ConfetiController.instance.Play();

            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);

            GameControl.instance.RefreshNotified();
            GameControl.instance.RefreshTexts();
        }
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // Gives midnight on the first of next month; in December the month wraps to 1 and the
            // year advances, and in November it gives 12 of the same year.
            DateTime nextMonth = new DateTime(DateTime.Now.Month == 12 ? DateTime.Now.Year + 1 : DateTime.Now.Year, (DateTime.Now.Month) % 12 + 1, 1, 0, 0, 0);
            TimeSpan untilNextMonth = nextMonth - DateTime.Now;

            timeLeft.text = QuestController.TimeLeftToStringLong((long)untilNextMonth.TotalSeconds);

            // The countdown text is rebuilt once a second rather than every frame.
            timer = 1f;
        }

        // The container for the current day pulses between 0.9 and 1.1 scale; it is indexed by
        // progression, so panelsContainers needs an entry for each day the panel can show.
        panelsContainers[GeneralStats.specialEventProgression.content].transform.localScale = Vector3.one * Mathf.Lerp(.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1));
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
