/*
 * Runs the game's front end: boot, the main menu with its five sliding panels, moving in and out
 * of a cooking round, and unlocking restaurants and skins. Start brings up services, save data and
 * the controllers in a fixed order, and ends in EnterMain. From there, PlayButton leads through
 * GoPlay and StartGame into play, and HardLeave or the game-over path leads back into EnterMain.
 * The static instance, the static activePanel index and the GeneralStats prefs are shared with the
 * other controllers. Update animates the HUD each frame and reloads everything after a save merge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameControl : UI_Backable {
    /// <summary>
    /// Screen state that gates input and reloads: DoBack, AllowInteraction and the save-merge
    /// reload in Update all branch on it, and Update counts down the time-added text only while
    /// playing.
    /// </summary>
    public enum GameStatus : int {
        main,
        playing,
        gameOver
    }

    // Data
    public Text sequenceIndicator;
    public Text sequenceDone;
    public Transform extraPos;
    public GameObject ingredient;
    public float separation;
    public RectTransform ingameHUD;
    public RectTransform mainHUD;
    public Text puntuacionText;
    public GameObject[] scenarios;
    public RectTransform panelsContainer;
    public Material harcodeMaskMaterial;
    public Transform topLine;
    public Transform bottomLine;
    public StoreController store;
    public OptionsPanel optionsMenu;
    public GameObject eventSystem;
    public GameObject popupCanvas;
    public GameObject storeButton;
    public Image storeNotification;
    public IngameCurtainController curtain;
    public Text lvl;
    public Image lvlBar;
    public GameObject lvlBarObject;
    public Text record;
    public Sprite shareIconIOS;
    public GameObject exitPopup;
    public Transform exitPopupContainer;
    public ChefPopup chefPopup;
    public ClienchefsGameOverController clienchefsPanel;
    public SpecialEventController specialEvent;
    public GameObject sailorCatsPopup;
    public GameObject sailorcatsDownloadButton;
    /// <summary>
    /// While this is non-null, DoBack will not create a second exit popup.
    /// </summary>
    ExitPopup exitPopupInstance = null;
    ChefController chef_p;
    /// <summary>
    /// Lazily fetched from MainMenuController; it is fetched again whenever the cached value is
    /// null or MainMenuController.unknownChef is set. The chef's index is used as the key into the
    /// per-restaurant unlock, scenario-open, price and skin arrays.
    /// </summary>
    public ChefController chef {
        get {
            if(chef_p == null || MainMenuController.unknownChef) {
                chef_p = MainMenuController.instance.ActualSelectedChef();
            }
            return chef_p;
        }
        set {
            chef_p = value;
        }
    }

    GameStatus m_status;
    public GameStatus status {
        get {
            return m_status;
        }
        set {
            m_status = value;
        }
    }

    GUIStyle customButton;
    PrefInt debug_m_size = null;
    GameObject blocker;
    bool active = false;
    int pagina = 0;
    float tuner = 0f;
    bool explanation = false;
    string explanationText = "";

    bool debugForceRepeat = false;

    /// <summary>
    /// Creates the backing PrefInt on first access and reuses it after that.
    /// </summary>
    public PrefInt debug_size {
        get {
            if(debug_m_size == null) {
                debug_m_size = new PrefInt("debug_size", Pref.MergeType.Greater, 16, true, string.Empty);
            }
            return debug_m_size;
        }
    }

    private void Awake() {
        instance = this;
        Register(this);
    }

    /// <summary>
    /// Weighted random pick of an integer in [from, to] that skips every value in excluded;
    /// excluded must not be null. When _probs is given it needs one weight per number in the full
    /// range, excluded ones included, and weight i applies to from + i. It returns int.MinValue on
    /// a length mismatch or when every value is excluded.
    /// </summary>
    public static int GiveMeANumber(int from, int to, HashSet<int> excluded, float[] _probs = null) {
        List<int> quedan = new List<int>(32);
        List<float> probs = new List<float>(32);
        if(_probs != null) {
            if(_probs.Length != (to - from + 1)) {
                Debug.LogError("mismatch between pobabilities and numbers qty");
                return int.MinValue;
            }
        }
        // Builds the candidate list and its parallel weights in order. Without _probs, each
        // candidate gets weight 1.
        for(int i = from; i <= to; i++) {
            if(!excluded.Contains(i)) {
                quedan.Add(i);
                if(_probs != null) {
                    probs.Add(_probs[i - from]);
                }
                else {
                    probs.Add(1f);
                }
            }
        }
        // Every number was excluded, so there is nothing to pick.
        if(quedan.Count <= 0) {
            return int.MinValue;
        }
        float maximal = 0;
        for(int i = 0; i < probs.Count; i++) {
            maximal += probs[i];
        }
        int finalPos = -1;
        // Roulette selection: rand falls in [0, sum of weights], and the first candidate whose
        // running total reaches rand wins. Example: from=1, to=3, excluded={2}, no weights gives
        // candidates [1,3] with weights [1,1] and a sum of 2. A rand of 0.7 reaches the total 1 at
        // index 0 and returns 1, while a rand of 1.5 returns 3.
        float rand = Random.Range(0, maximal);
        float accumulated = 0f;
        for(int i = 0; i < probs.Count; i++) {
            if(finalPos >= 0) {
                break;
            }
            accumulated += probs[i];
            if(rand <= accumulated) {
                finalPos = i;
            }
        }
        return quedan[finalPos];
    }

    /// <summary>
    /// Puts the menu in its first-time state: it hides firstTimeDisable, blocks drag input globally
    /// and shows the dedicated play button. ResetFirstTime undoes every one of these steps.
    /// </summary>
    void PrepareForFirstTime() {
        firstTimeActive = true;
        foreach(GameObject g in firstTimeDisable) {
            g.SetActive(false);
        }
        MainMenuController.instance.SetFirstTime();
        DragController.blockInteraction = true;
        firstTimePlayButton.SetActive(true);
    }

    /// <summary>
    /// Undoes PrepareForFirstTime, but only if it was applied, so calling this more than once has
    /// no effect.
    /// </summary>
    void ResetFirstTime() {
        if(firstTimeActive) {
            firstTimeActive = false;
            foreach(GameObject g in firstTimeDisable) {
                g.SetActive(true);
            }
            MainMenuController.instance.CancelFirstTime();
            DragController.blockInteraction = false;
            firstTimePlayButton.SetActive(false);
        }
    }
    public GameObject[] firstTimeDisable;
    public GameObject firstTimePlayButton;
    bool firstTimeActive = false;

    /// <summary>
    /// Label text followed by a space and the stored total record.
    /// </summary>
    void RefreshRecord() {
        record.text = Localization.GetText("main_menu", 4) + " " + GeneralStats.totalRecord.content;
    }

    /// <summary>
    /// Returns the menu to its resting state: it resets the HUD and the achievements scroll, then
    /// refreshes badges, locks, texts, record, first-time state and level bar.
    /// </summary>
    void EnterMain(bool avoidMenu = false) {
        mainHUD.anchoredPosition = Vector3.zero;
        achievementsScroller.localPosition = new Vector3(achievementsScroller.localPosition.x, 0f, achievementsScroller.localPosition.z);
        RefreshNotified();
        MainMenuController.instance.ResetPos();
        MainMenuController.instance.RefreshLocked();
        instance.RefreshTexts();
        RefreshRecord();
        ResetFirstTime();
        RefreshLvl();
        // By default it slides to the quests panel with its animation but no button sound. With
        // avoidMenu it snaps the panel container to x=0 with no tween, and clears the skins 'new'
        // markers if the skins panel was the one open.
        if(!avoidMenu) { Quests(true); }
        else {
            if(activePanel == -2) {
                SkinsController.instance.pagesController.CleanNewLastPanel();
            }
            activePanel = 0;
            iTween.Stop(gameObject);
            SetPanelContainerAnchoredPosition(0);
        }
        // Players with no completed orders do not have status switched to main here.
        if(GeneralStats.ordersCompleted.content > 0) { status = GameStatus.main; }
    }

    public void RefreshHardCoins() {
        coinsController.SoftRefresh();
    }

    public void RefreshCoins() {
        coinsController.SoftRefresh();
    }

    /// <summary>
    /// Back-button handler, checked in priority order: first close the sailor-cats popup; then,
    /// during play, open the pause menu or step back from it if it is already open; otherwise open
    /// one exit popup. Every branch returns false.
    /// </summary>
    public override bool DoBack() {
        if(sailorCatsPopup.activeSelf) {
            SailorCatsBack();
        }
        else if(status == GameStatus.playing && !Cooking.instance.pause.gameObject.activeSelf) {
            Cooking.instance.Pause();
        }
        else if(status == GameStatus.playing && Cooking.instance.pause.gameObject.activeSelf) {
            Cooking.instance.pause.Back();
        }
        else if(exitPopupInstance == null) {
            exitPopupInstance = Instantiate(exitPopup, exitPopupContainer).GetComponent<ExitPopup>();
        }
        return false;
    }

    /// <summary>
    /// Boot sequence; the order matters. Services and save data come up first, then the skins
    /// dictionaries (before SkinsController.Initialize), the menu, the stats, the scenario and the
    /// quests, and finally the main screen is entered without the quests animation.
    /// </summary>
    void Start() {
        Application.targetFrameRate = 60;
        Belnoren.Legal.RefreshConsent(null, null);
        // Registered before SaveCentral.Initialize. A merge only raises the refreshed flag; Update
        // does the reload later, once status is main.
        SaveCentral.onMerge += ((SaveCentral.SyncState s) => {
            refreshed = true;
        });
        SaveCentral.Initialize();
        Belnoren.Publi_Test.instance = gameObject.AddComponent<Belnoren.Publi_Test>();
        Belnoren.Publi.Initialize(new Belnoren.PubliNetwork[] { Belnoren.Publi_Test.instance });
        ServerConfigs.Initialize();
        store.SoftInit();
        Localization.Initialize();
        // The response is stored into rateUsPopupState only when it parses as an integer; any
        // other reply is ignored.
        Belnoren.Beacon.ReadFirebaseWS(
            "https://rate-service.example/rate",
            (string res) => {
                int intRes = 0;
                if(int.TryParse(res, out intRes)) {
                    GeneralStats.rateUsPopupState.SetValue(intRes, false);
                }
            }, null, 3f);
        MelvovexAudio.musicVolume = (Options.music.content) ? 1f : 0f;
        MelvovexAudio.WEvent("app_start", 0f, 1f, 1f);
        // The first restaurant is always unlocked.
        if(!GeneralStats.unlockedRestaurants.prefs[0].content) {
            GeneralStats.unlockedRestaurants.prefs[0].SetValue(true, false);
        }
        SetPanelContainerAnchoredPosition(0f);

        SkinsController.instance.PrepareDictionaries();
        MainMenuController.instance.Initialize();
        SkinsController.instance.Initialize();
        GeneralStats.UpdateData();
        ChangeScenario(GeneralStats.actualScenario.content);
        QuestController.instance.Initialize();
        QuestController.instance.RefreshAchievementsPanel(true);
        store.CheckDailyStore(false);
        EnterMain(true);
        // Moves the in-game HUD and the game-over panel away from view by setting a fixed world
        // position, rather than disabling them.
        ingameHUD.position = new Vector3(20f, 20f, 0f);
        gameOverPanel.transform.position = new Vector3(20f, 20f, 0f);
        Cooking.instance.game.SetActive(false);
        coinsController.Initialize("InGameInterface", 20);
        chef.ActivateFire(false);

        CheckUnlocks();
        instance.CheckUnlocks();
        UpgradesPanelController.instance.Refresh();
        instance.CheckUnlocks();
        // AllowInteraction runs here only when there is no Curtain instance.
        if(Curtain.instance == null) {
            AllowInteraction();
        }
        MainMenuController.avoidSFX = false;
    }

    public void RefreshLocalizedTexts() {
        RefreshRecord();
        UpgradesPanelController.instance.RefreshLocalizedTexts();
        SkinsController.instance.RefreshPanelsText();
    }

    /// <summary>
    /// Runs one pass of the per-frame Update logic and then starts play.
    /// </summary>
    public void FirstTime() {
        Update();
        GoPlay();
    }

    public void EnableEventSystem() {
        eventSystem.SetActive(true);
    }
    /// <summary>
    /// Turns the event system on after a delay. Brand-new players (zero orders) always get the menu
    /// intro. For everyone else it proceeds only on the main screen, and the intro plays only when
    /// specialEvent.Initialize returns false.
    /// </summary>
    public void AllowInteraction() {
        Invoke("EnableEventSystem", 0.5f);
        if(!(GeneralStats.ordersCompleted.content > 0)) {
            StartAnim();
        }
        else {
            if(status != GameStatus.main) {
                return;
            }
            if(!specialEvent.Initialize()) {
                StartAnim();
            }
        }
    }

    public void SailorCatsDownload() {
    }

    /// <summary>
    /// Closes the popup if it is open, then follows the same special-event-or-intro rule as
    /// AllowInteraction.
    /// </summary>
    public void SailorCatsBack() {
        if(sailorCatsPopup.activeSelf) {
            sailorCatsPopup.SetActive(false);
        }
        if(!specialEvent.Initialize()) {
            StartAnim();
        }
    }

    /// <summary>
    /// Replaces the scenario prefab instance only when the index changes or none exists yet; the
    /// old one is destroyed first. Lock state is read through chef.index. The locked-panel veil,
    /// curtain, level bar and skin panels are all refreshed to match that state.
    /// </summary>
    public void ChangeScenario(int scenarioIndex) {
        if(actualScenario == null || scenarioIndex != actualScenario.index) {
            if(actualScenario != null) {
                Destroy(actualScenario.gameObject);
            }
            actualScenario = Instantiate(scenarios[scenarioIndex]).GetComponent<ScenarioContoller>();
        }
        chef.ActivateFire(false);
        // The veil covers the panels while the restaurant is locked. RefreshLockedPanels tweens it
        // into place.
        panelVeilActive = !GeneralStats.unlockedRestaurants.prefs[chef.index].content;
        RefreshLockedPanels();
        if(GeneralStats.unlockedRestaurants.prefs[chef.index].content) {
            curtain.SetOpen();
            // The first time an unlocked restaurant is shown, the curtain opening, confetti and
            // happy face play once, and then firstScenarioOpen is set so they do not repeat.
            if(!GeneralStats.firstScenarioOpen.prefs[chef.index].content) {
                curtain.SetClosed();
                curtain.StartAnim();
                ConfetiController.instance.Play();
                MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
                GeneralStats.firstScenarioOpen.prefs[chef.index].SetValue(true, false);
                chef.HappyFace();
            }
            ChefsUI.RefreshAll(GeneralStats.actualScenario.content);
            QuestController.instance.LoadQuests();
            ShowXPBar();
        }
        else {
            // Locked restaurant: hide the XP bar and keep the curtain closed.
            if(lvlBarObject.activeSelf) {
                lvlBarObject.SetActive(false);
            }
            curtain.SetClosed();
        }
        RefreshLvl();
        SkinsController.instance.RefreshPanels();
    }

    /// <summary>
    /// Shows the level bar only for an unlocked restaurant. The level and XP data are read through
    /// actualScenario.
    /// </summary>
    public void RefreshLvl() {
        if(lvlBarObject.activeSelf != GeneralStats.unlockedRestaurants.prefs[chef.index].content) {
            lvlBarObject.SetActive(GeneralStats.unlockedRestaurants.prefs[chef.index].content);
        }
        // The displayed level is the stored level + 1, capped at lvlXP.Length. Example: with 10
        // thresholds, a stored level of 4 shows "5" and the bar is XP/lvlXP[4]. A stored level of
        // 10 or more shows "10" with a full bar.
        lvl.text = string.Empty + Mathf.Min(GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content + 1, GeneralStats.lvlXP.Length);
        lvlBar.fillAmount = (GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content >= GeneralStats.lvlXP.Length) ? 1.0f : ((float)GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content) / ((float)GeneralStats.lvlXP[Mathf.Min(GeneralStats.lvlXP.Length - 1, GeneralStats.zonesLevel.prefs[GeneralStats.actualScenario.content].content)].content);
    }
    public void NextScenario() {
        // Wraps forward. With 9 scenarios, index 8 goes to 0.
        GeneralStats.actualScenario.SetValue((GeneralStats.actualScenario.content + 1) % scenarios.Length, false);
        ChangeScenario(GeneralStats.actualScenario.content);
    }
    public void PrevScenario() {
        // Wraps backward. Index 0 goes to scenarios.Length - 1.
        GeneralStats.actualScenario.SetValue(GeneralStats.actualScenario.content - 1 >= 0 ? GeneralStats.actualScenario.content - 1 : scenarios.Length - 1, false);
        ChangeScenario(GeneralStats.actualScenario.content);
    }
    /// <summary>
    /// Swaps the in-game HUD into view and parks the main HUD, starts the round, and sets status to
    /// playing before the game object is activated.
    /// </summary>
    void StartGame() {
        debugRest.text = "t_sumado: 0";
        MelvovexAudio.WEvent("ingame", 0f, 1f, 1f);
        ingameHUD.anchoredPosition = Vector3.zero;
        mainHUD.position = new Vector3(20f, 20f, 0f);
        Cooking.instance.StartGame();
        status = GameStatus.playing;
        Cooking.instance.game.SetActive(true);
    }

    [HideInInspector] public ScenarioContoller actualScenario;
    public Text debugTotal;
    public Text debugRest;
    public Text debugRound;
    public Text debugIngredients;
    public CoinsController coinsController;
    public Image[] menuNotifications;
    public Image[] menuButtonsBackground;
    public Image[] menuButtonsIcons;
    public Sprite menuButtonBackgroundNormal;
    public Sprite menuButtonBackgroundSelected;
    public Color menuButtonsIconColorNormal;
    public Color menuButtonsIconColorSelected;
    /// <summary>
    /// Once the upgrades panel has been visited, this is set and the upgrades badge stays off for
    /// as long as the static remains true.
    /// </summary>
    public static bool upgradeNotified;
    public GameOverUI gameOverPanel;
    /// <summary>
    /// Raised by the save-merge handler and consumed in Update.
    /// </summary>
    bool refreshed = false;

    /// <summary>
    /// Recomputes the five menu badges and the button highlights. The badge indices map to panels
    /// as 0 skins (-2), 1 chefs (-1), 2 quests (0), 3 upgrades (1) and 4 achievements (2). A badge
    /// is never shown for the panel that is currently open.
    /// </summary>
    public void RefreshNotified() {
        menuNotifications[0].enabled = false;
        if(activePanel != -2) {
            for(int s = 0; s < GeneralStats.newSkinsUnlocked.prefs.Length; s++) {
                if(GeneralStats.newSkinsUnlocked.prefs[s].content) {
                    menuNotifications[0].enabled = true;
                    break;
                }
            }
        }
        menuNotifications[1].enabled = false;
        // Only the chefs of the current restaurant are checked, at slots scenario *
        // chefsPerRestaurant + c.
        for(int c = 0; activePanel != -1 && c < GeneralStats.chefsPerRestaurant; c++) {
            if(GeneralStats.chefs[GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + c].NewChef()) {
                menuNotifications[1].enabled = true;
            }
        }
        menuNotifications[2].enabled = false;
        // The quests badge is on if any quest is complete but unclaimed, or if every quest is
        // claimed while the chest reward is not.
        bool chestOpen = true;
        for(int q = 0; activePanel != 0 && q < QuestController.instance.activeQuests.Length; q++) {
            if(QuestController.instance.activeQuests[q].progress.content >= QuestController.instance.activeQuests[q].qty && !QuestController.instance.activeQuests[q].claimed.content) {
                menuNotifications[2].enabled = true;
            }
            if(!QuestController.instance.activeQuests[q].claimed.content) {
                chestOpen = false;
            }
        }
        if(activePanel != 0 && chestOpen && !GeneralStats.chestClaimed.content) {
            menuNotifications[2].enabled = true;
        }
        menuNotifications[3].enabled = false;
        // The badge lights if the next level of any of the three upgrades is within the current
        // coins. The length checks skip upgrades already at their last level.
        if(activePanel != 1) {
            if(!upgradeNotified) {
                if(GeneralStats.timeUpgradeLvl.content + 1 < GeneralStats.timeUpgradesPrice.Length) {
                    if(GeneralStats.timeUpgradesPrice[GeneralStats.timeUpgradeLvl.content + 1].content <= GeneralStats.coins.content) {
                        menuNotifications[3].enabled = true;
                    }
                }
                if(GeneralStats.tipsUpgradeLvl.content + 1 < GeneralStats.tipsUpgradesPrice.Length) {
                    if(GeneralStats.tipsUpgradesPrice[GeneralStats.tipsUpgradeLvl.content + 1].content <= GeneralStats.coins.content) {
                        menuNotifications[3].enabled = true;
                    }
                }
                if(GeneralStats.gemsUpgradeLvl.content + 1 < GeneralStats.gemsUpgradesPrice.Length) {
                    if(GeneralStats.gemsUpgradesPrice[GeneralStats.gemsUpgradeLvl.content + 1].content <= GeneralStats.coins.content) {
                        menuNotifications[3].enabled = true;
                    }
                }
            }
        }
        else {
            upgradeNotified = true;
        }
        menuNotifications[4].enabled = false;
        for(int m = 0; activePanel != 2 && m < QuestController.achievements.Count; m++) {
            // claimedStatus is used as an index into qty and also as a cap: at 3 or more nothing
            // is checked. Otherwise the badge shows once progress reaches the next tier's target.
            if(QuestController.achievements[m].claimedStatus.content < 3 && QuestController.achievements[m].progression.content >= QuestController.achievements[m].qty[QuestController.achievements[m].claimedStatus.content]) {
                menuNotifications[4].enabled = true;
            }
        }
        // Button m is highlighted when activePanel == m - 2, so button 0 is skins (-2) and button
        // 4 is achievements (2).
        for(int m = 0; m < menuButtonsBackground.Length; m++) {
            menuButtonsBackground[m].sprite = (activePanel != m - 2) ? menuButtonBackgroundNormal : menuButtonBackgroundSelected;
            menuButtonsIcons[m].color = (activePanel != m - 2) ? menuButtonsIconColorNormal : menuButtonsIconColorSelected;
        }
        storeNotification.enabled = GeneralStats.packBAvailable.content;
    }

    /// <summary>
    /// Hides gameplay and refreshes the coin displays but leaves the menus alone; the game-over
    /// flow continues elsewhere.
    /// </summary>
    public void EndGame() {
        Cooking.instance.game.SetActive(false);
        ingameHUD.position = new Vector3(20f, 20f, 0f);
        RefreshCoins();
        RefreshHardCoins();
    }

    /// <summary>
    /// Leaves play straight to the main screen: it refreshes quests and achievements, parks the
    /// game-over panel, resets the panel container and runs EnterMain with the quests slide.
    /// </summary>
    public void HardLeave() {
        Cooking.instance.game.SetActive(false);
        ingameHUD.position = new Vector3(20f, 20f, 0f);
        RefreshCoins();
        RefreshHardCoins();
        QuestController.instance.RefreshMissionsPanel();
        QuestController.instance.RefreshAchievementsPanel(true);
        gameOverPanel.transform.position = new Vector3(20f, 20f, 0f);
        SetPanelContainerAnchoredPosition(0f);
        EnterMain();
    }

    /// <summary>
    /// Moves on from the game-over panel to the clienchefs panel.
    /// </summary>
    public void ExitGameOver() {
        gameOverPanel.transform.position = new Vector3(20f, 20f, 0f);
        clienchefsPanel.EnterPanel();
    }

    /// <summary>
    /// Final step back to the menu: it hides the clienchefs panel, snaps to the quests panel and
    /// re-enters main.
    /// </summary>
    public void ExitClienchefsPanel() {
        clienchefsPanel.gameObject.SetActive(false);
        if(activePanel == -2) {
            SkinsController.instance.pagesController.CleanNewLastPanel();
        }
        activePanel = 0;
        iTween.Stop(gameObject);
        SetPanelContainerAnchoredPosition(0f);
        EnterMain();
    }

    /// <summary>
    /// Marks that the current scenario has had a game before starting.
    /// </summary>
    void GoPlay() {
        GeneralStats.firstScenarioGame.prefs[GeneralStats.actualScenario.content].SetValue(true, false);
        MainMenuController.instance.PrepareForPlay();
        StartGame();
    }

    /// <summary>
    /// Two guards come first. The menu must be Ready, except for players with no completed orders,
    /// and its animation must be finished. An unlocked restaurant starts play. A locked one is
    /// bought with hard coins if affordable; otherwise the store opens.
    /// </summary>
    public void PlayButton() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        if(!MainMenuController.instance.Ready() && GeneralStats.ordersCompleted.content > 0) {
            return;
        }
        if(!MainMenuController.finishedAnimation) {
            return;
        }
        else {
            if(GeneralStats.unlockedRestaurants.prefs[chef.index].content) {
                GoPlay();
            }
            else {
                if(GeneralStats.hardCoins.content >= GeneralStats.scenarioPrices[chef.index].content) {
                    // Remembers the restaurant just bought so that ShareCallback can grant its
                    // one-time share reward.
                    MainMenuController.newScenario = chef.index;
                    GeneralStats.unlockedRestaurants.prefs[chef.index].SetValue(true, false);
                    MainMenuController.instance.EnableButtons();
                    chef.SetLocked(false);
                    // Deducts the price after setting the unlock flag. Example: with 30 hard coins
                    // and a price of 25, the balance becomes 5.
                    GeneralStats.hardCoins.Add(-GeneralStats.scenarioPrices[chef.index].content);
                    panelVeilActive = !GeneralStats.unlockedRestaurants.prefs[chef.index].content;
                    RefreshLockedPanels();
                    instance.RefreshCoins();
                    SkinsController.instance.RefreshPanels();
                    QuestController.instance.LoadQuests();
                    MainMenuController.instance.RefreshLocked();
                    RefreshTexts();
                    ConfetiController.instance.Play();
                    MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
                    GeneralStats.firstScenarioOpen.prefs[chef.index].SetValue(true, false);
                    chef.HappyFace();
                    QuestController.instance.EvaluateAchievements();
                    QuestController.instance.RefreshAchievementsPanel(true);
                    int unlocked = 0;
                    for(int i = 0; i < GeneralStats.unlockedRestaurants.prefs.Length; i++) {
                        if(GeneralStats.unlockedRestaurants.prefs[i].content) {
                            unlocked++;
                        }
                    }
                    // If the first active quest is any restaurant objective, it is evaluated
                    // immediately so that the purchase counts toward it.
                    if(QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantArtic ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantJapanese ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantJungle ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantChinese ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantGerman ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantUnicorn ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantMexican ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantSpanish ||
                        QuestController.instance.activeQuests[0].objective == QuestController.Objective.RestaurantVeggie) {
                        QuestController.instance.EvaluateQuests(0, 0, QuestController.instance.activeQuests[0].objective);
                    }
                    ChefsUI.RefreshAll(GeneralStats.actualScenario.content);
                    QuestController.instance.RefreshMissionsPanel();
                    QuestController.instance.PrepareAnim();
                    QuestController.instance.DoAnim();
                    RefreshLvl();
                    curtain.StartAnim();
                }
                else {
                    Store();
                }
            }
        }
    }

    [HideInInspector] public string log = string.Empty;
    bool pause = false;
    public Text logText;
    /// <summary>
    /// Toggles a debug overlay that freezes time (timeScale 0) and shows the log.
    /// </summary>
    public void Pause() {
        pause = !pause;
        if(pause) {
            // Example: a 7000-character log is cut down to its last 5000 characters. The trim
            // starts only above 6000, so the stored log can hover between 5000 and 6000
            // characters.
            if(log.Length > 6000) {
                log = log.Substring(log.Length - 5000);
            }
            logText.text = log;
            Time.timeScale = 0;
            logGO.SetActive(true);
        }
        else {
            Time.timeScale = 1;
            logGO.SetActive(false);
        }
    }

    public GameObject logGO;

    public void Share() {
        AlternateShare.instance.PrepareForSkin(GeneralStats.skinsEquipped.prefs[chef.index].content, ShareCallback);
    }

    /// <summary>
    /// Grants one hard coin only when the shared skin's restaurant was the one just bought and
    /// today's share gem is unclaimed. Resetting newScenario to -1 stops a repeat.
    /// </summary>
    public void ShareCallback() {
        if(MainMenuController.newScenario == chef.index) {
            if(!GeneralStats.dailyShareGemClaimed.content) {
                GeneralStats.dailyShareGemClaimed.SetValue(true, false);
                MainMenuController.newScenario = -1;
                coinsController.StartAnim(1, MainMenuController.instance.shareGem.transform.position, 1, true);
                GeneralStats.AddHardCoins(1);
                MainMenuController.instance.EnableButtons();
            }
        }
    }

    public void Leaderboard() {
    }

    public Transform interfaceOrderPosition;
    public Transform interfaceOrderObject;
    public Text gameTimeText;
    public Text timeAddedText;
    [HideInInspector] public float timeAddedTimer;
    bool showXP = false;
    bool disappear = false;
    public CanvasGroup xpBar;
    public RectTransform xpBarInitPos;
    public RectTransform xpBarEndPos;
    float showXPTimer = 0f;
    float showXPTime = 0.14f;
    float hideXPTime = 0.04f;
    /// <summary>
    /// Each of ShowXPBar and HideXPBar acts only when the state changes, and restarts the fade
    /// timer that Update drives.
    /// </summary>
    public void ShowXPBar() {
        if(!showXP) {
            showXP = true;
            showXPTimer = 0f;
        }
    }
    public void HideXPBar() {
        if(showXP) {
            showXP = false;
            showXPTimer = 0f;
            disappear = true;
        }
    }
    public static GameControl instance;
    public GameObject questsPanel;
    public RectTransform questsPanelRect;
    public GameObject achievementsPanel;
    public RectTransform achievementsPanelRect;
    public Transform achievementsScroller;
    public ScrollRect achievementsScrollRect;
    public GameObject upgradesPanel;
    public GameObject newUpgradesPanel;
    public GameObject chefsPanel;
    public RectTransform skinsPanelRect;
    public GameObject[] characterPrefs;
    public RectTransform[] lockedPanelVeils;
    float lastToplineY = -1f;
    /// <summary>
    /// Which menu panel is shown: -2 skins, -1 chefs, 0 quests, 1 upgrades, 2 achievements.
    /// </summary>
    public static int activePanel = 0;
    /// <summary>
    /// True while the current restaurant is locked. RefreshLockedPanels reads it to choose the
    /// veil's tween.
    /// </summary>
    internal static bool panelVeilActive = false;
    /// <summary>
    /// The Escape key goes to the SDK's exit when it supports one; otherwise it goes to the base
    /// class PerformBack.
    /// </summary>
    private void LateUpdate() {
        if(Input.GetKeyUp(KeyCode.Escape)) {
            if(ASCSDKInterface.Instance.IsSupportExit()) {
                ASCSDKInterface.Instance.SDKExit();
            }
            else {
                PerformBack();
            }
        }
    }
    /// <summary>
    /// Seconds timestamp recorded when focus is lost; OnApplicationFocus uses it.
    /// </summary>
    long rTime;
    /// <summary>
    /// Each frame it drives the XP bar fade, runs a pending save-merge reload, pulses the buttons,
    /// keeps the order panel and mask lines in sync with their anchors, and counts down the
    /// time-added text.
    /// </summary>
    void Update() {
        if(showXP) {
            // Showing: the timer runs to showXPTime + 0.5 = 0.64s. A pending disappear fades the
            // bar during the first hideXPTime (0.04s). After a 0.5s delay the alpha rises by
            // dt/0.14 per frame, reaching full in about 0.14s, and the position follows the alpha.
            if(showXPTimer < showXPTime + 0.5f) {
                showXPTimer += Time.deltaTime;
                if(disappear && showXPTimer >= hideXPTime) {
                    xpBar.alpha = Mathf.Clamp01(xpBar.alpha - (Time.deltaTime / hideXPTime));
                    disappear = false;
                }
                if(showXPTimer > 0.5f) {
                    xpBar.alpha = Mathf.Clamp01(xpBar.alpha + (Time.deltaTime / showXPTime));
                    disappear = false;
                    xpBar.transform.localPosition = Vector3.Lerp(xpBarInitPos.localPosition, xpBarEndPos.localPosition, xpBar.alpha);
                }
                else if(disappear && showXPTimer < hideXPTime) {
                    xpBar.alpha = Mathf.Clamp01(xpBar.alpha - (Time.deltaTime / hideXPTime));
                }
            }
        }
        else {
            // Hiding: the alpha falls by dt/0.04 per frame until the timer reaches 0.04s, so the
            // bar vanishes in about 0.04s.
            if(showXPTimer < hideXPTime) {
                showXPTimer += Time.deltaTime;
                xpBar.alpha = Mathf.Clamp01(xpBar.alpha - (Time.deltaTime / hideXPTime));
            }
        }
        // The reload waits for the main screen, so a merge during a round is applied after
        // returning to the menu. The flag is cleared only when the reload runs.
        if(refreshed) {
            if(status == GameStatus.main) {
                refreshed = false;
                Options.RefreshOptionsStatic();
                QuestController.SetNewStartTimeAndCheckIfMustUpdateQuests(false);
                QuestController.instance.LoadQuests();
                QuestController.instance.RefreshAchievementsPanel(true);
                coinsController.Initialize("InGameInterface", 20);
                ChangeScenario(GeneralStats.actualScenario.content);
                SkinsController.instance.Initialize();
                MainMenuController.instance.RefreshLocked();
                UpgradesPanelController.instance.Refresh();
            }
        }
        // PingPong(t*2, 1) goes from 0 to 1 and back once per second, which scales the buttons
        // between 0.9 and 1.1. The store button pulses only while pack B is available.
        sailorcatsDownloadButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1f));
        storeButton.transform.localScale = Vector3.one * ((!GeneralStats.packBAvailable.content) ? 1.0f : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1f)));
        // Re-anchors and rescales only when the anchor has moved. The scale is the aspect ratio
        // divided by 0.5625, clamped to [0.8205, 1], times orthographicSize/4.1. Example:
        // 1080x1920 gives 1; 1080x2340 gives about 0.8205.
        if(interfaceOrderObject.transform.position != interfaceOrderPosition.transform.position) {
            interfaceOrderObject.transform.position = interfaceOrderPosition.transform.position;
            interfaceOrderObject.transform.localScale = Vector2.one * Mathf.Clamp(Screen.width / (float)Screen.height / 0.5625f, 0.82051283f, 1f) * Camera.main.orthographicSize / 4.1f;
        }
        // Only a change in the top line's y triggers this; both shader values are then written
        // together.
        if(topLine.transform.position.y != lastToplineY) {
            lastToplineY = topLine.transform.position.y;
            harcodeMaskMaterial.SetFloat("_Linetop", topLine.transform.position.y);
            harcodeMaskMaterial.SetFloat("_Linebottom", bottomLine.transform.position.y);
        }
        if(firstTimePlayButton.activeSelf) {
            firstTimePlayButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1f));
        }
        // Other code sets timeAddedTimer. Once it drops below zero during play, the time-added
        // text is cleared.
        if(status == GameStatus.playing) {
            timeAddedTimer -= Time.deltaTime;
            if(timeAddedTimer < 0f) {
                timeAddedText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Stops any running veil tween, then tweens all veils from their current y. Locked: down to 0
    /// over 0.75s with a bounce. Unlocked: up to -height over 0.5s.
    /// </summary>
    public void RefreshLockedPanels() {
        iTween.Stop(lockedPanelVeils[0].gameObject);
        if(panelVeilActive) {
            TweenLockedPanelsVeil(lockedPanelVeils[0].anchoredPosition.y, 0, 0.75f, iTween.EaseType.easeOutBounce);
        }
        else {
            TweenLockedPanelsVeil(lockedPanelVeils[0].anchoredPosition.y, -lockedPanelVeils[0].rect.height, 0.5f, iTween.EaseType.easeInOutCubic);
        }
    }


    /// <summary>
    /// Slides to the achievements panel only when it is not already shown. It resets the
    /// achievements scroll and its velocity, clears the skins 'new' markers if leaving skins, and
    /// refreshes the badges.
    /// </summary>
    public void Achievements() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        QuestController.instance.RefreshAchievementsPanel(true);
        if(activePanel != 2) {
            iTween.Stop(gameObject);
            TweenPanelsContainer(panelsContainer.transform.localPosition.x, -achievementsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
        }
        if(activePanel == -2) {
            SkinsController.instance.pagesController.CleanNewLastPanel();
        }
        activePanel = 2;
        achievementsScroller.localPosition = new Vector3(achievementsScroller.localPosition.x, 0f, achievementsScroller.localPosition.z);
        achievementsScrollRect.velocity = Vector2.zero;
        RefreshNotified();
    }

    public void RefreshTexts() {
        MainMenuController.instance.EnableButtons();
        SkinsController.instance.RefreshPanelsText();
        QuestController.instance.RefreshCoinTexts();
        UpgradesPanelController.instance.RefreshTexts();
    }

    bool animDone = false;

    /// <summary>
    /// PrepareAnim runs first. DoAnims then runs at the end of the slide, through the tween's
    /// oncomplete, or right away if quests is already the open panel.
    /// </summary>
    public void Quests(bool avoidSound = false) {
        if(!avoidSound) {
            MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        }
        QuestController.instance.PrepareAnim();
        if(activePanel != 0) {
            iTween.Stop(gameObject);
            TweenPanelsContainer(panelsContainer.transform.localPosition.x, -questsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic, "DoAnims");
        }
        else {
            DoAnims();
        }
        if(activePanel == -2) {
            SkinsController.instance.pagesController.CleanNewLastPanel();
        }
        activePanel = 0;
        RefreshNotified();
    }

    public void DoAnims() {
        QuestController.instance.DoAnim();
    }

    /// <summary>
    /// Leaving the skins panel through any other button calls CleanNewLastPanel; entering it runs
    /// CheckNew.
    /// </summary>
    public void Skins() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        if(activePanel != -2) {
            iTween.Stop(gameObject);
            TweenPanelsContainer(panelsContainer.transform.localPosition.x, -upgradesPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
        }
        activePanel = -2;
        SkinsController.instance.CheckNew();
        RefreshNotified();
    }

    /// <summary>
    /// Same pattern as the other panel buttons: a sound, cleanup when leaving skins, a slide only
    /// if the panel changes, then a badge refresh.
    /// </summary>
    public void Upgrades() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        if(activePanel == -2) {
            SkinsController.instance.pagesController.CleanNewLastPanel();
        }
        if(activePanel != 1) {
            iTween.Stop(gameObject);
            TweenPanelsContainer(panelsContainer.transform.localPosition.x, -newUpgradesPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
        }
        activePanel = 1;
        RefreshNotified();
    }

    public void Chefs() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        if(activePanel == -2) {
            SkinsController.instance.pagesController.CleanNewLastPanel();
        }
        if(activePanel != -1) {
            iTween.Stop(gameObject);
            TweenPanelsContainer(panelsContainer.transform.localPosition.x, -chefsPanel.transform.localPosition.x, 0.2f, iTween.EaseType.easeInOutCubic);
        }
        activePanel = -1;
        RefreshNotified();
    }

    /// <summary>
    /// Activates the store, then initializes it before opening it.
    /// </summary>
    public void Store() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        MelvovexAudio.WEvent("popup", 0f, 1f, 1f);
        store.gameObject.SetActive(true);
        store.Initialize();
        store.DoOpen();
    }

    public void OptionsMenu() {
        MelvovexAudio.WEvent("button", 0f, 1f, 1f);
        MelvovexAudio.WEvent("popup", 0f, 1f, 1f);
        optionsMenu.gameObject.SetActive(true);
        optionsMenu.Opened();
    }

    private void SetPanelContainerAnchoredPosition(float xPos) {
        panelsContainer.anchoredPosition = new Vector2(xPos, panelsContainer.anchoredPosition.y);
    }

    private void SetLockedPanelsVeilAnchoredPosition(float yPos) {
        for(int i = 0; i < lockedPanelVeils.Length; i++) {
            lockedPanelVeils[i].anchoredPosition = new Vector3(
                lockedPanelVeils[i].anchoredPosition.x,
                yPos);
        }
    }

    /// <summary>
    /// Tweens the panel container's x. The tween lives on this object, which is why callers run
    /// iTween.Stop(gameObject) first to cancel a slide still in progress. onEnd names a method on
    /// this object, and the empty Null method stands in when no end callback is wanted.
    /// </summary>
    private void TweenPanelsContainer(float from, float to, float time, iTween.EaseType easeType, string onEnd = null) {
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", from,
            "to", to,
            "easeType", easeType,
            "time", time,
            "onupdate", (System.Action<float>) (x => {
                this.SetPanelContainerAnchoredPosition(x);
            }),
            "oncomplete", onEnd == null ? "Null" : onEnd
        ));
    }

    /// <summary>
    /// The tween is keyed to the first veil's object, which RefreshLockedPanels stops, but each
    /// update moves every veil to the same y.
    /// </summary>
    private void TweenLockedPanelsVeil(float from, float to, float time, iTween.EaseType easeType) {
        iTween.ValueTo(lockedPanelVeils[0].gameObject, iTween.Hash(
            "from", from,
            "to", to,
            "easeType", easeType,
            "time", time,
            "onupdate", (System.Action<float>) (y => {
                SetLockedPanelsVeilAnchoredPosition(y);
            })
        ));
    }

    /// <summary>
    /// No-op target for a tween's oncomplete when none is requested.
    /// </summary>
    public void Null() {
    }

    /// <summary>
    /// Returning to the app with the event system active within 150 seconds of rTime reruns
    /// CheckUnlocks. Losing focus, or regaining it with the event system off, records the current
    /// time into rTime instead.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
        if(!focus) {
            SocialManager.leftApp = true;
        }
        if(focus && eventSystem.activeSelf) {
            if(Belnoren.Tools.NowSeconds() - rTime <= 150) {
                CheckUnlocks();
            }
        }
        else {
            rTime = Belnoren.Tools.NowSeconds();
        }
    }
    /// <summary>
    /// Each block pairs an external flag with a skin slot. When the flag is set and the skin is
    /// still locked, it unlocks the skin, marks it new, re-evaluates achievements and refreshes the
    /// panels and badges. If the matching popup is open, the new mark is cleared and the popup's
    /// callback runs. The skinsUnlocked check makes repeated calls harmless.
    /// </summary>
    public void CheckUnlocks() {
        if(GeneralStats.wasHopInstalled.content && !GeneralStats.skinsUnlocked.prefs[41].content) {
            GeneralStats.skinsUnlocked.prefs[41].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[41].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            // When the skin's popup is already showing, the user is looking at it, so the new
            // marker is cleared at once.
            if(SkinsController.instance.popup.gameObject.activeSelf && SkinsController.instance.popup.GetActualSkin() == 41) {
                GeneralStats.newSkinsUnlocked.prefs[41].SetValue(false, false);
                SkinsController.instance.popup.HopCallback();
            }
        }
        if(GeneralStats.wasSailorInstalled.content && !GeneralStats.skinsUnlocked.prefs[40].content) {
            GeneralStats.skinsUnlocked.prefs[40].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[40].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            if(SkinsController.instance.popup.gameObject.activeSelf && SkinsController.instance.popup.GetActualSkin() == 40) {
                GeneralStats.newSkinsUnlocked.prefs[40].SetValue(false, false);
                SkinsController.instance.popup.SailorCallback();
            }
            else if(sailorCatsPopup.activeSelf) {
                MelvovexAudio.WEvent("wee", 0f, 1f, 1f);
                ConfetiController.instance.Play();
                QuestController.instance.skinPopup.PrepareForSkin(40, false);
            }
        }
        if(GeneralStats.wasRateMade.content && !GeneralStats.skinsUnlocked.prefs[42].content) {
            GeneralStats.skinsUnlocked.prefs[42].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[42].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            if(SkinsController.instance.rateUsPopup.gameObject.activeSelf) {
                GeneralStats.newSkinsUnlocked.prefs[42].SetValue(false, false);
                SkinsController.instance.rateUsPopup.Callback();
            }
        }
        if(GeneralStats.wasTwitterLiked.content && !GeneralStats.skinsUnlocked.prefs[55].content) {
            GeneralStats.skinsUnlocked.prefs[55].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[55].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            if(SkinsController.instance.popup.gameObject.activeSelf && SkinsController.instance.popup.GetActualSkin() == 55) {
                GeneralStats.newSkinsUnlocked.prefs[55].SetValue(false, false);
                SkinsController.instance.popup.RRSSCallback(55);
            }
        }
        if(GeneralStats.wasYoutubeLiked.content && !GeneralStats.skinsUnlocked.prefs[56].content) {
            GeneralStats.skinsUnlocked.prefs[56].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[56].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            if(SkinsController.instance.popup.gameObject.activeSelf && SkinsController.instance.popup.GetActualSkin() == 56) {
                GeneralStats.newSkinsUnlocked.prefs[56].SetValue(false, false);
                SkinsController.instance.popup.RRSSCallback(56);
            }
        }
        if(GeneralStats.wasFacebookLiked.content && !GeneralStats.skinsUnlocked.prefs[57].content) {
            GeneralStats.skinsUnlocked.prefs[57].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[57].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            if(SkinsController.instance.popup.gameObject.activeSelf && SkinsController.instance.popup.GetActualSkin() == 57) {
                GeneralStats.newSkinsUnlocked.prefs[57].SetValue(false, false);
                SkinsController.instance.popup.RRSSCallback(57);
            }
        }
        if(GeneralStats.wasInstagramLiked.content && !GeneralStats.skinsUnlocked.prefs[58].content) {
            GeneralStats.skinsUnlocked.prefs[58].SetValue(true, false);
            GeneralStats.newSkinsUnlocked.prefs[58].SetValue(true, false);
            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
            SkinsController.instance.RefreshPanels();
            instance.RefreshNotified();
            if(SkinsController.instance.popup.gameObject.activeSelf && SkinsController.instance.popup.GetActualSkin() == 58) {
                GeneralStats.newSkinsUnlocked.prefs[58].SetValue(false, false);
                SkinsController.instance.popup.RRSSCallback(58);
            }
        }
    }


    /// <summary>
    /// Runs the menu intro at most once per instance.
    /// </summary>
    public void StartAnim() {
        if(!animDone) {
            animDone = true;
            MainMenuController.instance.StartAnim();
        }
    }
}
