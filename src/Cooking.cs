using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One round in the current restaurant: clients come one at a time with an order, the player
/// builds it step by step with the round's buttons, and when the round's time ends the receipt,
/// the quests and the restaurant's XP are updated.
/// </summary>
public class Cooking : MonoBehaviour {
    /// <summary>
    /// One client's order. burguerSequence holds burger ingredient ids (0 and 1 the breads, 2 egg,
    /// 3 cheese, 4 lettuce, 5 bacon, 6 tomato, 7 meat, 8 onion); color1-4 the shake's base colours
    /// (0 red, 1 blue, 2 yellow, 3 white); siropeAdded, toppingAdded and extraAdded the kind added.
    /// -1 means none. ingredients counts the steps placed so far.
    /// </summary>
    public class Order {
        public List<int> burguerSequence = new List<int>();
        public int color1 = -1;
        public int color2 = -1;
        public int color3 = -1;
        public int color4 = -1;
        public int siropeAdded = -1;
        public int toppingAdded = -1;
        public int extraAdded = -1;
        public int ingredients = 0;
        public int fails = 0;
        public float totalClientTime;
        public float leftClientTime;
        public bool finished = false;
        public bool onFire = false;
        public bool onFireFinished = false;
    }

    /// <summary>
    /// What one level gained gives, as ClienchefsGameOverController shows it. type 0 ingredient
    /// (index is its QuestController.Objective), 1 extra, 2 shake (index is the unlockedShakeState
    /// slot, sirup and cream are 1 for the syrup and topping slots), 3 coins or gems (qty, gems).
    /// </summary>
    public class Reward {
        public int type;
        public int index;
        public int qty;
        public bool gems;
        public int sirup;
        public int cream;
    }

    public static Cooking instance;

    /// <summary>
    /// Shake (QuestController.shakeSprites index) unlocked by each unlockedShakeState slot. The
    /// topping and syrup slots show them on a red shake.
    /// </summary>
    public static int[] milestonesShake = new int[] { 14, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 0, 0 };

    // Base colours of each shake, in the order the player adds them.
    static int[][] shakeColors = new int[][] {
        new int[] { 0 }, new int[] { 2 }, new int[] { 1 }, new int[] { 0, 2 }, new int[] { 1, 2 },
        new int[] { 0, 1 }, new int[] { 0, 1, 2 }, new int[] { 0, 3 }, new int[] { 2, 3 }, new int[] { 1, 3 },
        new int[] { 0, 2, 3 }, new int[] { 1, 2, 3 }, new int[] { 0, 1, 3 }, new int[] { 0, 1, 2, 3 }, new int[] { 3 }
    };
    const int shakeStateCream = 12;
    const int shakeStateSirup = 13;

    // unlockedZoneIngredients slots 0-4 are burger ingredients, 5 and 6 extras (see
    // GeneralStats.UpdateData). Meat, cheese, the breads and potatoes are always there.
    static int[] zoneIngredients = new int[] { 6, 4, 8, 5, 2 };
    static int[] zoneIngredientRewards = new int[] {
        (int)QuestController.Objective.Tomato, (int)QuestController.Objective.Letuce, (int)QuestController.Objective.Onion,
        (int)QuestController.Objective.Beacon, (int)QuestController.Objective.Egg
    };
    static int[] zoneExtras = new int[] { 0, 2 };

