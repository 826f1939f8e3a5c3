/*
 * Tracks three daily quests, one each from an easy, a medium and a hard pool, plus a static list
 * of tiered achievements, and draws their panels and the chest that rewards finishing all three
 * quests. Initialize builds the daily pools and on a first run flags every slot. LoadQuests then
 * refills empty or flagged slots with a random eligible template for that slot and rebuilds their
 * text. After a round, EndGame scores the orders Cooking reports through CalculateObjective, adds
 * the gains to quests and achievements, redraws both panels and erases the orders. Update checks
 * every second whether a new 12-hour window has begun, which flags all slots and resets the reroll
 * counters, and it plays the progress count-up that EvaluateQuests, PrepareAnim and DoAnim set up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Awake stores the running component in the static instance field. The static
/// SetNewStartTimeAndCheckIfMustUpdateQuests, and ResetQuests, act on instance rather than on this,
/// so Awake must have run before either is called.
/// </summary>
public class QuestController : MonoBehaviour {
	/// <summary>
	///Objectives for quets and achievements
	/// </summary>
	public enum Objective{
		Order,
		Burguer,
		Meat,
		Tomato,
		Letuce,
		Cheese,
		Smoothie,
		Red,
		Blue,
		Yellow,
		ChocolateSirup,
		StrawberrySirup,
		CaramelSirup,
		CreamTopping,
		ChocolateTopping,
		BerryTopping,
		PotatoesExtra,
		NuggetsExtra,
		MuffinExtra,
		Row,
		Orange,
		Green,
		Purple,
		Brown,
		Egg,
		Beacon,
		Onion,
		WhiteRed,
		WhiteYellow,
		WhiteBlue,
		WhiteOrange,
		WhiteGreen,
		WhitePurple,
		WhiteBrown,
		OnFireCount,
		OnFireClients,
		Extra,
		FailedOrder,
		Color,
		Restaurants,
		SoftCoins,
		HardCoins,
		Tips,
		HardTips,
        All,
        RestaurantVeggie,
        RestaurantJapanese,
        RestaurantMexican,
        RestaurantSpanish,
        AngryCustomers,
        UnlockCostume,
        UnlockAllIngredients,
        White,
        RestaurantArtic,
        RestaurantJungle,
        RestaurantChinese,
        RestaurantGerman,
        RestaurantUnicorn,
        Service
    }
	/// <summary>
	/// Cached server value for the base reroll price; it stays null until the property is first
	/// read.
	/// </summary>
	private static ServerInt _questResetPrice = null;
	public static ServerInt questResetPrice { 
		get {
			if (_questResetPrice == null){
				// The first read asks ServerConfigs for "questResetPrice" with 10 as the default,
				// and later reads return the same cached object.
				_questResetPrice = ServerConfigs.GetVar ("questResetPrice", 10, ServerConfigs.ProviderType.Any); 
			}
			return _questResetPrice;
		}
	}
	/// <summary>
	/// Daily quest definition held in easyDailies, mediumDailies and hardDailies. LoadQuests copies
	/// its objective, qty and oneRound into a QuestInstance and reads localizationIndex to build
	/// the description.
	/// </summary>
	public class DailyQuestTemplate{
		/// <summary>
		/// Item1 is the entry in "quests_achievements_new". Item2, when not -1, is the entry in the
		/// table GetLocalizationIndex names for the objective, and that text replaces "{y}".
		/// </summary>
		public Tuple<int,int> localizationIndex;
		public Objective objective;
		public int qty;		
		public bool oneRound;
		/// <summary>
		/// When set, LoadQuests offers this template only while the pref's content is above zero;
		/// null means always available.
		/// </summary>
		public PrefInt dependencePref;
		public PrefBool claimed;
		public DailyQuestTemplate(Tuple<int,int> _localizationIndex,Objective _objective, int _qty, bool _oneRound, PrefInt _dependencePref){
			localizationIndex = _localizationIndex;
			objective = _objective;
			qty = _qty;			
			oneRound = _oneRound;
			dependencePref = _dependencePref;
		}
	}
	/// <summary>
	/// Quest definition used by questsNormal and questsTutorial; GetTutorialQuestWithID looks up
	/// tutorial entries by id. The constructor leaves the Pref fields null.
	/// </summary>
	public class QuestTemplate{
		public Tuple<int,int> localizationIndex;
		public Objective objective;
		public int qty;
		public bool oneRound;
		public int level;
		public QuestTemplate[] subquests;
		public int id;
		public int tutorialDependence;
		public PrefBool claimed;
		public PrefInt progress;
		public PrefInt prize;
		public PrefInt questAttempts;
		public int zone;
        public int maxQty;
        public int minQty;
		/// <summary>
		/// Optional arguments follow level in the order id, subquests, tutorialDependence, zone,
		/// maxQty, minQty. For example, the Row entry in questsNormal passes id 9, no subquests,
		/// -1, -1 and maxQty 20, keeping minQty at 0.
		/// </summary>
		public QuestTemplate(Tuple<int,int> _localizationIndex, Objective _objective, int _qty, bool _oneRound, int _level, int _id = -1, QuestTemplate[] _subquests = null, int _tutorialDependence = -1, int _zone = -1,int _maxQty = int.MaxValue, int _minQty = 0){
			id = _id;
			localizationIndex = _localizationIndex;
			objective = _objective;
			qty = _qty;
			oneRound = _oneRound;
			level = _level;
			subquests = _subquests;
			tutorialDependence = _tutorialDependence;
			zone = _zone;
			maxQty = _maxQty;
			minQty = _minQty;
		}
	}
	/// <summary>
	/// Per-slot state for the three entries of activeQuests. The Pref fields persist, and they must
	/// already be assigned when Initialize runs, since they are used without null checks.
	/// objective, qty, description, oneRound and level are plain fields that LoadQuests rebuilds
	/// from the slot's daily template on every call.
	/// </summary>
	public class QuestInstance{
		/// <summary>
		/// Index in the pool of quest
		/// </summary>
		public PrefInt index;
		/// <summary>
		/// The objective to be accomplished
		/// </summary>
		public Objective objective;
		/// <summary>
		/// The target quantity
		/// </summary>
		public int qty;
		/// <summary>
		/// Description of the quest
		/// </summary>
		public string description;
		/// <summary>
		/// Indicates whether the progress must be decesesarily in one round
		/// </summary>
		public bool oneRound;
		/// <summary>
		/// Indicates the level used to balance the game
		/// </summary>
		public int level;
		/// <summary>
		/// Save the progress of the quest
		/// </summary>
		public PrefInt progress;	
		/// <summary>
		/// Indicates whether the quest has been claimed or not
		/// </summary>
		public PrefBool claimed;
		/// <summary>
		/// Indicates whether the quest must be replaced by a new one
		/// </summary>
		public PrefBool readyToChange;
		/// <summary>
		/// Indicates the index to be searched in the game (as the extra)
		/// </summary>
		public PrefInt extraInfo;
		/// <summary>
		/// Counts evaluations while the quest is unclaimed and unfinished. EvaluateQuests adds one
		/// each time, and LoadQuests sets it to 0 when the slot gets a new quest.
		/// </summary>
		public PrefInt questAttempts;
	}
	/// <summary>
	/// Achievement with three thresholds in qty, claimed one tier at a time through DoAchievement.
	/// The constructor sets neither progression, claimedStatus nor pos.
	/// </summary>
	public class Achievement{
		public Tuple<int,int> localizationIndex;
		public Objective objective;
		public int[] qty;
		public bool oneRound;
		/// <summary>
		/// Tie-break key for the sort in RefreshAchievementsPanel.
		/// </summary>
		public int pos;
		public int id;
		/// <summary>
		/// Accumulated count, or for oneRound achievements the largest single value seen. For
		/// accumulating achievements, EvaluateAchievements never raises it past the next unreached
		/// threshold.
		/// </summary>
		public PrefInt progression;
		/// <summary>
		/// Number of tiers already claimed, 0 to 3. While it is below 3 it also indexes qty for the
		/// next claimable threshold.
		/// </summary>
		public PrefInt claimedStatus;		
		public Achievement(int _id, Tuple<int,int> _localizationIndex, Objective _objective, int[] _qty, bool _oneRound){
			id = _id;
			localizationIndex = _localizationIndex;
			objective = _objective;
			qty = _qty;
			oneRound = _oneRound;			
		}
		/// <summary>
		/// Fraction of the first threshold reached, clamped to 0..1. Progression 25 against qty[0]
		/// 50 gives 0.5, and 80 gives 1.
		/// </summary>
		public float Level1Progression(){
			return Mathf.Clamp01((float)progression.content / (float)qty [0]);
		}
	}
	/// <summary>
	/// TutorialQuestsAchieved returns this same list object, so callers that add to it change this
	/// field.
	/// </summary>
	private List<int> questsAchieved = new List<int>();
    public static QuestController instance;
	/// <summary>
	/// Start of the current 12-hour quest window in seconds, recomputed on each check.
	/// </summary>
	static long auxStartTime = 0;
	/// <summary>
	/// Today's local midnight on the same seconds scale, recomputed on each check.
	/// </summary>
	static long aux24HTime = 0;
	/// <summary>
	/// Persisted start of the current day window; it holds -1 until the first check stores a value.
	/// </summary>
	public static PrefLong start24HTime = new PrefLong("start24HTime",Pref.MergeType.Local,-1); 
	public static bool reset24HBehaviour = false;
	/// <summary>
	/// Persisted start of the quest window the current quests belong to. A value below 0 makes
	/// Initialize treat the run as the first one.
	/// </summary>
	public static PrefLong startTime = new PrefLong("startTime",Pref.MergeType.Local,-1); 
	/// <summary>
	/// Each entry passes localizationIndex, objective, qty, oneRound and level, then id and the
	/// optional fields. The OnFireClients entry, for instance, sets maxQty 10 and minQty 3.
	/// </summary>
	public QuestTemplate[] questsNormal = new QuestTemplate[]{
		new QuestTemplate(new Tuple<int, int>(0,-1), Objective.Burguer,5,false,0,1),			
		new QuestTemplate(new Tuple<int, int>(1,-1), Objective.Smoothie,5,false,0,2,null,23),
		new QuestTemplate(new Tuple<int, int>(2,-1), Objective.Extra,5,false,0,3),		
		new QuestTemplate(new Tuple<int, int>(3,-1), Objective.Order,5,false,0,4),
		new QuestTemplate(new Tuple<int, int>(4,-1), Objective.Color,5,false,0,5,null,23),		
		new QuestTemplate(new Tuple<int, int>(5,1), Objective.ChocolateSirup,5,false,0,7,null,11),			
		new QuestTemplate(new Tuple<int, int>(7,-1), Objective.Row,3,true,0,9,null,-1,-1,20),
		new QuestTemplate(new Tuple<int, int>(8,-1), Objective.OnFireCount,5,false,0,10),
		new QuestTemplate(new Tuple<int, int>(5,0), Objective.CreamTopping,5,false,0,11,null,23),		
		new QuestTemplate(new Tuple<int, int>(9,-1), Objective.OnFireClients,1,true,0,12,null,-1,-1,10,3),
		new QuestTemplate(new Tuple<int, int>(18,-1), Objective.Tips,50,false,0,13),
		new QuestTemplate(new Tuple<int, int>(19,-1), Objective.HardTips,3,false,0,14)				
	};
	/// <summary>
	/// Restaurant entries pass the restaurant number as zone. Each ingredient objective repeats for
	/// zones 0 to 9, with Item2 of localizationIndex equal to the zone. Ids are not in list order,
	/// so lookups go through GetTutorialQuestWithID.
	/// </summary>
	public QuestTemplate[] questsTutorial = new QuestTemplate[]{
		new QuestTemplate(new Tuple<int, int>(20,1), Objective.RestaurantVeggie,1,false,0,52,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(20,2), Objective.RestaurantJapanese,1,false,0,53,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(20,3), Objective.RestaurantMexican,1,false,0,54,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(20,4), Objective.RestaurantSpanish,1,false,0,55,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(20,5), Objective.RestaurantArtic,1,false,0,57,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(20,6), Objective.RestaurantJungle,1,false,0,65,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(20,7), Objective.RestaurantChinese,1,false,0,73,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(20,8), Objective.RestaurantGerman,1,false,0,81,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(20,9), Objective.RestaurantUnicorn,1,false,0,89,null,-1,9),

        new QuestTemplate(new Tuple<int, int>(10,0), Objective.Tomato,5,false,0,4,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(10,1), Objective.Tomato,5,false,0,24,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(10,2), Objective.Tomato,5,false,0,31,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(10,3), Objective.Tomato,5,false,0,38,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(10,4), Objective.Tomato,5,false,0,45,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(10,5), Objective.Tomato,5,false,0,58,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(10,6), Objective.Tomato,5,false,0,66,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(10,7), Objective.Tomato,5,false,0,74,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(10,8), Objective.Tomato,5,false,0,82,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(10,9), Objective.Tomato,5,false,0,90,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(10,0), Objective.Letuce,5,false,0,5,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(10,1), Objective.Letuce,5,false,0,25,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(10,2), Objective.Letuce,5,false,0,32,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(10,3), Objective.Letuce,5,false,0,39,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(10,4), Objective.Letuce,5,false,0,46,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(10,5), Objective.Letuce,5,false,0,59,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(10,6), Objective.Letuce,5,false,0,67,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(10,7), Objective.Letuce,5,false,0,75,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(10,8), Objective.Letuce,5,false,0,83,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(10,9), Objective.Letuce,5,false,0,91,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(4,3), Objective.Orange,5,false,0,6),
		new QuestTemplate(new Tuple<int, int>(4,4), Objective.Green,5,false,0,7),
		new QuestTemplate(new Tuple<int, int>(4,5), Objective.Purple,5,false,0,8),
		new QuestTemplate(new Tuple<int, int>(4,6), Objective.Brown,5,false,0,9),
		new QuestTemplate(new Tuple<int, int>(10,0), Objective.Onion,5,false,0,10,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(10,1), Objective.Onion,5,false,0,26,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(10,2), Objective.Onion,5,false,0,33,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(10,3), Objective.Onion,5,false,0,40,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(10,4), Objective.Onion,5,false,0,47,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(10,5), Objective.Onion,5,false,0,60,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(10,6), Objective.Onion,5,false,0,68,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(10,7), Objective.Onion,5,false,0,76,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(10,8), Objective.Onion,5,false,0,84,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(10,9), Objective.Onion,5,false,0,92,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(5,1), Objective.ChocolateSirup,5,false,0,11),
		new QuestTemplate(new Tuple<int, int>(11,0), Objective.NuggetsExtra,5,false,0,12,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(11,1), Objective.NuggetsExtra,5,false,0,27,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(11,2), Objective.NuggetsExtra,5,false,0,34,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(11,3), Objective.NuggetsExtra,5,false,0,41,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(11,4), Objective.NuggetsExtra,5,false,0,48,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(11,5), Objective.NuggetsExtra,5,false,0,61,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(11,6), Objective.NuggetsExtra,5,false,0,69,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(11,7), Objective.NuggetsExtra,5,false,0,77,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(11,8), Objective.NuggetsExtra,5,false,0,85,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(11,9), Objective.NuggetsExtra,5,false,0,93,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(10,0), Objective.Beacon,5,false,0,13,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(10,1), Objective.Beacon,5,false,0,28,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(10,2), Objective.Beacon,5,false,0,35,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(10,3), Objective.Beacon,5,false,0,42,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(10,4), Objective.Beacon,5,false,0,49,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(10,5), Objective.Beacon,5,false,0,62,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(10,6), Objective.Beacon,5,false,0,70,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(10,7), Objective.Beacon,5,false,0,78,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(10,8), Objective.Beacon,5,false,0,86,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(10,9), Objective.Beacon,5,false,0,94,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(11,0), Objective.MuffinExtra,5,false,0,15,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(11,1), Objective.MuffinExtra,5,false,0,29,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(11,2), Objective.MuffinExtra,5,false,0,36,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(11,3), Objective.MuffinExtra,5,false,0,43,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(11,4), Objective.MuffinExtra,5,false,0,50,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(11,5), Objective.MuffinExtra,5,false,0,63,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(11,6), Objective.MuffinExtra,5,false,0,71,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(11,7), Objective.MuffinExtra,5,false,0,79,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(11,8), Objective.MuffinExtra,5,false,0,87,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(11,9), Objective.MuffinExtra,5,false,0,95,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(10,0), Objective.Egg,5,false,0,16,null,-1,0),
		new QuestTemplate(new Tuple<int, int>(10,1), Objective.Egg,5,false,0,30,null,-1,1),
		new QuestTemplate(new Tuple<int, int>(10,2), Objective.Egg,5,false,0,37,null,-1,2),
		new QuestTemplate(new Tuple<int, int>(10,3), Objective.Egg,5,false,0,44,null,-1,3),
		new QuestTemplate(new Tuple<int, int>(10,4), Objective.Egg,5,false,0,51,null,-1,4),
		new QuestTemplate(new Tuple<int, int>(10,5), Objective.Egg,5,false,0,64,null,-1,5),
        new QuestTemplate(new Tuple<int, int>(10,6), Objective.Egg,5,false,0,72,null,-1,6),
        new QuestTemplate(new Tuple<int, int>(10,7), Objective.Egg,5,false,0,80,null,-1,7),
        new QuestTemplate(new Tuple<int, int>(10,8), Objective.Egg,5,false,0,88,null,-1,8),
        new QuestTemplate(new Tuple<int, int>(10,9), Objective.Egg,5,false,0,96,null,-1,9),
        new QuestTemplate(new Tuple<int, int>(5,0), Objective.CreamTopping,5,false,0,14),
        new QuestTemplate(new Tuple<int, int>(4,14), Objective.White,5,false,0,56),
		new QuestTemplate(new Tuple<int, int>(4,7), Objective.WhiteRed,5,false,0,17),
		new QuestTemplate(new Tuple<int, int>(4,8), Objective.WhiteYellow,5,false,0,18),
		new QuestTemplate(new Tuple<int, int>(4,9), Objective.WhiteBlue,5,false,0,19),
		new QuestTemplate(new Tuple<int, int>(4,10), Objective.WhiteOrange,5,false,0,20),
		new QuestTemplate(new Tuple<int, int>(4,11), Objective.WhiteGreen,5,false,0,21),
		new QuestTemplate(new Tuple<int, int>(4,12), Objective.WhitePurple,5,false,0,22),
		new QuestTemplate(new Tuple<int, int>(4,13), Objective.WhiteBrown,5,false,0,23)
	};
	/// <summary>
	/// Coin prize per slot: 50, 75 and 100 for slots 0, 1 and 2. RefreshMissionsPanel shows it and
	/// MissionButton pays it.
	/// </summary>
	private static int[] questsPrize = new int[]{50,75,100};
	[HideInInspector]
	public QuestInstance[] activeQuests = new QuestInstance[3];
	public Sprite[] shakeSprites;
	/// <summary>
	/// Per-slot count-up state. Prepared is set when a round changed progress and OnProgress while
	/// Update counts up. Progress is the part of the gain not yet shown, ProgressTotal the whole
	/// gain, and Timer the time left out of questAnimTime.
	/// </summary>
	bool[] questsAnimPrepared = new bool[3];
	bool[] questsAnimOnProgress = new bool[3];
	float[] questsAnimProgress = new float[3];
	float[] questsAnimProgressTotal = new float[3];
	float[] questsAnimTimer = new float[3];
	/// <summary>
	/// True while the slot is complete but unclaimed; Update pulses that slot's claim button.
	/// </summary>
	bool[] questRdy = new bool[3];
	public float questAnimTime;
	public MissionPanel[] missionPanels;
	public AchievementPanel[] achievementPanels;
	/// <summary>
	/// RefreshMissionsPanel also reads indices 4 to 9 for OnFireCount, OnFireClients, Extra, Tips,
	/// HardTips and Service, so the array needs at least ten sprites.
	/// </summary>
	public Sprite[] auxSprites;//0 order, 1 burguer, 2 smoothie, 3 row
    public IngredientPopup ingredientPopup;
    public GameObject claimButton;
	public Image notification;
	public GameObject completeQuestsText;
	public Text resetText;
	public GameObject questsPanel;
	public GameObject resetPanel;
	public Text resetQuestsPrice;
	public Text resetTextClaimed;
	public GameObject hardCoinResetButton;
	public GameObject videoResetButton;
	public Color claimedBackgroundColor;
	public NewSkinPopupController skinPopup;
	public CoinsPopup coinsPopup;
	public SpriteRenderer chestIcon;
	public Transform chestIconContainer;
	public Transform chestIconContainerAlt;
	public AnimationCurve chestAnim;
	public Sprite normalChestIcon;
	public Sprite sleepChestIcon;
	public ParticleSystem chestRestart;
	public ChestAnim chestAnimator;
	/// <summary>
	/// checkTimer limits the window check in Update to about once per second; idleTime is the sine
	/// phase of the chest's breathing scale.
	/// </summary>
	float checkTimer = 0f;
	float idleTime = 0f;
	void Awake(){		
		instance = this;
	}		
	public List<int> TutorialQuestsAchieved(){	
		return questsAchieved;
	}
	//Create quest instances
	public void Initialize(){
		if(easyDailies == null ){
			easyDailies = new DailyQuestTemplate[3];
			easyDailies [0] = new DailyQuestTemplate(new Tuple<int,int>(0,-1), Objective.Burguer, 15, false,null);
			easyDailies [1] = new DailyQuestTemplate(new Tuple<int,int>(1,-1), Objective.Smoothie, 15, false,null);
			easyDailies [2] = new DailyQuestTemplate(new Tuple<int,int>(2,-1), Objective.Extra, 15, false,null);
			mediumDailies = new DailyQuestTemplate[3];
			mediumDailies [0] = new DailyQuestTemplate(new Tuple<int,int>(4,-1), Objective.Color, 10, false,null);
			// The CreamTopping and ChocolateSirup dailies are offered only while
			// unlockedShakeState.prefs[12] or prefs[13] holds a value above zero.
			mediumDailies [1] = new DailyQuestTemplate(new Tuple<int,int>(5,0), Objective.CreamTopping, 10, false,GeneralStats.unlockedShakeState.prefs[12]);
			mediumDailies [2] = new DailyQuestTemplate(new Tuple<int,int>(5,1), Objective.ChocolateSirup, 10, false,GeneralStats.unlockedShakeState.prefs[13]);
			hardDailies = new DailyQuestTemplate[3];
			hardDailies [0] = new DailyQuestTemplate(new Tuple<int,int>(3,-1), Objective.Order, 25, false,null);
			hardDailies [1] = new DailyQuestTemplate(new Tuple<int,int>(18,-1), Objective.Tips, 250, false,null);
			hardDailies [2] = new DailyQuestTemplate(new Tuple<int,int>(23,-1), Objective.Service, 3, false,null);
			//Check if the new cycle of quests begins or if it's the first time the game is played
			if(startTime.content < 0){
				// ResetQuests flags every slot, and index -1 then marks each slot as empty.
				// SetNewStartTimeAndCheckIfMustUpdateQuests sees startTime below the window start,
				// stores the window and calls LoadQuests, which draws three quests. It also
				// reaches GameControl.instance.store, which must exist by this point.
				ResetQuests ();
				for(int i = 0; i < activeQuests.Length; i++){
					instance.activeQuests [i].index.SetValue (-1);
				}			
				GeneralStats.questsRestartCycle.SetValue (0);
				GeneralStats.questsVideoRestartAvailable.SetValue (true);
				GeneralStats.rateUsShowed.SetValue (false);
				SetNewStartTimeAndCheckIfMustUpdateQuests ();
			}
			// On a later start no slot was flagged here, so this only refills slots still flagged
			// or empty and rebuilds every slot's text.
			LoadQuests ();
        }
	}	
    /// <summary>
    /// Adds one round's result to each slot whose objective matches quest, with All matching every
    /// slot. totalcoins and totalGems only feed the Tips and HardTips objectives. A oneRound quest
    /// gains nothing unless this round alone reaches qty. Otherwise progress is added and capped at
    /// qty: qty 5, progress 3 and a round worth 4 give progress 5 and an animated gain of 2.
    /// </summary>
    public void EvaluateQuests(int totalcoins, int totalGems, Objective quest = Objective.All)
    {
        for (int i = 0; i < activeQuests.Length; i++)
        {
            if (quest == Objective.All || activeQuests[i].objective == quest)
            {
                //Into the evaluation
                questsAnimPrepared[i] = false;
                questsAnimOnProgress[i] = false;
                questsAnimTimer[i] = questAnimTime;
                int auxProgress = 0;
                if (!activeQuests[i].claimed.content && activeQuests[i].progress.content < activeQuests[i].qty)
                {
                    // Claimed or finished quests are not scored, and auxProgress stays 0 for them.
                    auxProgress = CalculateObjective(activeQuests[i].objective, activeQuests[i].extraInfo.content, totalcoins, totalGems);
                }
                if(!activeQuests[i].claimed.content && activeQuests[i].progress.content < activeQuests[i].qty)
                {
                    activeQuests[i].questAttempts.Add(1);
                }
                if (activeQuests[i].oneRound && auxProgress < activeQuests[i].qty)
                    continue;
                int auxPrevProgress = activeQuests[i].progress.content;
                activeQuests[i].progress.SetValue(Mathf.Min(activeQuests[i].progress.content + auxProgress, activeQuests[i].qty));
                // Only a real change arms the count-up. The gain is stored both as the part still
                // to show and as the total.
                if (auxPrevProgress != activeQuests[i].progress.content)
                {
                    questsAnimPrepared[i] = true;
                    questsAnimProgress[i] = activeQuests[i].progress.content - auxPrevProgress;
                    questsAnimProgressTotal[i] = activeQuests[i].progress.content - auxPrevProgress;
                }
            }
        }
        GeneralStats.PossibleNewAchievement();
    }
    /// <summary>
    /// Scores every achievement from the same orders and stats. auxLvl is how many thresholds
    /// progression already meets, from 0 to 3. A oneRound achievement keeps the largest single
    /// value seen. The rest add the round's count but are capped at the next unreached threshold,
    /// so one call crosses at most one tier. With thresholds 50, 500 and 5000, progression 45 and a
    /// round of 20 give 50, and the next call caps at 500.
    /// </summary>
    public void EvaluateAchievements()
    {
        for (int i = 0; i < achievements.Count; i++)
        {
            int auxProgress = 0;
            // Nothing is counted once progression has reached the top threshold, qty[2].
            if (achievements[i].qty[2] > achievements[i].progression.content)
            {
                auxProgress = CalculateObjective(achievements[i].objective);
            }
            int auxLvl = 0;
            for (int j = 0; j < achievements[i].qty.Length; j++)
            {
                if (achievements[i].progression.content >= achievements[i].qty[j])
                    auxLvl++;
            }
            if (achievements[i].oneRound)
            {
                if(auxProgress > achievements[i].progression.content)
                    achievements[i].progression.SetValue(auxProgress);
            }
            // With all three thresholds met auxLvl is 3, and this check keeps qty[auxLvl] inside
            // the array.
            if (auxLvl <= 2)
            {
                if (!achievements[i].oneRound || auxProgress >= achievements[i].qty[auxLvl])
                {
                    if (!achievements[i].oneRound)
                        achievements[i].progression.SetValue(Mathf.Min(achievements[i].progression.content + auxProgress, achievements[i].qty[auxLvl]));
                }
            }
        }
        GeneralStats.PossibleNewAchievement();
    }
    #region Data retrieval
    /// <summary>
    /// level must be 0, 1 or 2, selecting the easy, medium or hard pool as LoadQuests does; any
    /// other value leaves requiredPool null. id is the pool position stored in QuestInstance.index.
    /// </summary>
    DailyQuestTemplate GetQuestWithID(int id, int level){
		DailyQuestTemplate[] requiredPool = null;
		switch(level){
		case 0:
			requiredPool = easyDailies;
			break;
		case 1:
			requiredPool = mediumDailies;
			break;
		case 2:
			requiredPool = hardDailies;
			break;
		}
		return requiredPool[id];
    }
	/// <summary>
	/// Returns the localization table whose entry replaces "{y}" in a description. All shake
	/// colours share "shake_flavors" and all restaurants share "restaurant_names". Objectives
	/// without a case, along with Cheese and Meat, give string.Empty.
	/// </summary>
	public static string GetLocalizationIndex(Objective _objective){
		string auxString = string.Empty;
		switch(_objective){
		case Objective.Beacon:
			auxString = "burguer_ingredients_bacon";
			break;
		case Objective.Cheese:
			auxString = string.Empty;
			break;
		case Objective.Egg:
			auxString = "burguer_ingredients_egg";
			break;
		case Objective.Letuce:
			auxString = "burguer_ingredients_lettuce";
			break;
		case Objective.Meat:
			auxString = string.Empty;
			break;
		case Objective.Onion:
			auxString = "burguer_ingredients_onion";
			break;
		case Objective.Tomato:
			auxString = "burguer_ingredients_tomato";
			break;
   		case Objective.Red:
   		case Objective.Blue:        
   		case Objective.Yellow:
   		case Objective.Orange:        
   		case Objective.Green:        
   		case Objective.Purple:        
   		case Objective.Brown:
   		case Objective.WhiteRed:
   		case Objective.WhiteYellow:
   		case Objective.WhiteBlue:
   		case Objective.WhiteOrange:        
   		case Objective.WhiteGreen:        
   		case Objective.WhitePurple:        
   		case Objective.WhiteBrown:
        case Objective.White:
            auxString = "shake_flavors";
			break;
   		case Objective.RestaurantVeggie:
        case Objective.RestaurantJapanese:
        case Objective.RestaurantMexican:
        case Objective.RestaurantSpanish:
        case Objective.RestaurantArtic:
        case Objective.RestaurantJungle:      
        case Objective.RestaurantChinese:
        case Objective.RestaurantGerman:
        case Objective.RestaurantUnicorn:
			auxString = "restaurant_names";
			break;
		case Objective.ChocolateSirup:
		case Objective.CreamTopping:
			auxString = "shake_extras";
			break;
		case Objective.NuggetsExtra:
			auxString = "extras_nuggets";
			break;
		case Objective.MuffinExtra:
			auxString = "extras_muffins";
			break;

		}
		return auxString;
	}
	//Updates quest template and initialize instances
    #endregion
    public void LoadQuests(){
        Initialize ();
		int auxID = -1;
		for(int i = 0; i < activeQuests.Length;i++){
			if(activeQuests [i].index.content >= 0 && !activeQuests[i].readyToChange.content)
				continue;
			//Update the readyToChange flag
			activeQuests [i].readyToChange.SetValue (false);
			//Evaluate which quest will be added
			DailyQuestTemplate auxQuest = null;
			// The slot number picks the pool, so a slot's difficulty follows its position in
			// activeQuests.
			DailyQuestTemplate[] requiredPool = null;
			switch(i){
			case 0:
				requiredPool = easyDailies;
				break;
			case 1:
				requiredPool = mediumDailies;
				break;
			case 2:
				requiredPool = hardDailies;
				break;
			}
			//Achieve a list with quest available
			List<Tuple<int,DailyQuestTemplate>> availableQuests = new List<Tuple<int, DailyQuestTemplate>> (3);
			// Candidates keep their pool position as Item1 so that position can be stored in
			// index.
			for(int j = 0; j < requiredPool.Length;j++){
				if(requiredPool[j].dependencePref == null || requiredPool[j].dependencePref.content > 0)
					availableQuests.Add (new Tuple<int, DailyQuestTemplate>(j,requiredPool[j]));
			}
			// The current quest's position in availableQuests is excluded so a reroll gives a
			// different quest. With one candidate or fewer, or no current quest among them, the
			// exclusion is -1, which matches no index, so a lone quest can be picked again. The
			// result indexes availableQuests, not the pool.
			int auxRandom = GameControl.GiveMeANumber (0, availableQuests.Count - 1, new HashSet<int>(){availableQuests.Count <= 1 ? -1 : availableQuests.FindIndex (q => q.Item1 == activeQuests [i].index.content)}, null);
			// Each pool built in Initialize has at least one entry with a null dependencePref, so
			// availableQuests is never empty here.
			auxQuest = availableQuests[auxRandom].Item2;
			//Update quest info in global pool
			activeQuests[i].index.SetValue(availableQuests[auxRandom].Item1);
			//Restart progress
			activeQuests[i].progress.SetValue (0);
			activeQuests[i].questAttempts.SetValue(0);
			activeQuests [i].claimed.SetValue (false);
			// A Color quest picks one unlocked shake at random. Integer Random.Range excludes its
			// upper bound, and UnlockedShakesIndex must return at least one entry. auxID is
			// declared outside the loop and carries over between slots, but extraInfo only has an
			// effect for Color objectives.
			if(auxQuest.objective == Objective.Color){
				List<int> auxUnlocked = Cooking.instance.UnlockedShakesIndex ();
				auxID = auxUnlocked [UnityEngine.Random.Range (0, auxUnlocked.Count)];
			}
			activeQuests [i].extraInfo.SetValue (auxID);
		}
		// Runs for every filled slot, not only replaced ones, since these fields are not
		// persisted. For mediumDailies[1], Item1 5 picks the description and Item2 0 picks entry 0
		// of "shake_extras" for "{y}". "{x}" is filled with qty later, in RefreshMissionsPanel.
		for (int i = 0; i < 3; i++) {
			QuestInstance item = activeQuests [i];
			int auxIndex = item.index.content;
			if(auxIndex >= 0){
				DailyQuestTemplate auxQuest = GetQuestWithID (auxIndex, i);
				string auxStr = Localization.GetText("quests_achievements_new",auxQuest.localizationIndex.Item1);
				if(auxQuest.localizationIndex.Item2 != -1){					
					auxStr = auxStr.Replace ("{y}", Localization.GetText (GetLocalizationIndex (auxQuest.objective), auxQuest.localizationIndex.Item2));
				}
				item.objective = auxQuest.objective;
				item.description = auxStr;
				item.oneRound = auxQuest.oneRound;
				// level records the slot number, 0 to 2.
				item.level = i;
				item.qty = auxQuest.qty;
			}
		}

		RefreshMissionsPanel ();
	}
	/// <summary>
	/// When Belnoren.Publi.ready is true, passes PubliCallback to ShowRewardedAd, along with
	/// callbacks that enable the veil with a 5-second timer and disable it. Otherwise only the
	/// button sound plays.
	/// </summary>
	public void VideoResestQuestsButton(){
        MelvovexAudio.WEvent("button");
		if(Belnoren.Publi.ready){
			Belnoren.Publi.ShowRewardedAd (PubliCallback, () => {Veil.instance.ActiveVeilWithTimer(5f);}, () => {Veil.instance.DisableVeil();});
		}
	}
	/// <summary>
	/// Pays for a reroll of all three slots; without enough hard coins it opens the store and
	/// changes nothing. The first reset costs 0 and does not advance questsRestartCycle. Each later
	/// one raises the cycle and sets questsVideoRestartAvailable false. With a server price of 10,
	/// the second reset costs 10 and the third 20.
	/// </summary>
	public void HardCoinsResetQuestsButton(){
        MelvovexAudio.WEvent("button");
		if (GeneralStats.hardCoins.content < RestartQuestsPrice ()) {
			GameControl.instance.Store ();
			return;
		}
		GeneralStats.hardCoins.Add (-RestartQuestsPrice ());
		GameControl.instance.RefreshHardCoins ();
		if (GeneralStats.timesQuestsRestarted.content > 0) {
			GeneralStats.questsRestartCycle.Add (1);
			GeneralStats.questsVideoRestartAvailable.SetValue (false);
		}
		GeneralStats.timesQuestsRestarted.Add (1);
        chestRestart.Play ();
		MelvovexAudio.WEvent("reset_quests");
		// ResetQuests must come first so that LoadQuests sees every slot flagged.
		ResetQuests ();		
		LoadQuests ();
	}
	/// <summary>
	/// Tints the price red when the player's hard coins are below RestartQuestsPrice.
	/// </summary>
	public void RefreshCoinTexts(){
		resetQuestsPrice.color = GeneralStats.hardCoins.content < RestartQuestsPrice () ? Color.red : Color.white;
	}
	/// <summary>
	/// Zero before the first reset; after that, (questsRestartCycle + 1) times the server price, so
	/// cycle 2 with price 10 gives 30.
	/// </summary>
	int RestartQuestsPrice(){
		return GeneralStats.timesQuestsRestarted.content > 0 ? (GeneralStats.questsRestartCycle.content + 1) * questResetPrice.content : 0;
	}
	/// <summary>
	/// Same reroll as the paid button but without cost. It sets questsVideoRestartAvailable false
	/// until a new window sets it back.
	/// </summary>
	public void PubliCallback(){
        chestRestart.Play ();
		MelvovexAudio.WEvent("reset_quests");
		ResetQuests ();
		GeneralStats.questsVideoRestartAvailable.SetValue (false);
		LoadQuests ();
	}
	//Update episode
	public static void SetNewStartTimeAndCheckIfMustUpdateQuests(bool force = false){
		if (System.DateTime.Now.Hour >= 0 && System.DateTime.Now.Hour < 12)
			auxStartTime = StartTimeInSeconds (0);
		else
			auxStartTime = StartTimeInSeconds (12);
		aux24HTime = StartTimeInSeconds (0);
        // The day window stays when the stored start lies within 24 hours after today's midnight.
        // Otherwise, or when forced, reset24HBehaviour is raised and today's midnight is stored.
        // The stored value then matches, so the next check, about a second later, lowers the flag
        // again.
        if(force == false && start24HTime.content - aux24HTime <= 24 * 60 * 60 && aux24HTime <= start24HTime.content )
        {
            Reset24HBehaviour (false);
        }
        else
        {
            Reset24HBehaviour(true);
            start24HTime.SetValue(aux24HTime);
        }
		// A stored start more than 12 hours ahead of the current window start forces a reset.
		if (startTime.content - auxStartTime > 12 * 60 * 60) {
			force = true;
		}
		// Example: a stored start of today at midnight with the clock at 13:00 gives an
		// auxStartTime of today at noon. That is later, so the quests reset once and startTime
		// takes the noon value.
		if (force == true || auxStartTime > startTime.content) {
			instance.ResetQuests ();
			startTime.SetValue (auxStartTime);
            //Reset quest for re-roll.
            GeneralStats.questsRestartCycle.SetValue (0);
			GeneralStats.questsVideoRestartAvailable.SetValue (true);
			GeneralStats.rateUsShowed.SetValue (false);
			GeneralStats.dailyShareGemClaimed.SetValue (false);
			instance.LoadQuests ();
			GameControl.instance.store.CheckDailyStore ();
		}
	}
	/// <summary>
	/// Only flags the slots; the next LoadQuests does the replacing. Clearing chestClaimed lets the
	/// chest be earned again with the new quests.
	/// </summary>
	void ResetQuests(){
		for(int i = 0; i < instance.activeQuests.Length;i++){
			instance.activeQuests [i].readyToChange.SetValue (true);
		}
		GeneralStats.chestClaimed.SetValue (false);
	}
	#region Time
	/// <summary>
	/// Seconds from the Unix epoch to today's date at the given hour, built from local date parts.
	/// DateTime subtraction ignores Kind, so the local wall-clock time is counted as if it were
	/// UTC. auxStartTime and aux24HTime both come from here, so they share that scale.
	/// </summary>
	public static long StartTimeInSeconds(int hours){
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);					
		return (long)(new System.DateTime (System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, hours, 0, 0, 0) - epochStart).TotalSeconds;
	}	
	/// <summary>
	/// Assigns the flag; the early return only skips writing a value that is already equal.
	/// </summary>
	public static void Reset24HBehaviour(bool _doit){
		if (reset24HBehaviour == _doit)
			return;
		reset24HBehaviour = _doit;
	}
	#endregion


	/// <summary>
	/// Redraws the three mission panels and the chest controls. An unclaimed slot shows progress
	/// over qty, its prize and an icon picked by objective; a claimed slot shows a full bar and the
	/// check icon. The claim-button state is left alone while a count-up is prepared or running, so
	/// the button appears only when Update finishes. The chest counts as ready only when all three
	/// slots are both complete and claimed.
	/// </summary>
	public void RefreshMissionsPanel(){
		bool auxAllCompleted = true;
		for (int i = 0; i < 3; i++) {
			if (!activeQuests[i].claimed.content) {
				// qty comes from a daily template, and every pool entry has qty above zero, so the
				// division is defined.
				missionPanels[i].progressionBar.fillAmount = (float)activeQuests[i].progress.content / (float)activeQuests[i].qty;
				missionPanels[i].progressionText.text = activeQuests[i].progress.content + " / " + activeQuests[i].qty;
				missionPanels[i].prizeText.text = "" + questsPrize [i];
				missionPanels[i].background.color = Color.white;
				missionPanels[i].checkIcon.enabled = false;
				missionPanels[i].notifIcon.enabled = activeQuests[i].progress.content >= activeQuests[i].qty;
				switch(activeQuests[i].objective){
				case Objective.Order:
					missionPanels[i].PrepareForAux (auxSprites [0]);
					break;
				case Objective.Burguer:
					missionPanels[i].PrepareForAux (auxSprites [1]);
					break;
				case Objective.Smoothie:
					missionPanels[i].PrepareForAux (auxSprites [2]);
					break;
				// shakeSprites and colorHelper use the same shake index that CalculateObjective
				// maps for Color. That index is 0 Red, 1 Yellow, 2 Blue, 3 to 6 Orange, Green,
				// Purple and Brown, 7 to 13 the White mixes, and 14 White.
				case Objective.Red:
					missionPanels[i].PrepareForAux (shakeSprites[0]);
					missionPanels [i].colorHelper.Color (0);
					break;
                case Objective.White:
                    missionPanels[i].PrepareForAux(shakeSprites[14]);
                    missionPanels[i].colorHelper.Color(14);
                    break;
                case Objective.Blue:
					missionPanels[i].PrepareForAux (shakeSprites[2]);
					missionPanels [i].colorHelper.Color (2);
					break;
				case Objective.Yellow:
					missionPanels[i].PrepareForAux (shakeSprites[1]);
					missionPanels [i].colorHelper.Color (1);
					break;
				// Indices 15 and 16 hold the ChocolateSirup and CreamTopping icons, so
				// shakeSprites needs at least 17 entries.
				case Objective.ChocolateSirup:
					missionPanels[i].PrepareForAux (shakeSprites[15]);
					break;
				case Objective.CreamTopping:
					missionPanels[i].PrepareForAux (shakeSprites[16]);
					break;
				case Objective.Row:
					missionPanels[i].PrepareForAux (auxSprites[3]);
					break;
				case Objective.Orange:
					missionPanels[i].PrepareForAux (shakeSprites[3]);
					missionPanels [i].colorHelper.Color (3);
					break;
				case Objective.Green:
					missionPanels[i].PrepareForAux (shakeSprites[4]);
					missionPanels [i].colorHelper.Color (4);
					break;
				case Objective.Purple:
					missionPanels[i].PrepareForAux (shakeSprites[5]);
					missionPanels [i].colorHelper.Color (5);
					break;
				case Objective.Brown:
					missionPanels[i].PrepareForAux (shakeSprites[6]);
					missionPanels [i].colorHelper.Color (6);
					break;
				case Objective.WhiteRed:
					missionPanels[i].PrepareForAux (shakeSprites[7]);
					missionPanels [i].colorHelper.Color (7);
					break;
				case Objective.WhiteYellow:
					missionPanels[i].PrepareForAux (shakeSprites[8]);
					missionPanels [i].colorHelper.Color (8);
					break;
				case Objective.WhiteBlue:
					missionPanels[i].PrepareForAux (shakeSprites[9]);
					missionPanels [i].colorHelper.Color (9);
					break;
				case Objective.WhiteOrange:
					missionPanels[i].PrepareForAux (shakeSprites[10]);
					missionPanels [i].colorHelper.Color (10);
					break;
				case Objective.WhiteGreen:
					missionPanels[i].PrepareForAux (shakeSprites[11]);
					missionPanels [i].colorHelper.Color (11);
					break;
				case Objective.WhitePurple:
					missionPanels[i].PrepareForAux (shakeSprites[12]);
					missionPanels [i].colorHelper.Color (12);
					break;
				case Objective.WhiteBrown:
					missionPanels[i].PrepareForAux (shakeSprites[13]);
					missionPanels [i].colorHelper.Color (13);
					break;
				case Objective.OnFireCount:
					missionPanels[i].PrepareForAux (auxSprites[4]);
					break;
				case Objective.OnFireClients:
					missionPanels[i].PrepareForAux (auxSprites[5]);
					break;
				case Objective.Extra:
					missionPanels[i].PrepareForAux (auxSprites[6]);
					break;
				// A Color quest uses the shake index stored in extraInfo for both the sprite and
				// the tint.
				case Objective.Color:
					missionPanels[i].PrepareForAux (shakeSprites[activeQuests[i].extraInfo.content]);
					missionPanels [i].colorHelper.Color (activeQuests[i].extraInfo.content);
					break;
				case Objective.Tips:
					missionPanels[i].PrepareForAux (auxSprites[7]);
					break;
				case Objective.HardTips:
					missionPanels[i].PrepareForAux (auxSprites[8]);
					break;
                // The number passed matches the unlockedRestaurants index that CalculateObjective
                // checks for the same objective.
                case Objective.RestaurantVeggie:
                    missionPanels[i].PrepareForRestaurant(1);
                    break;
                case Objective.RestaurantMexican:
                    missionPanels[i].PrepareForRestaurant(3);
                    break;
                case Objective.RestaurantJapanese:
                    missionPanels[i].PrepareForRestaurant(2);
                    break;
                case Objective.RestaurantSpanish:
                    missionPanels[i].PrepareForRestaurant(4);
                    break;
                case Objective.RestaurantArtic:
                    missionPanels[i].PrepareForRestaurant(5);
                    break;
                case Objective.RestaurantJungle:
                    missionPanels[i].PrepareForRestaurant(6);
                    break;            
                case Objective.RestaurantChinese:
                    missionPanels[i].PrepareForRestaurant(7);
                    break;
                case Objective.RestaurantGerman:
                    missionPanels[i].PrepareForRestaurant(8);
                    break;
                case Objective.RestaurantUnicorn:
                    missionPanels[i].PrepareForRestaurant(9);
                    break;
                    case Objective.Service:
                    missionPanels[i].PrepareForAux(auxSprites[9]);
                    break;
                }
			}
			else {
				missionPanels[i].background.color = claimedBackgroundColor;
				missionPanels[i].checkIcon.enabled = true;
				missionPanels[i].progressionBar.fillAmount = 1f;
				missionPanels[i].notifIcon.enabled = false;
				missionPanels[i].progressionText.text = activeQuests[i].qty + " / " + activeQuests[i].qty;
				missionPanels [i].ClearIcon ();
			}
						
			// A slot counts as done only when it is both complete and claimed.
			if(activeQuests[i].progress.content < activeQuests[i].qty || !activeQuests[i].claimed.content){
				auxAllCompleted = false;
			}
			string auxString = string.Empty;
			if (activeQuests [i].objective == Objective.Color) {
				auxString = Localization.GetText ("shake_flavors", activeQuests [i].extraInfo.content);
			}
			// "{x}" becomes qty. "{y}" becomes the flavour name for Color quests and is removed
			// otherwise; any other "{y}" was already replaced in LoadQuests.
			missionPanels[i].description.text = activeQuests[i].description.Replace("{x}",string.Empty + activeQuests[i].qty).Replace("{y}", auxString);
			if(!questsAnimPrepared[i] && !questsAnimOnProgress[i]){ 
				RefreshMissionPanelState (i);
			}
		}
		// There are three chest states. All done with the chest claimed shows the sleeping chest
		// with no button or timer. All done and unclaimed shows the claim button, timer and
		// notification. Otherwise the prompt to finish quests and the timer are shown.
		if (auxAllCompleted) {
			if(GeneralStats.chestClaimed.content){
				claimButton.SetActive (false);
				completeQuestsText.SetActive (false);
				resetText.gameObject.SetActive (false);
				notification.enabled = false;
				chestIcon.sprite = sleepChestIcon;
			}
			else{
				claimButton.SetActive (true);
				completeQuestsText.SetActive (false);
				resetText.gameObject.SetActive (true);
				notification.enabled = true;
				chestIcon.sprite = normalChestIcon;
			}
		} else {
			chestIcon.sprite = normalChestIcon;
			claimButton.SetActive (false);
			completeQuestsText.SetActive (true);
			resetText.gameObject.SetActive (true);
			notification.enabled = false;
		}
		// Once the chest is claimed, the quest list is swapped for the reset panel showing the
		// current price. The video button needs questsVideoRestartAvailable, Belnoren.Publi.ready
		// and at least one earlier reset.
		if (GeneralStats.chestClaimed.content && activeQuests [0].claimed.content && activeQuests [1].claimed.content && activeQuests [2].claimed.content) {
			resetPanel.SetActive (true);
			questsPanel.SetActive (false);
			RefreshCoinTexts ();
			resetQuestsPrice.text = string.Empty + RestartQuestsPrice ();
			videoResetButton.SetActive (GeneralStats.questsVideoRestartAvailable.content && Belnoren.Publi.ready && GeneralStats.timesQuestsRestarted.content > 0);
		} else {
			resetPanel.SetActive (false);
			questsPanel.SetActive (true);
		}
	}
	/// <summary>
	/// Gets the locked normal skins.
	/// </summary>
	/// <returns>The locked normal skins.</returns>
	public List<int> GetLockedNormalSkins(){
		List<int> auxList = new List<int> ();
		for (int i = 0; i < GeneralStats.skinsUnlocked.prefs.Length; i++) {
			if (!GeneralStats.skinsUnlocked.prefs [i].content && SkinsController.instance.skinsPricesDictionary [i] >= 0)
				auxList.Add (i);
		}
		return auxList;
	}
	/// <summary>
	/// Opens the chest once all three quests are claimed and the chest is not, using one roll from
	/// 0 to 1. If a locked skin exists, the prize is a random locked skin when the roll is below
	/// 0.333 or fewer than three chests were claimed before. Otherwise it is 250 soft coins when
	/// the roll is below 0.666, or below 0.5 when no locked skins exist, and 3 hard coins above
	/// that. With five chests claimed, locked skins left and a roll of 0.5, the prize is 250 coins.
	/// </summary>
	public void ClaimChest(){
		if (!GeneralStats.chestClaimed.content && activeQuests [0].claimed.content && activeQuests [1].claimed.content && activeQuests [2].claimed.content) {
			// chestClaimed and claimedChests change at once, while the prize itself is granted
			// inside the callback given to StartAnim. The locked list is taken before the
			// animation, and the skin is drawn from it there.
			GeneralStats.chestClaimed.SetValue (true);
			float auxRandom = UnityEngine.Random.Range (0f, 1f);
			List<int> auxLockedSkins = GetLockedNormalSkins ();
			if ((auxRandom < 0.333 || GeneralStats.claimedChests.content < 3) && auxLockedSkins.Count > 0) {
				chestAnimator.StartAnim (() => {
					LoadQuests();
					int auxSkinIndex = auxLockedSkins[UnityEngine.Random.Range(0,auxLockedSkins.Count)];
					GeneralStats.skinsUnlocked.prefs[auxSkinIndex].SetValue (true);
					GeneralStats.newSkinsUnlocked.prefs[auxSkinIndex].SetValue(true);
					SkinsController.instance.RefreshPanels ();
					skinPopup.PrepareForSkin (auxSkinIndex, false, null, true);
					ConfetiController.instance.Play ();
					instance.EvaluateAchievements();
					instance.RefreshAchievementsPanel (true);
					GameControl.instance.RefreshNotified();
                    GameControl.instance.RefreshTexts();
					
				});
			} else if (auxRandom < (auxLockedSkins.Count > 0 ? 0.666 : 0.5)) {
				chestAnimator.StartAnim (() => {
					LoadQuests();
					coinsPopup.PrepareFor(true,250,false,false,false,null,true);
					GameControl.instance.coinsController.SoftRefresh();
					GeneralStats.AddCoins (250);
					instance.EvaluateAchievements();
					instance.RefreshAchievementsPanel (true);
					GameControl.instance.RefreshNotified();
					GameControl.instance.RefreshTexts();
				});
            } else {
				chestAnimator.StartAnim (() => {
					LoadQuests();
					coinsPopup.PrepareFor(false,3,false,false,false,null,true);
					GameControl.instance.coinsController.SoftRefresh();
                    GeneralStats.AddHardCoins (3);
					instance.EvaluateAchievements();
					instance.RefreshAchievementsPanel (true);
					GameControl.instance.RefreshNotified();
					GameControl.instance.RefreshTexts();
				});
			}
            GeneralStats.claimedChests.Add(1);
        }
	}
    #region criteria evaluation
    /// <summary>
    /// Depending on the objective an extra info indicates the ITEM index that has to be evaluate
    /// </summary>
    /// <returns>Current state (how many objectives have been completed)</returns>
    /// <param name="_objective">Objective.</param>
    /// <param name="extraInfo">Extra info.</param>
    int CalculateObjective(Objective _objective, int extraInfo = -1, int totalCoins = 0, int totalGems = 0){
		Objective auxObjective = _objective;
		switch(auxObjective){
		// Maps the shake index to a concrete colour objective, using the same indices as
		// shakeSprites in RefreshMissionsPanel.
		case Objective.Color:
			switch(extraInfo){
			case 0:
				auxObjective = Objective.Red;
				break;
			case 1:
				auxObjective = Objective.Yellow;
				break;
			case 2:
				auxObjective = Objective.Blue;
				break;
			case 3:
				auxObjective = Objective.Orange;
				break;
			case 4:
				auxObjective = Objective.Green;
				break;
			case 5:
				auxObjective = Objective.Purple;
				break;
			case 6:
				auxObjective = Objective.Brown;
				break;
			case 7:
				auxObjective = Objective.WhiteRed;
				break;
			case 8:
				auxObjective = Objective.WhiteYellow;
				break;
			case 9:
				auxObjective = Objective.WhiteBlue;
				break;
			case 10:
				auxObjective = Objective.WhiteOrange;
				break;
			case 11:
				auxObjective = Objective.WhiteGreen;
				break;
			case 12:
				auxObjective = Objective.WhitePurple;
				break;
			case 13:
				auxObjective = Objective.WhiteBrown;
				break;
            case 14:
                auxObjective = Objective.White;
                break;
			}
			break;
		}
		int result = 0;
		List<Cooking.Order> lastOrders = Cooking.instance.GetLastOrders ();
		switch (auxObjective) {
		case Objective.Order:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished)
					result++;
			}
			break;
		case Objective.Burguer:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0)
					result++;
			}
			break;
		// Each ingredient case counts a finished burger order once if its burguerSequence holds
		// the case's code at least once; the loop stops at the first match. A sequence of 4, 4 and
		// 6 adds 1 to Letuce and 1 to Tomato.
		case Objective.Cheese:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 3) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		case Objective.Letuce:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 4) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		case Objective.Tomato:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 6) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		case Objective.Meat:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 7) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		case Objective.Egg:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 2) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		case Objective.Beacon:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 5) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		case Objective.Onion:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].burguerSequence.Count > 0) {
					bool auxTag = false;
					int auxIter = 0;
					while (!auxTag && auxIter < lastOrders [i].burguerSequence.Count) {
						if (lastOrders [i].burguerSequence [auxIter] == 8) {
							auxTag = true;
							result++;
						}
						++auxIter;
					}
				}
			}
			break;
		// A shake counts when color1 is set, that is, not -1.
		case Objective.Smoothie:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].color1 != -1) {					
					result++;									
				}
			}
			break;
		case Objective.Red:
			for (int i = 0; i < lastOrders.Count; i++) {
				// The four colour slots are compared as a sorted multiset with -1 for empty slots,
				// so their order does not matter. Colours 2, 0, -1, -1 match Orange's 0, 2, -1,
				// -1.
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, -1, -1, -1 })) {					
					result++;									
				}
			}				
			break;
		case Objective.White:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 3, -1, -1, -1 })) {					
					result++;									
				}
			}				
			break;
		case Objective.Blue:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 1, -1, -1, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.Yellow:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 2, -1, -1, -1 })) {					
					result++;									
				}
			}
			break;
		// siropeAdded 0, 1 and 2 map to ChocolateSirup, StrawberrySirup and CaramelSirup, and
		// toppingAdded below works the same way. extraAdded uses 0 for NuggetsExtra, 1 for
		// PotatoesExtra and 2 for MuffinExtra.
		case Objective.ChocolateSirup:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].siropeAdded == 0) {					
					result++;									
				}
			}
			break;
		case Objective.StrawberrySirup:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].siropeAdded == 1) {					
					result++;									
				}
			}
			break;
		case Objective.CaramelSirup:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].siropeAdded == 2) {					
					result++;									
				}
			}
			break;
		case Objective.CreamTopping:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].toppingAdded == 0) {					
					result++;									
				}
			}
			break;
		case Objective.ChocolateTopping:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].toppingAdded == 1) {					
					result++;									
				}
			}
			break;
		case Objective.BerryTopping:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].toppingAdded == 2) {					
					result++;									
				}
			}
			break;
		case Objective.PotatoesExtra:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].extraAdded == 1) {					
					result++;					
				}
			}
			break;
		case Objective.NuggetsExtra:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].extraAdded == 0) {					
					result++;					
				}
			}
			break;
		case Objective.MuffinExtra:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].extraAdded == 2) {					
					result++;										
				}
			}
			break;
		// Longest run of consecutive finished orders. Finished, finished, unfinished, finished,
		// finished, finished gives 3.
		case Objective.Row:
			int auxMax = 0;
			int auxTemp = 0;
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished == true) {
					auxTemp++;
					if (auxTemp > auxMax)
						auxMax = auxTemp;
				} else
					auxTemp = 0;
			}
			result = auxMax;
			break;
		case Objective.Orange:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 2, -1, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.Green:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 1, 2, -1, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.Purple:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 1, -1, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.Brown:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 1, 2, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.WhiteOrange:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 2, 3, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.WhiteGreen:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 1, 2, 3, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.WhitePurple:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 1, 3, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.WhiteBrown:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 1, 2, 3 })) {					
					result++;									
				}
			}
			break;			
		case Objective.WhiteRed:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 0, 3, -1, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.WhiteBlue:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 1, 3, -1, -1 })) {					
					result++;									
				}
			}
			break;
		case Objective.WhiteYellow:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && ListCompare (new List<int> (){ lastOrders [i].color1, lastOrders [i].color2, lastOrders [i].color3, lastOrders [i].color4 }, new List<int> (){ 2, 3, -1, -1 })) {					
					result++;									
				}
			}
			break;
		// Counts on-fire streaks that contain a finished order. The first finished onFire order
		// counts and sets the tag. Later ones count only after an order that is not onFire, or not
		// onFireFinished, clears it. Two finished onFire orders that both have onFireFinished
		// count as 1.
		case Objective.OnFireCount:
			bool firstTagFire = false;
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && !firstTagFire && lastOrders [i].onFire)
				{firstTagFire = true;
					result++; 
				}
				if(!lastOrders [i].onFireFinished || !lastOrders [i].onFire)
					firstTagFire = false;								
			}
			break;
		// Longest run of orders that are finished and have onFireFinished set.
		case Objective.OnFireClients:
			int auxOnFireMax = 0;
			int auxOnFireTemp = 0;
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished == true && lastOrders [i].onFireFinished) {
					auxOnFireTemp++;
					if (auxOnFireTemp > auxOnFireMax)
						auxOnFireMax = auxOnFireTemp;
				} else
					auxOnFireTemp = 0;
			}
			result = auxOnFireMax;
			break;
		// extraAdded above -1 means some extra was added.
		case Objective.Extra:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (lastOrders [i].finished && lastOrders [i].extraAdded > -1) {					
					result++;					
				}
			}
			break;
		// Counts unfinished orders whose leftClientTime reached zero or below.
		case Objective.FailedOrder:
			for (int i = 0; i < lastOrders.Count; i++) {
				if (!lastOrders [i].finished && lastOrders [i].leftClientTime <= 0) {					
					result++;					
				}
			}
			break;
		// Counts orders, finished or not, whose remaining share of client time is below
		// GameOverUI.angryClientPercent.
		case Objective.AngryCustomers:
			for (int i = 0; i < lastOrders.Count; i++) {
                if (lastOrders[i].leftClientTime / lastOrders[i].totalClientTime < GameOverUI.angryClientPercent)
                {
                    result++;
                }
			}
			break;
		// Counts unlocked restaurants and subtracts one; with entries 0, 1 and 2 unlocked, the
		// result is 2.
		case Objective.Restaurants:
			for (int i = 0; i < GeneralStats.unlockedRestaurants.prefs.Length; i++) {
				if (GeneralStats.unlockedRestaurants.prefs [i].content) {
					result++;
				}
			}
			result -=1;
			break;
		case Objective.SoftCoins:		
			result = GeneralStats.totalCoins.content;			
			break;
		case Objective.HardCoins:
			result = GeneralStats.totalHardCoins.content;
			break;
		// Tips and HardTips use the round totals that EndGame passes. EvaluateAchievements passes
		// none, so they give 0 there.
		case Objective.Tips:
			result = totalCoins;
			break;
        case Objective.HardTips:
            result = totalGems;
            break;
        // A restaurant objective is 1 once that restaurant index is unlocked, matching the qty of
        // 1 used in questsTutorial.
        case Objective.RestaurantVeggie:
			result = GeneralStats.unlockedRestaurants.prefs [1].content ? 1 : 0;
			break;
        case Objective.RestaurantMexican:
            result = GeneralStats.unlockedRestaurants.prefs[3].content ? 1 : 0;
            break;
        case Objective.RestaurantJapanese:
            result = GeneralStats.unlockedRestaurants.prefs[2].content ? 1 : 0;
            break;
        case Objective.RestaurantSpanish:
            result = GeneralStats.unlockedRestaurants.prefs[4].content ? 1 : 0;
            break;
        case Objective.RestaurantArtic:
            result = GeneralStats.unlockedRestaurants.prefs[5].content ? 1 : 0;
            break;
        case Objective.RestaurantJungle:
            result = GeneralStats.unlockedRestaurants.prefs[6].content ? 1 : 0;
            break;
        case Objective.RestaurantChinese:
            result = GeneralStats.unlockedRestaurants.prefs[7].content ? 1 : 0;
            break;
        case Objective.RestaurantGerman:
            result = GeneralStats.unlockedRestaurants.prefs[8].content ? 1 : 0;
            break;
        case Objective.RestaurantUnicorn:
            result = GeneralStats.unlockedRestaurants.prefs[9].content ? 1 : 0;
            break;
        case Objective.UnlockCostume:
			result = 0;
			for (int i = 0; i < GeneralStats.skinsUnlocked.prefs.Length; i++) {
				if (GeneralStats.skinsUnlocked.prefs [i].content)
					result++;
			}
			break;
		// Counts zones where exactly seven ingredient prefs hold a value above zero.
		case Objective.UnlockAllIngredients:
			result = 0;			
			int[] auxIngredientsQtyForEachZone = new int[GeneralStats.unlockedZoneIngredients.Length];
			for (int i = 0; i < GeneralStats.unlockedZoneIngredients.Length; i++) {
				for (int j = 0; j < GeneralStats.unlockedZoneIngredients [i].prefs.Length; j++) {
					if (GeneralStats.unlockedZoneIngredients [i].prefs[j].content > 0)
						auxIngredientsQtyForEachZone [i]++;
				}
			}
			for (int i = 0; i < auxIngredientsQtyForEachZone.Length; i++) {
				if (auxIngredientsQtyForEachZone [i] == 7)
					result++;
			}
			break;
		// Gives 1 for any round with at least one order, so a Service daily with qty 3 needs three
		// such rounds.
		case Objective.Service:
			if (lastOrders.Count > 0)
				result++;
			break;
		}
		return result;
	}
    #endregion
    #region Comparisons	
	/// <summary>
	/// Sorts both lists in place before comparing them element by element, so callers must pass
	/// lists whose original order they no longer need; CalculateObjective builds fresh ones.
	/// </summary>
	public bool ListCompare(List<int> list1, List<int> list2){
		if (list1.Count != list2.Count)		
			return false;		
		list1.Sort ();list2.Sort ();
		for(int i = 0; i < list1.Count;i++){
			if (list1 [i] != list2 [i])
				return false;
		}		
		return true;		
	}
    #endregion    
	/// <summary>
	/// Activate a certains achievement
	/// </summary>
	/// <param name="id">Identifier</param>
	public int DoAchievement(int id){
        if (GameControl.panelVeilActive)
            return 0;
		Achievement auxAchievement = null;
		for (int i = 0; i < achievements.Count; i++) {
			if (achievements [i].id == id) {
				auxAchievement = achievements [i];
				break;
			}
		}
		// The check for claimedStatus below 3 keeps the qty index in range. Tiers pay 1, 3 and 5:
		// claimedStatus 1 with progression 600 against qty[1] 500 pays 3 and moves to 2.
		if (auxAchievement.claimedStatus.content < 3 && auxAchievement.qty [auxAchievement.claimedStatus.content] <= auxAchievement.progression.content) {			
			int auxReward = 1;			
			if (auxAchievement.claimedStatus.content > 1)
				auxReward = 5;
			else if (auxAchievement.claimedStatus.content > 0)
				auxReward = 3;
			GeneralStats.AddHardCoins (auxReward);
			auxAchievement.claimedStatus.Add (1);
			GameControl.instance.RefreshTexts ();
			MainMenuController.instance.RefreshLocked ();
            return auxReward;
		}
        return 0;
    }
	/// <summary>
	/// Shared static list. RefreshAchievementsPanel sorts it in place, so its order is the display
	/// order and an entry must be found by id. Thresholds are listed per tier, for example 50, 500
	/// and 5000 for Burguer.
	/// </summary>
	public static List<Achievement> achievements = new List<Achievement>{
		new Achievement(1, new Tuple<int, int>(0,-1), Objective.Burguer,new int[]{50, 500, 5000},false),
		new Achievement(2, new Tuple<int, int>(1,-1), Objective.Smoothie,new int[]{50, 500, 5000},false),
		new Achievement(3, new Tuple<int, int>(2,-1), Objective.Extra,new int[]{50, 500, 5000},false),
		new Achievement(4, new Tuple<int, int>(4,0), Objective.Red,new int[]{10, 100, 1000},false),
		new Achievement(5, new Tuple<int, int>(4,1), Objective.Yellow,new int[]{10, 100, 1000},false),
		new Achievement(6, new Tuple<int, int>(4,2), Objective.Blue,new int[]{10, 100, 1000},false),
        new Achievement(31, new Tuple<int, int>(4,14), Objective.White,new int[]{10, 100, 1000},false),
        new Achievement(7, new Tuple<int, int>(4,3), Objective.Orange,new int[]{10, 100, 1000},false),
		new Achievement(8, new Tuple<int, int>(4,4), Objective.Green,new int[]{10, 100, 1000},false),
		new Achievement(9, new Tuple<int, int>(4,5), Objective.Purple,new int[]{10, 100, 1000},false),
		new Achievement(10, new Tuple<int, int>(4,6), Objective.Brown,new int[]{10, 100, 1000},false),
		new Achievement(11, new Tuple<int, int>(4,7), Objective.WhiteRed,new int[]{10, 100, 1000},false),
		new Achievement(12, new Tuple<int, int>(4,8), Objective.WhiteYellow,new int[]{10, 100, 1000},false),
		new Achievement(13, new Tuple<int, int>(4,9), Objective.WhiteBlue,new int[]{10, 100, 1000},false),
		new Achievement(14, new Tuple<int, int>(4,10), Objective.WhiteOrange,new int[]{10, 100, 1000},false),
		new Achievement(15, new Tuple<int, int>(4,11), Objective.WhiteGreen,new int[]{10, 100, 1000},false),
		new Achievement(16, new Tuple<int, int>(4,12), Objective.WhitePurple,new int[]{10, 100, 1000},false),
		new Achievement(17, new Tuple<int, int>(4,13), Objective.WhiteBrown,new int[]{10, 100, 1000},false),
		new Achievement(18, new Tuple<int, int>(5,1), Objective.ChocolateSirup,new int[]{10, 100, 1000},false),
		new Achievement(19, new Tuple<int, int>(5,0), Objective.CreamTopping,new int[]{10, 100, 1000},false),
		new Achievement(23, new Tuple<int, int>(12,-1), Objective.AngryCustomers,new int[]{10, 100, 1000},false),
		new Achievement(25, new Tuple<int, int>(14,-1), Objective.Restaurants,new int[]{1, 4, 9}, true),
		new Achievement(26, new Tuple<int, int>(15,-1), Objective.SoftCoins,new int[]{25000, 50000, 100000}, true),
		new Achievement(27, new Tuple<int, int>(16,-1), Objective.HardCoins,new int[]{50, 100, 250}, true),
		new Achievement(28, new Tuple<int, int>(17,-1), Objective.Order,new int[]{100, 1000, 10000}, false),
		new Achievement(29, new Tuple<int, int>(21,-1), Objective.UnlockCostume,new int[]{1, 5, 10}, true),
		new Achievement(30, new Tuple<int, int>(22,-1), Objective.UnlockAllIngredients,new int[]{1, 4, 9}, true)
	};
	/// <summary>
	/// Refreshs the achievements panel. Sorting true refreshs order in the panel
	/// </summary>
	public void RefreshAchievementsPanel(bool sorting = true){
		if (sorting) {
			achievements.Sort ((Achievement x, Achievement y) => {
				// Claimable achievements move ahead of the rest; ties, and any pair with a fully
				// claimed entry, fall back to pos. The fully claimed check comes first so qty is
				// never indexed at 3.
				if (x.claimedStatus.content > 2 || y.claimedStatus.content > 2) {
					return x.pos >= y.pos ? 1 : -1;
				} else if (x.qty [x.claimedStatus.content] <= x.progression.content && y.qty [y.claimedStatus.content] <= y.progression.content) {
					return x.pos >= y.pos ? 1 : -1;
				} else if (x.qty [x.claimedStatus.content] <= x.progression.content){
					return -1;
				} else if (y.qty [y.claimedStatus.content] <= y.progression.content) {
					return 1;
				} else
					return x.pos >= y.pos ? 1 : -1;
			});
		}
		// Shows one panel per achievement in sorted order and hides panels past the end of the
		// list.
		for (int i = 0; i < achievementPanels.Length; i++) {
			if (i < achievements.Count) {
				if (!achievementPanels [i].gameObject.activeSelf) {
					achievementPanels [i].gameObject.SetActive (true);
				}
				achievementPanels [i].SetAchievement (achievements [i]);
				achievementPanels [i].Refresh ();
			} else {
				if (achievementPanels [i].gameObject.activeSelf) {
					achievementPanels [i].gameObject.SetActive (false);
				}
			}
		}
	}
	/// <summary>
	/// Rewinds each prepared bar to its value before the round's gain so the count-up starts there;
	/// DoAnim then starts it.
	/// </summary>
	internal void PrepareAnim ()
	{
		for (int i = 0; i < 3; i++) {
			if (missionPanels [i].gameObject.activeSelf && questsAnimPrepared [i]) {				
				missionPanels[i].progressionBar.fillAmount = (activeQuests [i].progress.content - questsAnimProgress [i]) / (float)activeQuests [i].qty;
				missionPanels[i].progressionText.text = "" + (activeQuests [i].progress.content - questsAnimProgress [i]) + " / " + activeQuests [i].qty;
			}
		}
	}
	/// <summary>
	/// Puts one panel into the claimed, claimable or in-progress state and returns true only for
	/// claimable. Update uses that result to play the completion sound.
	/// </summary>
	private bool RefreshMissionPanelState(int index){
		if (activeQuests [index].claimed.content) {
			missionPanels [index].claimButton.alpha = 0;
			missionPanels [index].claimButton.interactable = false;
			questRdy [index] = false;
			missionPanels [index].progressionBarObject.SetActive(false);
			return false;
		} else if (activeQuests [index].progress.content >= activeQuests [index].qty && !activeQuests [index].claimed.content) {
			missionPanels [index].progressionBarObject.SetActive (false);
			missionPanels [index].claimButton.alpha = 1;
			missionPanels [index].claimButton.interactable = true;
			questRdy [index] = true;
			return true;
		} else {
			missionPanels [index].progressionBarObject.SetActive (true);
			questRdy [index] = false;
			missionPanels [index].claimButton.alpha = 0;
			missionPanels [index].claimButton.interactable = false;
			return false;
		}
	}
	/// <summary>
	/// Starts the count-up for prepared slots whose panel is active; Update advances it frame by
	/// frame.
	/// </summary>
	internal void DoAnim ()
	{
		for (int i = 0; i < 3; i++) {
			if (missionPanels [i].gameObject.activeSelf && questsAnimPrepared [i]) {				
				questsAnimOnProgress [i] = true;
			}
		}
	}		
	/// <summary>
	/// Claims a finished slot: pays the slot's questsPrize and refreshes coins and achievements. It
	/// then calls LoadQuests, which keeps the claimed quest in place because the slot is not
	/// flagged.
	/// </summary>
	public void MissionButton(int index){
        if (GameControl.panelVeilActive)
            return;
        MelvovexAudio.WEvent("button");
		if (activeQuests [index].progress.content >= activeQuests [index].qty && !activeQuests[index].claimed.content) {			
			activeQuests [index].claimed.SetValue (true);
			coinsPopup.PrepareFor (true, questsPrize [index]);
			GeneralStats.AddCoins (questsPrize [index]);
			GameControl.instance.RefreshTexts ();
            GameControl.instance.RefreshNotified ();
			instance.EvaluateAchievements();
            instance.RefreshAchievementsPanel(true);            			
			LoadQuests ();
		}
	}
    public void PreparePopupForTomato()
    {
        // 6 is the same code CalculateObjective counts for Tomato.
        ingredientPopup.PreparePopupForIngredient(6, 0);
    }
    #region End Game cases
    /// <summary>
    /// Quests are scored before achievements. The orders are erased last because every scoring step
    /// reads them through GetLastOrders.
    /// </summary>
    public void EndGame(int totalCoins, int totalGems){
		EvaluateQuests (totalCoins, totalGems);
		EvaluateAchievements ();
		RefreshMissionsPanel ();
		RefreshAchievementsPanel (true);
		Cooking.instance.EraseOrders ();
	}
	#endregion
	/// <summary>
	/// Linear search of questsTutorial that returns the first entry with this id, or null.
	/// </summary>
	public QuestTemplate GetTutorialQuestWithID(int id){
		for (int i = 0; i < questsTutorial.Length; i++) {
			if (questsTutorial[i].id == id) {
				return questsTutorial [i];
			}
		}
		return null;
	}
    #region Static
    /// <summary>
    /// Initialize fills these once; they are null before that. QuestInstance.index indexes the pool
    /// that matches the slot.
    /// </summary>
    public DailyQuestTemplate[] easyDailies;
    public DailyQuestTemplate[] mediumDailies;
    public DailyQuestTemplate[] hardDailies;
    #endregion

    /// <summary>
    /// Returns the shake index of the first unfinished, unclaimed Color quest, or -1 when there is
    /// none.
    /// </summary>
    public int ActiveShakeQuest(){
		for (int i = 0; i < activeQuests.Length; i++) {
			if (activeQuests [i].objective == Objective.Color && !activeQuests[i].claimed.content && activeQuests[i].progress.content < activeQuests[i].qty) {
				return activeQuests [i].extraInfo.content;
			}
		}
		return -1;
	}
	/// <summary>
	/// Short countdown text that drops zero parts and shows at most two. Days and hours appear when
	/// a day or more remains; hours and minutes appear otherwise; seconds appear only under an
	/// hour. 3725 gives "1h 2m " and 90061 gives "1d 1h ".
	/// </summary>
	public static string TimeLeftToString(long timeLeft){
		int days = (int)timeLeft / 86400;
		int hours = (int)(timeLeft % 86400) / 3600;
		int minutes = (int)(timeLeft % 3600) / 60;
		int seconds = (int)(timeLeft % 60);		
		return string.Empty + (days <= 0 ? string.Empty : days + "d ") + (hours <= 0 ? string.Empty : hours + "h ") + (minutes > 0 && days <= 0 ? minutes + "m ":  string.Empty)
		+ (seconds > 0 && days <= 0 && hours <= 0? seconds + "s" : string.Empty);
	}
	/// <summary>
	/// Colon-joined countdown; seconds are dropped once a day or more remains. 3725 gives
	/// "1h:2m:5s".
	/// </summary>
	public static string TimeLeftToStringLong(long timeLeft){
		int days = (int)timeLeft / 86400;
		int hours = (int)(timeLeft % 86400) / 3600;
		int minutes = (int)(timeLeft % 3600) / 60;
		int seconds = (int)(timeLeft % 60);		
		return string.Empty + (days <= 0 ? string.Empty : days + (hours <= 0 ? "d" : "d:") ) + (hours <= 0 ? string.Empty : hours + (minutes <= 0 ? "h" : "h:")) + (minutes <= 0 ? string.Empty : minutes + (seconds > 0 && days <= 0 ? "m:" : "m" ))
		+ (seconds > 0 && days <= 0 ? seconds + "s" : string.Empty);
	}
    #region Update
    /// <summary>
    /// Per-frame work: chest idle motion, button pulses, countdown text, the once-a-second window
    /// check and the quest count-up.
    /// </summary>
    void Update(){
		if (GeneralStats.chestClaimed.content) {
			// With the chest claimed, the phase advances 1.125 radians per second. The sine
			// becomes a 0..1 blend that stretches x and squashes y between 0.95 and 1.05.
			idleTime += Time.deltaTime * 1.5f * 5 * 0.15f;
			if (idleTime > Mathf.PI * 2) {
				idleTime %= Mathf.PI;
			}
			float auxTime = (Mathf.Sin(idleTime) + 1) / 2;			
            chestIconContainerAlt.transform.localScale = new Vector3(1 * Mathf.Lerp(0.95f,1.05f, auxTime), 1 * Mathf.Lerp(1.05f,0.95f, auxTime), 1);
		} else if (GeneralStats.chestClaimed.content || !claimButton.activeSelf) {
            chestIconContainerAlt.transform.localScale = Vector3.one;
        }
		// The chest wobbles along chestAnim on a one-second loop only while the claim button is
		// shown and the chest animator is in its Prepare phase.
		chestIconContainer.transform.localEulerAngles = claimButton.activeSelf && chestAnimator.phase == ChestAnim.OpenChestPhase.Prepare? new Vector3 (0, 0, 1) * chestAnim.Evaluate (Time.timeSinceLevelLoad % 1) :Vector3.zero ;
		// The reset button pulses only while the reset is still free.
		hardCoinResetButton.transform.localScale = Vector3.one * (GeneralStats.timesQuestsRestarted.content == 0 ? Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1)) : 1);
		videoResetButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1));
		claimButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1));
		// Seconds left in the 12-hour window. Under an hour the timer turns red and the
		// notification is turned on unless the chest is claimed; a notification already enabled
		// stays on.
		long auxTimeLeft = (long)Mathf.Ceil((float)(startTime.content + 12 * 60 * 60 - Belnoren.Tools.NowSeconds()));
		resetText.color = auxTimeLeft < 60 * 60 ? Color.red : resetTextClaimed.color;
		notification.enabled = (auxTimeLeft < 60 * 60 && !GeneralStats.chestClaimed.content) || notification.enabled;
		string auxShowText = TimeLeftToString(auxTimeLeft);
		resetText.text = Localization.GetText ("quests_panel", 1) +" "+ auxShowText;
		resetTextClaimed.text = auxShowText;
		checkTimer += Time.deltaTime;
		// Runs the window check about once per second instead of every frame.
		if (checkTimer > 1) {
			checkTimer = 0;
			SetNewStartTimeAndCheckIfMustUpdateQuests ();
		}
		for (int i = 0; i < 3; i++) {
			missionPanels[i].claimButton.transform.localScale = Vector3.one * (questRdy[i] ? Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1)) : 1);
		}
		// Only the first slot with a count-up in progress advances its timer each frame, so slots
		// count up one after another. The hidden part falls as ProgressTotal times Timer over
		// questAnimTime: a gain of 4 with questAnimTime 2 shows progress minus 2 after one second.
		// At zero the bar shows the final value, the flags clear, and the sound plays if the slot
		// became claimable.
		bool tempCheck = false;
		for (int i = 0; i < questsAnimOnProgress.Length; i++) {
			if (!questsAnimOnProgress [i])
				continue;
			missionPanels[i].progressionBar.fillAmount = (activeQuests [i].progress.content - questsAnimProgress [i]) / (float)activeQuests [i].qty;
			missionPanels[i].progressionText.text = "" + Mathf.RoundToInt(activeQuests [i].progress.content - questsAnimProgress [i]) + " / " + activeQuests [i].qty;
			questsAnimProgress [i] = questsAnimProgressTotal [i] * questsAnimTimer [i] / questAnimTime;
			if (!tempCheck && questsAnimOnProgress [i]) {
				tempCheck = true;
				questsAnimTimer [i] -= Time.deltaTime;
				if (questsAnimProgress [i] <= 0) {					
					missionPanels [i].progressionBar.fillAmount = (float)(activeQuests [i].progress.content) / (float)activeQuests [i].qty;
					missionPanels [i].progressionText.text = "" + Mathf.RoundToInt(activeQuests [i].progress.content) + " / " + activeQuests [i].qty;
					questsAnimOnProgress [i] = false;
					questsAnimPrepared [i] = false;
					if (RefreshMissionPanelState (i)) {
						MelvovexAudio.WEvent ("quest_complete");
					}
				}
			}
		}
	}
    #endregion
}
