/*
 * Holds the game's tuning tables and the saved player state. Tables such as prices, XP per level,
 * prizes, upgrade steps and chef progression caps are compiled into *_original arrays. On first
 * access they are wrapped into ServerInt, ServerBool or ServerString values obtained through
 * ServerConfigs, with the compiled values passed along. Player state lives in Pref* fields that
 * LoadPrefs creates and mostly registers with SaveCentral, so LoadPrefs must run once the
 * GameControl, SkinsController and QuestController instances exist, and before AddCoins,
 * TotalOrders, GetChef or UpdateData read those fields. AddCoins also detects upgrades that have
 * just become affordable, and UpdateData turns claimed tutorial quests into ingredient and shake
 * unlocks.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using GooglePlayGames;
using System;

public static class GeneralStats{
	/// <summary>
	/// Number of chef slots per restaurant. maxRestaurants divides the character count by it, and
	/// GetChef uses it as the stride from a restaurant index to its first chef index.
	/// </summary>
	public const int chefsPerRestaurant = 4;
	/// <summary>
	/// One entry per scenario. Its length (10) also sizes unlockedZoneIngredients, zonesLevel and
	/// zonesActualXP in LoadPrefs through the scenarioPrices getter.
	/// </summary>
	public static int[] scenarioPrices_original = new int[]{0, 15, 25, 40, 50, 60, 75, 90, 100, 120};
	/// <summary>
	/// lvlXP, alternatePrizes and gemPrize all have 25 entries, so the same index is valid in each
	/// of them.
	/// </summary>
	public static int[] lvlXP_original = new int[]{10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 200, 200, 200, 200};
	/// <summary>
	/// Where the matching gemPrize entry is true, the values here are much smaller (3, 5, 5, 10)
	/// than their neighbours (50 to 250).
	/// </summary>
	public static int[] alternatePrizes_original = new int[]{50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 3, 75, 75, 75, 5, 100, 100, 100, 5, 150, 150, 150, 10, 250, 250};
	public static bool[] gemPrize_original = new bool[]{false, false, false, false, false, false, false, false, false, false, true, false, false, false, true, false, false, false, true, false, false, false, true, false, false};
	/// <summary>
	/// Indexed by the upgrade level. timeUpgradesPrice has the same 16 entries, and entry 0 costs 0
	/// because level 0 is the starting level.
	/// </summary>
	public static int[] timeUpgrades_original = new int[]{0, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30};
	public static int[] timeUpgradesPrice_original = new int[]{0, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 20000};
	public static int[] tipsUpgrades_original = new int[]{0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 70, 80, 90, 100};
	public static int[] tipsUpgradesPrice_original = new int[]{0, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 10000, 15000, 20000, 25000, 50000, 75000};
	/// <summary>
	/// Same ten numbers as the underscore string below, but the gemsUpgrades getter returns values
	/// parsed from that string, not this array.
	/// </summary>
	public static float[] gemsUpgrades_original = new float[]{0.5f, 1f, 1.5f, 2f, 2.5f, 3f, 3.5f, 4f, 4.5f, 5f, 6f};
	public static string gemsUpgrades_original_string = "0.5_1_1.5_2_2.5_3_3.5_4_4.5_5_6";
	/// <summary>
	/// Records the string that m_gemsUpgrades was last parsed from. It starts equal to the original
	/// string, but the null check in CheckGemUpgrades still forces a parse on first use.
	/// </summary>
	public static string gemsUpgrades_current_string = "0.5_1_1.5_2_2.5_3_3.5_4_4.5_5_6";
	static int[] gemsUpgradesPrice_original = new int[]{0, 2500, 5000, 10000, 15000, 20000, 25000, 30000, 40000, 50000, 75000};
	/// <summary>
	/// Forty entries laid out as ten rows of chefsPerRestaurant. LoadPrefs passes entry i to chef
	/// i, so there must be at least as many entries as GameControl.instance.characterPrefs.
	/// </summary>
	static int[] defaultchefMaxProgressions_original = new int[]{0, 100, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600,
																 0, 150, 300, 600};

	/// <summary>
	/// Built lazily on first read. Each slot is fetched from ServerConfigs under the key
	/// "scenarioPrices_&lt;index&gt;" together with the compiled value. Later reads return the same
	/// cached array, whose length is fixed by the _original array. The getters below follow the
	/// same pattern with their own key prefixes.
	/// </summary>
	public static ServerInt[] scenarioPrices{
		get{
			if(scenarioPrices_p == null){
				scenarioPrices_p = new ServerInt[scenarioPrices_original.Length];
				for(int i=0;i<scenarioPrices_p.Length;i++){
					scenarioPrices_p[i] = ServerConfigs.GetVar("scenarioPrices_" + i, scenarioPrices_original[i]);
				}
			}
			return scenarioPrices_p;
		}
	}
	static ServerInt[] scenarioPrices_p = null;
	public static ServerInt[] lvlXP{
		get{
			if(lvlXP_p == null){
				lvlXP_p = new ServerInt[lvlXP_original.Length];
				for(int i=0;i<lvlXP_p.Length;i++){
					lvlXP_p[i] = ServerConfigs.GetVar("lvlXP_" + i, lvlXP_original[i]);
				}
			}
			return lvlXP_p;
		}
	}
	static ServerInt[] lvlXP_p = null;
	public static ServerInt[] alternatePrizes{
		get{
			if(alternatePrizes_p == null){
				alternatePrizes_p = new ServerInt[alternatePrizes_original.Length];
				for(int i=0;i<alternatePrizes_p.Length;i++){
					alternatePrizes_p[i] = ServerConfigs.GetVar("alternatePrizes_" + i, alternatePrizes_original[i]);
				}
			}
			return alternatePrizes_p;
		}
	}
	static ServerInt[] alternatePrizes_p = null;
	/// <summary>
	/// Same lazy pattern as the int tables, but GetVar is given the compiled bool, so each slot is
	/// a ServerBool.
	/// </summary>
	public static ServerBool[] gemPrize{
		get{
			if(gemPrize_p == null){
				gemPrize_p = new ServerBool[gemPrize_original.Length];
				for(int i=0;i<gemPrize_p.Length;i++){
					gemPrize_p[i] = ServerConfigs.GetVar("gemPrize_" + i, gemPrize_original[i]);
				}
			}
			return gemPrize_p;
		}
	}
	static ServerBool[] gemPrize_p = null;
	public static ServerInt[] timeUpgrades{
		get{
			if(timeUpgrades_p == null){
				timeUpgrades_p = new ServerInt[timeUpgrades_original.Length];
				for(int i=0;i<timeUpgrades_p.Length;i++){
					timeUpgrades_p[i] = ServerConfigs.GetVar("timeUpgrades_" + i, timeUpgrades_original[i]);
				}
			}
			return timeUpgrades_p;
		}
	}
	static ServerInt[] timeUpgrades_p = null;
	public static ServerInt[] timeUpgradesPrice{
		get{
			if(timeUpgradesPrice_p == null){
				timeUpgradesPrice_p = new ServerInt[timeUpgradesPrice_original.Length];
				for(int i=0;i<timeUpgradesPrice_p.Length;i++){
					timeUpgradesPrice_p[i] = ServerConfigs.GetVar("timeUpgradesPrice_" + i, timeUpgradesPrice_original[i]);
				}
			}
			return timeUpgradesPrice_p;
		}
	}
	static ServerInt[] timeUpgradesPrice_p = null;
	public static ServerInt[] tipsUpgrades{
		get{
			if(tipsUpgrades_p == null){
				tipsUpgrades_p = new ServerInt[tipsUpgrades_original.Length];
				for(int i=0;i<tipsUpgrades_p.Length;i++){
					tipsUpgrades_p[i] = ServerConfigs.GetVar("tipsUpgrades_" + i, tipsUpgrades_original[i]);
				}
			}
			return tipsUpgrades_p;
		}
	}
	static ServerInt[] tipsUpgrades_p = null;
	public static ServerInt[] tipsUpgradesPrice{
		get{
			if(tipsUpgradesPrice_p == null){
				tipsUpgradesPrice_p = new ServerInt[tipsUpgradesPrice_original.Length];
				for(int i=0;i<tipsUpgradesPrice_p.Length;i++){
					tipsUpgradesPrice_p[i] = ServerConfigs.GetVar("tipsUpgradesPrice_" + i, tipsUpgradesPrice_original[i]);
				}
			}
			return tipsUpgradesPrice_p;
		}
	}
	static ServerInt[] tipsUpgradesPrice_p = null;
	static float[] m_gemsUpgrades = null;
	/// <summary>
	/// Calls CheckGemUpgrades on every read, so the returned array is rebuilt whenever the server
	/// string has changed since the last parse. Callers that keep an old reference will not see the
	/// new values.
	/// </summary>
	public static float[] gemsUpgrades{
		get{
			CheckGemUpgrades();
			return m_gemsUpgrades;
		}
	}
	/// <summary>
	/// Created on first use in CheckGemUpgrades under the key "gemsUpg2". It is one
	/// underscore-separated string rather than one value per index like the other tables.
	/// </summary>
	static ServerString gemsUpgrades_p = null;
	public static ServerInt[] gemsUpgradesPrice{
		get{
			if(gemsUpgradesPrice_p == null){
				gemsUpgradesPrice_p = new ServerInt[gemsUpgradesPrice_original.Length];
				for(int i=0;i<gemsUpgradesPrice_p.Length;i++){
					gemsUpgradesPrice_p[i] = ServerConfigs.GetVar("gemsUpgradesPrice_" + i, gemsUpgradesPrice_original[i]);
				}
			}
			return gemsUpgradesPrice_p;
		}
	}
	static ServerInt[] gemsUpgradesPrice_p = null;
	public static ServerInt[] defaultchefMaxProgressions{
		get{
			if(defaultchefMaxProgressions_p == null){
				defaultchefMaxProgressions_p = new ServerInt[defaultchefMaxProgressions_original.Length];
				for(int i=0;i<defaultchefMaxProgressions_p.Length;i++){
					defaultchefMaxProgressions_p[i] = ServerConfigs.GetVar("defaultchefMaxProgressions_" + i, defaultchefMaxProgressions_original[i]);
				}
			}
			return defaultchefMaxProgressions_p;
		}
	}
	static ServerInt[] defaultchefMaxProgressions_p = null;
	/// <summary>
	/// Integer division, so extra characters that do not fill a whole row are dropped. For example,
	/// 40 characterPrefs give 10 restaurants and 42 would also give 10. It reads
	/// GameControl.instance on every call, so that instance must exist before LoadPrefs sizes the
	/// restaurant arrays with it.
	/// </summary>
	public static int maxRestaurants{
		get{
			return GameControl.instance.characterPrefs.Length / chefsPerRestaurant;
		}
	}

	/// <summary>
	/// Each of these fields stays null until LoadPrefs assigns it, so reading .content earlier
	/// throws.
	/// </summary>
	public static PrefInt coins;
	public static PrefInt totalCoins;
	public static PrefInt hardCoins;
	public static PrefInt totalHardCoins;
	public static PrefInt gameRecord;
	public static PrefInt happyClientsRecord;
	public static PrefInt servedClientsRecord;
	public static PrefInt coinsRecord;
	public static PrefInt onFireRecord;
	public static PrefInt hardCoinsRecord;
	public static PrefInt normalQuestProgressionIndex;
	public static PrefInt normalQuestCycle;
	public static PrefInt actualScenario;
	public static PrefInt timeUpgradeLvl;
	public static PrefInt tipsUpgradeLvl;
	public static PrefInt gemsUpgradeLvl;
	public static PrefBoolArray unlockedRestaurants;
	public static PrefIntArray chefsState;
	public static PrefIntArray chefsProgression;
	public static PrefIntArray chefsEquipped;
	/// <summary>
	/// Built in LoadPrefs, with one Chef per character wrapping that character's chefsProgression
	/// and chefsState entries. TotalOrders iterates over this array.
	/// </summary>
	public static Chef[] chefs;
	public static PrefIntArray skinsEquipped;
	public static PrefBoolArray skinsUnlocked;
	public static PrefBoolArray newSkinsUnlocked;

	public static PrefLong lastSessionDay;
	public static PrefLong lastSessionDaySpecialEvent;
	public static PrefInt lastMonthSpecialEvent;
	public static PrefInt specialEventProgression;

	public static PrefBool packAAvailable;
	public static PrefBool packBAvailable;
	public static PrefBool chestClaimed;

	public static PrefInt packBselected;
	public static PrefInt ordersCompleted;
	public static PrefInt claimedChests;
	public static PrefBool dailyShareGemClaimed;
	public static PrefInt questsRestartCycle;
	public static PrefInt timesQuestsRestarted;
	public static PrefBool questsVideoRestartAvailable;
	public static PrefBool wasTwitterLiked;
	public static PrefBool wasYoutubeLiked;
	public static PrefBool wasFacebookLiked;
	public static PrefBool wasInstagramLiked;
	public static PrefBool wasRateMade;
	public static PrefBool showRateUs;
	public static PrefBool rateUsShowed;

	public static PrefBoolArray firstScenarioGame;
    public static PrefBoolArray firstScenarioOpen;
	public static PrefInt rateUsPopupState;
	public static PrefInt rateUsPopupPanel;
	public static PrefInt rateUsPopupShowed;
	public static PrefBool firstGameDone;
	public static PrefBool wasHopInstalled;
	public static PrefBool wasSailorInstalled;

	public static PrefInt totalRecord;
	public static PrefIntArray[] unlockedZoneIngredients;
	public static PrefIntArray unlockedShakeState;
	public static PrefIntArray zonesLevel;
	public static PrefIntArray zonesActualXP;

	public static PrefInt record;
	public static PrefInt sub_record;

	public static PrefInt storeSkin;



	/// <summary>
	/// Parses the ServerString only when nothing has been parsed yet or when its content differs
	/// from the string last parsed. Otherwise it returns early and keeps the cached array.
	/// </summary>
	static void CheckGemUpgrades(){
		if(gemsUpgrades_p == null){
			gemsUpgrades_p = new ServerString("gemsUpg2", gemsUpgrades_original_string, ServerConfigs.ProviderType.Any);
		}
		if(m_gemsUpgrades != null &&
			gemsUpgrades_p.content == gemsUpgrades_current_string){
			return;
		}
		// The length of the result follows the server string, not the compiled table, so a string
		// with fewer or more parts changes how many gem upgrade steps exist.
		string[] split = gemsUpgrades_p.content.Split('_');
		m_gemsUpgrades = new float[split.Length];
		for(int i=0;i<split.Length;++i){
			float val = 1f;
			// The invariant culture makes "0.5" parse the same on devices whose locale uses a
			// comma as the decimal separator. Any part that fails to parse becomes 1. For example,
			// "0.5_x_2" yields {0.5, 1, 2}.
			if(float.TryParse(split[i], NumberStyles.Float, CultureInfo.InvariantCulture, out val)){
				m_gemsUpgrades[i] = val;
			}
			else{
				m_gemsUpgrades[i] = 1f;
			}
		}
		// Updated only after the whole array is rebuilt, so the early-return check in later calls
		// compares against the string the current array was built from.
		gemsUpgrades_current_string = gemsUpgrades_p.content;
	}
	/// <summary>
	/// Adds coins to both the spendable and the lifetime totals. If this gain makes the next time,
	/// tips or gem upgrade affordable when it was not affordable before, it clears
	/// GameControl.upgradeNotified.
	/// </summary>
	public static void AddCoins(int _qty){
		// Snapshot taken before the coins are added, so the checks after the addition can tell
		// "newly affordable" apart from "already affordable".
		bool[] blink = {false, false, false};	//timeUpg,tipsUpg,gemsUpg
		// The bounds test skips an upgrade that is already at its last level. The price compared
		// is the one for the next level, lvl + 1.
		if(timeUpgradeLvl.content + 1 < timeUpgradesPrice.Length &&
		  timeUpgradesPrice[timeUpgradeLvl.content + 1].content <= coins.content){
			blink[0] = true;
		}
		if(tipsUpgradeLvl.content + 1 < tipsUpgradesPrice.Length &&
		   tipsUpgradesPrice[tipsUpgradeLvl.content + 1].content <= coins.content){
			blink[1] = true;
		}
		if(gemsUpgradeLvl.content + 1 < gemsUpgradesPrice.Length &&
		   gemsUpgradesPrice[gemsUpgradeLvl.content + 1].content <= coins.content){
			blink[2] = true;
		}

		coins.Add(_qty);
		totalCoins.Add(_qty);
		// For example, with time level 0, a next price of 500, 400 coins and _qty 150: blink[0]
		// was false and the new total 550 is at least 500, so upgradeNotified is reset. Adding a
		// further 150 would not reset it again for this upgrade.
		if(timeUpgradeLvl.content + 1 < timeUpgradesPrice.Length &&
		   timeUpgradesPrice[timeUpgradeLvl.content + 1].content <= coins.content && !blink[0]){
			GameControl.upgradeNotified = false;
		}
		if(tipsUpgradeLvl.content + 1 < tipsUpgradesPrice.Length &&
		   tipsUpgradesPrice[tipsUpgradeLvl.content + 1].content <= coins.content && !blink[1]){
			GameControl.upgradeNotified = false;
		}
		if(gemsUpgradeLvl.content + 1 < gemsUpgradesPrice.Length &&
		   gemsUpgradesPrice[gemsUpgradeLvl.content + 1].content <= coins.content && !blink[2]){
			GameControl.upgradeNotified = false;
		}
		PossibleNewAchievement();
	}
	public static void AddHardCoins(int _qty){
		hardCoins.Add(_qty);
		totalHardCoins.Add(_qty);
		PossibleNewAchievement();
	}
	/// <summary>
	/// Sums progress over all chefs. It needs LoadPrefs to have filled chefs first, otherwise the
	/// foreach throws on the null array.
	/// </summary>
	public static int TotalOrders(){
		int num = 0;
		foreach(Chef chef in chefs){
			num = num + chef.progress.content;
		}
		return num;
	}
	public static void PossibleNewAchievement(){
	}
	/// <summary>
	/// Creates every player-state pref with its key, merge type and default, and registers most of
	/// them with SaveCentral. Prefs whose constructor gets an extra false argument are only
	/// assigned to fields, without an AddPref call. The order matters where sizes or wiring depend
	/// on earlier steps: chefsProgression and chefsState must exist before the Chef objects are
	/// built.
	/// </summary>
	public static void LoadPrefs(){
		PrefParent pref_parent = null;
		PrefInt _pint = null;

		// Registered without being stored in any field of this class.
		SaveCentral.AddPref(new PrefBool("noads", Pref.MergeType.Greater, false));
		record = new PrefInt("record", Pref.MergeType.Greater);
		SaveCentral.AddPref(record);
		sub_record = new PrefInt("sub_record", Pref.MergeType.Greater);
		SaveCentral.AddPref(sub_record);
		coins = new PrefInt("coins", Pref.MergeType.Greater);
		SaveCentral.AddPref(coins);
		hardCoins = new PrefInt("hardCoins", Pref.MergeType.Greater);
		SaveCentral.AddPref(hardCoins);
		totalCoins = new PrefInt("totalCoins", Pref.MergeType.Greater);
		SaveCentral.AddPref(totalCoins);
		totalHardCoins = new PrefInt("totalHardCoins", Pref.MergeType.Greater);
		SaveCentral.AddPref(totalHardCoins);
		gameRecord = new PrefInt("gameRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(gameRecord);
		packBselected = new PrefInt("packBselected", Pref.MergeType.Greater, -1);
		SaveCentral.AddPref(packBselected);
		totalRecord = new PrefInt("totalRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(totalRecord);
		normalQuestProgressionIndex = new PrefInt("normalQuestProgressionIndex", Pref.MergeType.Local);
		SaveCentral.AddPref(normalQuestProgressionIndex);
		normalQuestCycle = new PrefInt("normalQuestCycle", Pref.MergeType.Greater, 1);
		SaveCentral.AddPref(normalQuestCycle);
		// The key string is spelled differently from the field name. The pref is registered under
		// the key exactly as written here.
		actualScenario = new PrefInt("actualScenaario", Pref.MergeType.Lower);
		SaveCentral.AddPref(actualScenario);
		timeUpgradeLvl = new PrefInt("timeUpgradeLvl", Pref.MergeType.Greater);
		SaveCentral.AddPref(timeUpgradeLvl);
		tipsUpgradeLvl = new PrefInt("tipsUpgradeLvl", Pref.MergeType.Greater);
		SaveCentral.AddPref(tipsUpgradeLvl);
		gemsUpgradeLvl = new PrefInt("gemsUpgradeLvl", Pref.MergeType.Greater);
		SaveCentral.AddPref(gemsUpgradeLvl);
		storeSkin = new PrefInt("storeSkin", Pref.MergeType.Lower, -1);
		SaveCentral.AddPref(storeSkin);

		// Sized by maxRestaurants, so one flag per restaurant, while the chef arrays below are
		// sized per character.
		unlockedRestaurants = new PrefBoolArray("unlockedCharacters", Pref.MergeType.Greater, false, maxRestaurants);
		SaveCentral.AddPref(unlockedRestaurants);
		chefsEquipped = new PrefIntArray("chefsEquipped", Pref.MergeType.UploadChanges, 0, maxRestaurants);
		SaveCentral.AddPref(chefsEquipped);

		// The only pref here that uses the Incremental merge type. Its entries are shared with the
		// Chef objects created just below rather than copied.
		chefsProgression = new PrefIntArray("chefProgression", Pref.MergeType.Incremental, 0, GameControl.instance.characterPrefs.Length);
		SaveCentral.AddPref(chefsProgression);
		chefsState = new PrefIntArray("chefsState", Pref.MergeType.Greater, 0, GameControl.instance.characterPrefs.Length);
		SaveCentral.AddPref(chefsState);
		chefs = new Chef[GameControl.instance.characterPrefs.Length];
		for(int i=0;i<GameControl.instance.characterPrefs.Length;i++){
			// Chef i takes progression cap i from defaultchefMaxProgressions, which is read
			// through its lazy getter and so is built from ServerConfigs at this point.
			chefs[i] = new Chef(chefsProgression.prefs[i], defaultchefMaxProgressions[i], i, chefsState.prefs[i]);
		}

		// These three arrays hold one entry per skin body, so SkinsController.instance must exist
		// before LoadPrefs runs. The -1 default for skinsEquipped differs from the 0 used by the
		// int arrays above.
		skinsEquipped = new PrefIntArray("skinsEquipped", Pref.MergeType.Greater, -1, SkinsController.instance.skinsBodies.Length);
		SaveCentral.AddPref(skinsEquipped);
		skinsUnlocked = new PrefBoolArray("skinsUnlocked", Pref.MergeType.Greater, false, SkinsController.instance.skinsBodies.Length);
		SaveCentral.AddPref(skinsUnlocked);
		newSkinsUnlocked = new PrefBoolArray("newSkinsUnlocked", Pref.MergeType.Greater, false, SkinsController.instance.skinsBodies.Length);
		SaveCentral.AddPref(newSkinsUnlocked);

		happyClientsRecord = new PrefInt("happyClientsRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(happyClientsRecord);
		servedClientsRecord = new PrefInt("servedClientsRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(servedClientsRecord);
		coinsRecord = new PrefInt("coinsRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(coinsRecord);
		onFireRecord = new PrefInt("onFireRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(onFireRecord);
		hardCoinsRecord = new PrefInt("hardCoinsRecord", Pref.MergeType.Greater);
		SaveCentral.AddPref(hardCoinsRecord);
		claimedChests = new PrefInt("claimedChests", Pref.MergeType.Greater);
		SaveCentral.AddPref(claimedChests);

		lastSessionDay = new PrefLong("lastSessionDay", Pref.MergeType.Greater, -1);
		SaveCentral.AddPref(lastSessionDay);
		lastSessionDaySpecialEvent = new PrefLong("lastSessionDaySpecialEvent", Pref.MergeType.Greater, -1);
		SaveCentral.AddPref(lastSessionDaySpecialEvent);
		lastMonthSpecialEvent = new PrefInt("lastMonthSpecialEvent", Pref.MergeType.Greater, -1);
		SaveCentral.AddPref(lastMonthSpecialEvent);
		specialEventProgression = new PrefInt("specialEventProgression", Pref.MergeType.Greater);
		SaveCentral.AddPref(specialEventProgression);

		packAAvailable = new PrefBool("packAAvailable", Pref.MergeType.Greater, true);
		SaveCentral.AddPref(packAAvailable);
		packBAvailable = new PrefBool("packBAvailable", Pref.MergeType.Greater, true);
		SaveCentral.AddPref(packBAvailable);
		dailyShareGemClaimed = new PrefBool("dailyShareGemClaimed", Pref.MergeType.Greater, false);
		SaveCentral.AddPref(dailyShareGemClaimed);
		chestClaimed = new PrefBool("chestClaimed", Pref.MergeType.Greater, false);
		SaveCentral.AddPref(chestClaimed);

		questsVideoRestartAvailable = new PrefBool("questsVideoRestartAvailable", Pref.MergeType.Greater, true);
		SaveCentral.AddPref(questsVideoRestartAvailable);

		firstGameDone = new PrefBool("firstGame", Pref.MergeType.Greater, false);
		SaveCentral.AddPref(firstGameDone);
		wasHopInstalled = new PrefBool("wasHopInstalled", Pref.MergeType.Greater, false);
		SaveCentral.AddPref(wasHopInstalled);
		wasSailorInstalled = new PrefBool("wasSailorInstalled", Pref.MergeType.Greater, false);
		SaveCentral.AddPref(wasSailorInstalled);

		ordersCompleted = new PrefInt("ordersCompleted", Pref.MergeType.Greater);
		SaveCentral.AddPref(ordersCompleted);

		questsRestartCycle = new PrefInt("questsRestartCycle", Pref.MergeType.Greater);
		SaveCentral.AddPref(questsRestartCycle);
		timesQuestsRestarted = new PrefInt("timesQuestsRestarted", Pref.MergeType.Greater, 0);
		SaveCentral.AddPref(timesQuestsRestarted);

		// The trailing false argument appears on every pref in this block, and none of them is
		// passed to SaveCentral.AddPref.
		wasFacebookLiked = new PrefBool("wasFacebookLiked", Pref.MergeType.Local, false, false);
		wasTwitterLiked = new PrefBool("wasTwitterLiked", Pref.MergeType.Local, false, false);
		wasYoutubeLiked = new PrefBool("wasYoutubeLiked", Pref.MergeType.Local, false, false);
		wasInstagramLiked = new PrefBool("wasInstagramLiked", Pref.MergeType.Local, false, false);
		wasRateMade = new PrefBool("wasRateMade", Pref.MergeType.Local, false, false);
		showRateUs = new PrefBool("showRateUs", Pref.MergeType.Local, true, false);
		rateUsShowed = new PrefBool("rateUsShowed", Pref.MergeType.Local, false, false);
		firstScenarioGame = new PrefBoolArray("firstScenarioGame", Pref.MergeType.Local, false, maxRestaurants, false);
        firstScenarioOpen = new PrefBoolArray("firstScenarioOpen", Pref.MergeType.Local, true, maxRestaurants, false);
        rateUsPopupPanel = new PrefInt("rateUsPopupPanel", Pref.MergeType.Local, -1, false);
		rateUsPopupState = new PrefInt("rateUsPopupState", Pref.MergeType.Local, 0, false);
		rateUsPopupShowed = new PrefInt("rateUsPopupShowed", Pref.MergeType.Local, 0, false);
		#region QUESTS
		// Each group below is a PrefParent registered with SaveCentral, with a child int "s"
		// created against the parent's key. When "s" still holds its -1 default it is set to 1
		// before being registered, so a fresh save starts with 1.
		pref_parent = new PrefParent("activeQuests", false, string.Empty, false);
		SaveCentral.AddPref(pref_parent);
		_pint = new PrefInt("s", Pref.MergeType.Greater, -1, true, pref_parent.key);
		if(_pint.content == -1){
			_pint.SetValue(1);
		}
		pref_parent.Register(_pint);
		// Three active quest slots. Each gets a child PrefParent named "0", "1" or "2" holding
		// that slot's prefs, and a new QuestInstance in QuestController.instance.activeQuests
		// takes references to the same pref objects.
		for(int i=0;i<3;i++){
			PrefParent p_q = new PrefParent(i.ToString(), false, string.Empty, false);
			pref_parent.Register(p_q);
			PrefInt index = new PrefInt("index", Pref.MergeType.Local, -1, false);
			QuestController.instance.activeQuests[i] = new QuestController.QuestInstance();
			QuestController.instance.activeQuests[i].index = index;
			PrefBool ready = new PrefBool("readyToChange", Pref.MergeType.Lower, true, false);
			QuestController.instance.activeQuests[i].readyToChange = ready;
			PrefInt progress = new PrefInt("progress", Pref.MergeType.Greater, 0, false);
			QuestController.instance.activeQuests[i].progress = progress;
			// Assigned to the quest instance but, unlike the other slot prefs, not passed to
			// p_q.Register.
			PrefInt questAttempts = new PrefInt("questAttempts", Pref.MergeType.Greater, 0, false);
			QuestController.instance.activeQuests[i].questAttempts = questAttempts;
			PrefBool claimed = new PrefBool("claimed", Pref.MergeType.Greater, false, false);
			QuestController.instance.activeQuests[i].claimed = claimed;
			PrefInt extraInfo = new PrefInt("extraInfo", Pref.MergeType.Local, -1, false);
			QuestController.instance.activeQuests[i].extraInfo = extraInfo;
			p_q.Register(index);
			p_q.Register(progress);
			p_q.Register(claimed);
			p_q.Register(extraInfo);
			p_q.Register(ready);
		}
		pref_parent = new PrefParent("achievements", false, string.Empty, false);
		SaveCentral.AddPref(pref_parent);
		_pint = new PrefInt("s", Pref.MergeType.Greater, -1, true, pref_parent.key);
		if(_pint.content == -1){
			_pint.SetValue(1);
		}
		pref_parent.Register(_pint);
		// One child parent per achievement, named by the achievement id rather than its position,
		// while pos records the list index i.
		for(int i=0;i<QuestController.achievements.Count;i++){
			PrefParent p_a = new PrefParent("achievement_" + QuestController.achievements[i].id, false, string.Empty, false);
			pref_parent.Register(p_a);
			PrefInt progress = new PrefInt("progress", Pref.MergeType.Greater, 0, false);
			QuestController.achievements[i].progression = progress;
			PrefInt claimStatus = new PrefInt("claimedStatus", Pref.MergeType.Greater, 0, false);
			QuestController.achievements[i].claimedStatus = claimStatus;
			p_a.Register(progress);
			p_a.Register(claimStatus);
			QuestController.achievements[i].pos = i;
		}

		pref_parent = new PrefParent("tutorialQuests", false, string.Empty, false);
		SaveCentral.AddPref(pref_parent);
		_pint = new PrefInt("s", Pref.MergeType.Greater, -1, true, pref_parent.key);
		if(_pint.content == -1){
			_pint.SetValue(1);
		}
		pref_parent.Register(_pint);
		// Tutorial quest prefs are registered directly on the group parent. Each key carries the
		// quest id as a suffix, so the four prefs of every quest stay distinct within the same
		// parent.
		for(int i=0;i<QuestController.instance.questsTutorial.Length;i++){
			PrefBool claimed = new PrefBool("tutorialQuests_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, false, false);
			QuestController.instance.questsTutorial[i].claimed = claimed;
			pref_parent.Register(claimed);
			PrefInt progress = new PrefInt("tutorialQuestsProgress_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, 0, false);
			QuestController.instance.questsTutorial[i].progress = progress;
			pref_parent.Register(progress);
			PrefInt questAttempt = new PrefInt("tutorialQuestsQuestAttempts_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, 0, false);
			QuestController.instance.questsTutorial[i].questAttempts = questAttempt;
			pref_parent.Register(questAttempt);
			PrefInt prize = new PrefInt("tutorialQuestsPrize_" + QuestController.instance.questsTutorial[i].id, Pref.MergeType.Greater, 0, false);
			QuestController.instance.questsTutorial[i].prize = prize;
			pref_parent.Register(prize);
		}
		#endregion QUESTS
		pref_parent = new PrefParent("unlockedZoneIngredientsPref", false, string.Empty, false);
		SaveCentral.AddPref(pref_parent);
		_pint = new PrefInt("s", Pref.MergeType.Greater, -1, true, pref_parent.key);
		if(_pint.content == -1){
			_pint.SetValue(1);
		}
		pref_parent.Register(_pint);
		// One seven-slot int array per scenario, with the count taken from scenarioPrices.Length.
		// UpdateData writes into these slots.
		unlockedZoneIngredients = new PrefIntArray[scenarioPrices.Length];
		for(int i=0;i<unlockedZoneIngredients.Length;i++){
			unlockedZoneIngredients[i] = new PrefIntArray("unlockedZoneIngredients_" + i, Pref.MergeType.Greater, 0, 7, false);
			pref_parent.Register(unlockedZoneIngredients[i]);
		}
		// Fourteen slots, matching the highest index, 13, that UpdateData sets.
		unlockedShakeState = new PrefIntArray("unlockedShakeState", Pref.MergeType.Greater, 0, 14);
		SaveCentral.AddPref(unlockedShakeState);
		// zonesLevel and zonesActualXP each keep one entry per scenario, like
		// unlockedZoneIngredients.
		zonesLevel = new PrefIntArray("zonesLevel", Pref.MergeType.Greater, 0, scenarioPrices.Length);
		SaveCentral.AddPref(zonesLevel);
		zonesActualXP = new PrefIntArray("zonesActualXP", Pref.MergeType.Greater, 0, scenarioPrices.Length);
		SaveCentral.AddPref(zonesActualXP);
	}
	/// <summary>
	/// Converts a restaurant index into a global chef index. For example, restaurant 2 with
	/// equipped slot 1 gives 2 * 4 + 1 = 9. The equipped value is expected to stay within 0 to 3,
	/// so the result lands inside that restaurant's row.
	/// </summary>
	public static int GetChef(int _restaurant){
		return _restaurant * chefsPerRestaurant + chefsEquipped.prefs[_restaurant].content;
	}
	/// <summary>
	/// Sets the unlock flag to 1 for every claimed tutorial quest. It only ever sets flags and
	/// never clears them, so running it again has the same result. It requires LoadPrefs to have
	/// wired the tutorial quests and the unlock arrays first.
	/// </summary>
	public static void UpdateData(){
		List<int> claimed_ids = new List<int>();
		for(int i=0;i<QuestController.instance.questsTutorial.Length;i++){
			if(QuestController.instance.questsTutorial[i].claimed.content){
				claimed_ids.Add(QuestController.instance.questsTutorial[i].id);
			}
		}
		for(int i=0;i<claimed_ids.Count;i++){
			// Claimed ids not listed here are ignored. Each zone's seven consecutive ids map to
			// slots 0, 1, 2, 5, 3, 6, 4 in that order, so the slot index does not simply follow
			// the id. For example, id 27 sets slot 5 of zone 1. Only zones 0 to 5 are reachable
			// from here.
			switch(claimed_ids[i]){
			case 4:		unlockedZoneIngredients[0].prefs[0].SetValue(1); break;
			case 5:		unlockedZoneIngredients[0].prefs[1].SetValue(1); break;
			case 10:		unlockedZoneIngredients[0].prefs[2].SetValue(1); break;
			case 12:		unlockedZoneIngredients[0].prefs[5].SetValue(1); break;
			case 13:		unlockedZoneIngredients[0].prefs[3].SetValue(1); break;
			case 15:		unlockedZoneIngredients[0].prefs[6].SetValue(1); break;
			case 16:		unlockedZoneIngredients[0].prefs[4].SetValue(1); break;
			case 24:		unlockedZoneIngredients[1].prefs[0].SetValue(1); break;
			case 25:		unlockedZoneIngredients[1].prefs[1].SetValue(1); break;
			case 26:		unlockedZoneIngredients[1].prefs[2].SetValue(1); break;
			case 27:		unlockedZoneIngredients[1].prefs[5].SetValue(1); break;
			case 28:		unlockedZoneIngredients[1].prefs[3].SetValue(1); break;
			case 29:		unlockedZoneIngredients[1].prefs[6].SetValue(1); break;
			case 30:		unlockedZoneIngredients[1].prefs[4].SetValue(1); break;
			case 31:		unlockedZoneIngredients[2].prefs[0].SetValue(1); break;
			case 32:		unlockedZoneIngredients[2].prefs[1].SetValue(1); break;
			case 33:		unlockedZoneIngredients[2].prefs[2].SetValue(1); break;
			case 34:		unlockedZoneIngredients[2].prefs[5].SetValue(1); break;
			case 35:		unlockedZoneIngredients[2].prefs[3].SetValue(1); break;
			case 36:		unlockedZoneIngredients[2].prefs[6].SetValue(1); break;
			case 37:		unlockedZoneIngredients[2].prefs[4].SetValue(1); break;
			case 38:		unlockedZoneIngredients[3].prefs[0].SetValue(1); break;
			case 39:		unlockedZoneIngredients[3].prefs[1].SetValue(1); break;
			case 40:		unlockedZoneIngredients[3].prefs[2].SetValue(1); break;
			case 41:		unlockedZoneIngredients[3].prefs[5].SetValue(1); break;
			case 42:		unlockedZoneIngredients[3].prefs[3].SetValue(1); break;
			case 43:		unlockedZoneIngredients[3].prefs[6].SetValue(1); break;
			case 44:		unlockedZoneIngredients[3].prefs[4].SetValue(1); break;
			case 45:		unlockedZoneIngredients[4].prefs[0].SetValue(1); break;
			case 46:		unlockedZoneIngredients[4].prefs[1].SetValue(1); break;
			case 47:		unlockedZoneIngredients[4].prefs[2].SetValue(1); break;
			case 48:		unlockedZoneIngredients[4].prefs[5].SetValue(1); break;
			case 49:		unlockedZoneIngredients[4].prefs[3].SetValue(1); break;
			case 50:		unlockedZoneIngredients[4].prefs[6].SetValue(1); break;
			case 51:		unlockedZoneIngredients[4].prefs[4].SetValue(1); break;
			case 58:		unlockedZoneIngredients[5].prefs[0].SetValue(1); break;
			case 59:		unlockedZoneIngredients[5].prefs[1].SetValue(1); break;
			case 60:		unlockedZoneIngredients[5].prefs[2].SetValue(1); break;
			case 61:		unlockedZoneIngredients[5].prefs[5].SetValue(1); break;
			case 62:		unlockedZoneIngredients[5].prefs[3].SetValue(1); break;
			case 63:		unlockedZoneIngredients[5].prefs[6].SetValue(1); break;
			case 64:		unlockedZoneIngredients[5].prefs[4].SetValue(1); break;
			// Shake unlocks use ids outside the zone ranges. Ids 17 to 23 each set shake slot 0
			// together with one of slots 5 to 11, so claiming id 20 sets slots 0 and 8.
			case 56:		unlockedShakeState.prefs[0].SetValue(1); break;
			case 6:		unlockedShakeState.prefs[1].SetValue(1); break;
			case 7:		unlockedShakeState.prefs[2].SetValue(1); break;
			case 8:		unlockedShakeState.prefs[3].SetValue(1); break;
			case 9:		unlockedShakeState.prefs[4].SetValue(1); break;
			case 17:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[5].SetValue(1); break;
			case 18:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[6].SetValue(1); break;
			case 19:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[7].SetValue(1); break;
			case 20:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[8].SetValue(1); break;
			case 21:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[9].SetValue(1); break;
			case 22:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[10].SetValue(1); break;
			case 23:		unlockedShakeState.prefs[0].SetValue(1); unlockedShakeState.prefs[11].SetValue(1); break;
			case 14:		unlockedShakeState.prefs[12].SetValue(1); break;
			case 11:		unlockedShakeState.prefs[13].SetValue(1); break;
			}
		}
	}
}