    // What each level of GeneralStats.lvlXP unlocks (zone slot or shake slot, -1 none), in the
    // order of the unlock quest ids. A level whose unlock is already owned, or that has none,
    // gives its alternatePrizes coins (gems where gemPrize is set) instead.
    static int[] levelIngredient = new int[] { 0, 1, -1, -1, -1, -1, 2, -1, 5, 3, -1, -1, 6, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    static int[] levelShake = new int[] { -1, -1, 1, 2, 3, 4, -1, 13, -1, -1, -1, 12, -1, -1, -1, 0, 5, 6, -1, 7, 8, 9, -1, 10, 11 };

    const int stepIngredient = 0;
    const int stepColor = 1;
    const int stepSirup = 2;
    const int stepTopping = 3;
    const int stepExtra = 4;
    static string[] stepNames = new string[] { "i", "c", "s", "t", "e" };

    public GameObject game;
    public Pause pause;
    public ShakeAdditionController shakeAddition;

    public float angryClientPercent = 0.25f;
    public float gameTime = 45f;
    public float timeAddedPerOrder = 2f;
    public float clientTime = 8f;
    public float clientTimePerStep = 1.5f;
    public int ordersForFire = 3;
    public int coinsPerOrder = 5;

    List<Order> m_orders = new List<Order>();
    Order m_order = null;
    List<int> m_stepKinds = new List<int>();
    List<int> m_stepIndexes = new List<int>();
    List<Ingredient> m_stack = new List<Ingredient>();
    int[] m_clientsServed = new int[GeneralStats.chefsPerRestaurant];
    int m_client = -1;
    bool m_playing = false;
    float m_time = 0f;
    float m_timeAdded = 0f;
    int m_prizePool = 0;
    int m_prizePoolOnFire = 0;
    int m_hardCoinsPrizePool = 0;
    int m_streak = 0;
    bool m_onFire = false;
    bool m_lessThan50 = false;
    bool m_lessThan25 = false;

    private void Awake() {
        instance = this;
    }

    public void StartGame() {
        m_orders = new List<Order>();
        m_clientsServed = new int[GeneralStats.chefsPerRestaurant];
        m_prizePool = 0;
        m_prizePoolOnFire = 0;
        m_hardCoinsPrizePool = 0;
        m_streak = 0;
        m_onFire = false;
        m_timeAdded = 0f;
        m_time = gameTime + GeneralStats.timeUpgrades[GeneralStats.timeUpgradeLvl.content].content;
        pause.gameObject.SetActive(false);
        GameControl.instance.chef.ActivateFire(false);
        m_playing = true;
        NextOrder();
        RefreshHUD();
    }

    public void Pause() {
        pause.PauseButton();
    }

    public void Leave() {
        m_playing = false;
        // Pause stopped the time; leaving from there must start it again.
        Time.timeScale = 1;
        CloseRound();
        EraseOrders();
        GameControl.instance.status = GameControl.GameStatus.gameOver;
        GameControl.instance.HardLeave();
    }

    public List<Order> GetLastOrders() {
        return m_orders;
    }

    public void EraseOrders() {
        m_orders.Clear();
    }

    /// <summary>
    /// Shakes that orders may ask for: red, yellow and blue always, plus every unlocked one.
    /// </summary>
    public List<int> UnlockedShakesIndex() {
        List<int> unlocked = new List<int>() { 0, 1, 2 };
        for(int i = 0; i < shakeStateCream; i++) {
            if(GeneralStats.unlockedShakeState.prefs[i].content > 0) {
                unlocked.Add(milestonesShake[i]);
            }
        }
        return unlocked;
    }

    /// <summary>
    /// Adds _xp to the current restaurant's XP and gives one Reward per level gained. Past the last
    /// level of lvlXP no more levels are gained.
    /// </summary>
    public void ManageXP(int _xp, out List<Reward> _rewards) {
        _rewards = new List<Reward>();
        int zone = GeneralStats.actualScenario.content;
        int level = GeneralStats.zonesLevel.prefs[zone].content;
        int xp = GeneralStats.zonesActualXP.prefs[zone].content + _xp;
        while(level < GeneralStats.lvlXP.Length && xp >= GeneralStats.lvlXP[level].content) {
            xp -= GeneralStats.lvlXP[level].content;
            _rewards.Add(LevelReward(zone, level));
            level++;
        }
        GeneralStats.zonesLevel.prefs[zone].SetValue(level);
        GeneralStats.zonesActualXP.prefs[zone].SetValue(xp);
    }

    Reward LevelReward(int _zone, int _level) {
        Reward reward = new Reward();
        int slot = levelIngredient[_level];
        int shake = levelShake[_level];
        if(slot >= 0 && GeneralStats.unlockedZoneIngredients[_zone].prefs[slot].content <= 0) {
            GeneralStats.unlockedZoneIngredients[_zone].prefs[slot].SetValue(1);
            if(slot < zoneIngredients.Length) {
                reward.type = 0;
                reward.index = zoneIngredientRewards[slot];
            }
            else {
                reward.type = 1;
                reward.index = zoneExtras[slot - zoneIngredients.Length];
            }
        }
        else if(shake >= 0 && GeneralStats.unlockedShakeState.prefs[shake].content <= 0) {
            GeneralStats.unlockedShakeState.prefs[shake].SetValue(1);
            reward.type = 2;
            reward.index = shake;
            reward.sirup = (shake == shakeStateSirup) ? 1 : 0;
            reward.cream = (shake == shakeStateCream) ? 1 : 0;
        }
        else {
            reward.type = 3;
            reward.qty = GeneralStats.alternatePrizes[_level].content;
            reward.gems = GeneralStats.gemPrize[_level].content;
            if(reward.gems) {
                GeneralStats.AddHardCoins(reward.qty);
            }
            else {
                GeneralStats.AddCoins(reward.qty);
            }
        }
        return reward;
    }

    // Round buttons: each adds one step of the order; a step other than the next one is a fail.
    public void AddIngredient(int _index) {
        Tap(stepIngredient, _index);
    }

    public void AddColor(int _index) {
        Tap(stepColor, _index);
    }

    public void AddSirup(int _index) {
        Tap(stepSirup, _index);
    }

    public void AddTopping(int _index) {
        Tap(stepTopping, _index);
    }

    public void AddExtra(int _index) {
        Tap(stepExtra, _index);
    }

    void Tap(int _kind, int _index) {
        // The pause panel covers the round's buttons.
        if(!m_playing || pause.gameObject.activeSelf) {
            return;
        }
        if(m_stepKinds[m_order.ingredients] != _kind || m_stepIndexes[m_order.ingredients] != _index) {
            m_order.fails++;
            BreakFire();
            GameControl.instance.chef.SadFace();
            return;
        }
        if(_kind == stepIngredient) {
            StackIngredient(_index);
        }
        else if(_kind != stepExtra) {
            shakeAddition.Tapped();
        }
        m_order.ingredients++;
        GameControl.instance.chef.Tap();
        if(m_order.ingredients >= m_stepKinds.Count) {
            EndOrder(true);
        }
        else {
            RefreshSequence();
        }
    }

    void StackIngredient(int _index) {
        Ingredient piece = Instantiate(GameControl.instance.actualScenario.burguerIngredientPrefabs[_index], GameControl.instance.actualScenario.bandeja.transform).GetComponent<Ingredient>();
        piece.transform.localPosition = Vector3.up * GameControl.instance.separation * m_stack.Count;
        piece.spriteRenterer.sortingOrder = m_stack.Count;
        m_stack.Add(piece);
    }

    void ClearStack() {
        foreach(Ingredient piece in m_stack) {
            Destroy(piece.gameObject);
        }
        m_stack.Clear();
    }

    void NextOrder() {
        m_client = GameControl.instance.actualScenario.ShowRandomClient();
        m_order = NewOrder();
        m_lessThan50 = false;
        m_lessThan25 = false;

        m_stepKinds.Clear();
        m_stepIndexes.Clear();
        foreach(int ingredient in m_order.burguerSequence) {
            AddStep(stepIngredient, ingredient);
        }
        // Same order as the shake panel's slots: syrup, colours, topping.
        int[] colors = new int[] { m_order.color1, m_order.color2, m_order.color3, m_order.color4 };
        if(m_order.siropeAdded >= 0) {
            AddStep(stepSirup, m_order.siropeAdded);
        }
        foreach(int color in colors) {
            if(color >= 0) {
                AddStep(stepColor, color);
            }
        }
        if(m_order.toppingAdded >= 0) {
            AddStep(stepTopping, m_order.toppingAdded);
        }
        if(m_order.extraAdded >= 0) {
            AddStep(stepExtra, m_order.extraAdded);
        }

        shakeAddition.ResetPanel();
        if(m_order.color1 >= 0) {
            shakeAddition.PrepareFor(colors, m_order.toppingAdded >= 0, m_order.siropeAdded >= 0);
        }
        m_order.totalClientTime = clientTime + clientTimePerStep * m_stepKinds.Count;
        m_order.leftClientTime = m_order.totalClientTime;
        RefreshSequence();
    }

    void AddStep(int _kind, int _index) {
        m_stepKinds.Add(_kind);
        m_stepIndexes.Add(_index);
    }

    /// <summary>
    /// A burger (breads around one to three fillings) or a shake (with syrup and topping once
    /// unlocked), sometimes with an extra, from what the restaurant has unlocked.
    /// </summary>
    Order NewOrder() {
        int zone = GeneralStats.actualScenario.content;
        Order order = new Order();
        order.onFire = m_onFire;
        if(Random.value < 0.5f) {
            List<int> fillings = new List<int>() { 7, 3 };
            for(int i = 0; i < zoneIngredients.Length; i++) {
                if(GeneralStats.unlockedZoneIngredients[zone].prefs[i].content > 0) {
                    fillings.Add(zoneIngredients[i]);
                }
            }
            order.burguerSequence.Add(0);
            int qty = Random.Range(1, 4);
            for(int i = 0; i < qty; i++) {
                order.burguerSequence.Add(fillings[Random.Range(0, fillings.Count)]);
            }
            order.burguerSequence.Add(1);
        }
        else {
            List<int> shakes = UnlockedShakesIndex();
            int[] colors = new int[] { -1, -1, -1, -1 };
            shakeColors[shakes[Random.Range(0, shakes.Count)]].CopyTo(colors, 0);
            order.color1 = colors[0];
            order.color2 = colors[1];
            order.color3 = colors[2];
            order.color4 = colors[3];
            if(GeneralStats.unlockedShakeState.prefs[shakeStateSirup].content > 0 && Random.value < 0.3f) {
                order.siropeAdded = 0;
            }
            if(GeneralStats.unlockedShakeState.prefs[shakeStateCream].content > 0 && Random.value < 0.3f) {
                order.toppingAdded = 0;
            }
        }
        if(Random.value < 0.3f) {
            List<int> extras = new List<int>() { 1 };
            for(int i = 0; i < zoneExtras.Length; i++) {
                if(GeneralStats.unlockedZoneIngredients[zone].prefs[zoneIngredients.Length + i].content > 0) {
                    extras.Add(zoneExtras[i]);
                }
            }
            order.extraAdded = extras[Random.Range(0, extras.Count)];
        }
        return order;
    }

    void EndOrder(bool _served) {
        m_order.finished = _served;
        if(_served) {
            m_order.onFireFinished = m_order.onFire && m_onFire;
            int coins = coinsPerOrder + m_order.ingredients;
            coins += Mathf.RoundToInt(coins * GeneralStats.tipsUpgrades[GeneralStats.tipsUpgradeLvl.content].content / 100f);
            if(m_onFire) {
                m_prizePoolOnFire += coins;
            }
            else {
                m_prizePool += coins;
            }
            // The gems upgrade is the chance in percent of a gem per served order.
            if(Random.value * 100f < GeneralStats.gemsUpgrades[GeneralStats.gemsUpgradeLvl.content]) {
                m_hardCoinsPrizePool++;
            }
            m_clientsServed[m_client]++;
            m_time += timeAddedPerOrder;
            m_timeAdded += timeAddedPerOrder;
            GameControl.instance.timeAddedText.text = "+" + timeAddedPerOrder;
            GameControl.instance.timeAddedTimer = 1f;
            GameControl.instance.debugRest.text = "t_sumado: " + m_timeAdded;
            m_streak++;
            if(!m_onFire && m_streak >= ordersForFire) {
                m_onFire = true;
                GameControl.instance.chef.ActivateFire(true);
            }
            GameControl.instance.chef.HappyFace();
        }
        else {
            BreakFire();
            GameControl.instance.chef.SadFace();
        }
        m_orders.Add(m_order);
        GameControl.instance.actualScenario.EndClient();
        ClearStack();
        NextOrder();
    }

    void BreakFire() {
        m_streak = 0;
        if(m_onFire) {
            m_onFire = false;
            GameControl.instance.chef.ActivateFire(false);
        }
    }

    /// <summary>
    /// Drops the order in progress and clears the counter.
    /// </summary>
    void CloseRound() {
        GameControl.instance.actualScenario.EndClient(true);
        ClearStack();
        shakeAddition.ResetPanel();
        BreakFire();
    }

    void EndGame() {
        m_playing = false;
        CloseRound();
        int zone = GeneralStats.actualScenario.content;
        int served = 0;
        for(int i = 0; i < m_clientsServed.Length; i++) {
            served += m_clientsServed[i];
            GeneralStats.chefs[zone * GeneralStats.chefsPerRestaurant + i].AddProgress(m_clientsServed[i]);
        }
        ChefsUI.RefreshAll(zone);
        GeneralStats.AddCoins(m_prizePool + m_prizePoolOnFire);
        GeneralStats.AddHardCoins(m_hardCoinsPrizePool);
        GeneralStats.ordersCompleted.Add(served);
        if(served > GeneralStats.servedClientsRecord.content) {
            GeneralStats.servedClientsRecord.SetValue(served);
        }
        int unlockedIngredients = 0;
        for(int i = 0; i < GeneralStats.unlockedZoneIngredients[zone].prefs.Length; i++) {
            if(GeneralStats.unlockedZoneIngredients[zone].prefs[i].content > 0) {
                unlockedIngredients++;
            }
        }

        GameControl.instance.status = GameControl.GameStatus.gameOver;
        GameControl.instance.EndGame();
        GameControl.instance.gameOverPanel.rectTransform.anchoredPosition = Vector2.zero;
        GameControl.instance.gameOverPanel.PreparePanel(m_orders, m_prizePool, m_prizePoolOnFire, m_hardCoinsPrizePool, unlockedIngredients);
        QuestController.instance.EndGame(m_prizePool + m_prizePoolOnFire, m_hardCoinsPrizePool);

        // Each served client is one XP.
        int initialXP = GeneralStats.zonesActualXP.prefs[zone].content;
        List<Reward> rewards;
        ManageXP(served, out rewards);
        GameControl.instance.clienchefsPanel.PrepareFor(initialXP, rewards, m_clientsServed, served);
    }

    void RefreshSequence() {
        string sequence = string.Empty;
        string done = string.Empty;
        for(int i = 0; i < m_stepKinds.Count; i++) {
            string step = stepNames[m_stepKinds[i]] + m_stepIndexes[i];
            sequence += (i > 0 ? " " : string.Empty) + step;
            if(i < m_order.ingredients) {
                done += (i > 0 ? " " : string.Empty) + step;
            }
        }
        GameControl.instance.sequenceIndicator.text = sequence;
        GameControl.instance.sequenceDone.text = done;
    }

    void RefreshHUD() {
        GameControl.instance.gameTimeText.text = string.Empty + Mathf.CeilToInt(Mathf.Max(m_time, 0f));
        GameControl.instance.puntuacionText.text = string.Empty + (m_prizePool + m_prizePoolOnFire);
    }

    void Update() {
        if(!m_playing) {
            return;
        }
        m_time -= Time.deltaTime;
        m_order.leftClientTime -= Time.deltaTime;
        float left = m_order.leftClientTime / m_order.totalClientTime;
        if(!m_lessThan50 && left < 0.5f) {
            m_lessThan50 = true;
            GameControl.instance.actualScenario.LessThan50();
        }
        if(!m_lessThan25 && left < angryClientPercent) {
            m_lessThan25 = true;
            GameControl.instance.actualScenario.LessThan25();
        }
        // A client whose patience ends leaves angry with the order unfinished.
        if(m_order.leftClientTime <= 0f) {
            m_order.leftClientTime = 0f;
            EndOrder(false);
        }
        if(m_time <= 0f) {
            m_time = 0f;
            RefreshHUD();
            EndGame();
            return;
        }
        RefreshHUD();
    }
}
