/*
 * Runs the end-of-match results panel. PrepareFor places the chefs other than the equipped one
 * with their served counts and records which chefs this game unlocked. It also precomputes one
 * bar-fill segment per level gained, plus a final partial segment. EnterPanel and ClosedPopup play
 * the segments in order, each sending hearts from the chefs' counters into the level bar; NextAnim
 * shows the reward for each level-up, and CheckChefs shows one unlock popup per call before
 * EndAnim reveals the continue button. ClosedPopup and ClosedChefPopup are public re-entry points,
 * so animIndex and chefsUnlocked carry progress between calls. A rewarded video passes
 * totalXPgiven to Cooking.ManageXP again through PubliCallback and replays everything with the
 * double icons on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ClienchefsGameOverController : UI_Backable {
	/// <summary>
	/// Assigned in the constructor, so it holds the most recently constructed panel.
	/// </summary>
	public static ClienchefsGameOverController instance;
	public Image levelBar;
	public SpriteRenderer levelIcon;
	public Text levelBarText;
	/// <summary>
	/// These arrays are indexed by shown slot rather than by restaurant slot; clientsDoubleIcon
	/// needs at least as many entries as the three client slots.
	/// </summary>
	public Transform[] clientsContainers;
	public Text[] clientsExp;
	public Image[] clientsDoubleIcon;
	public GameObject videoButton;
	public GameObject continueButton;

	public HeartsController heartsController;

	/// <summary>
	/// These hold the inputs of the last PrepareFor call, so PubliCallback can grant the same
	/// totals again and NextAnim can map finished segments to rewards.
	/// </summary>
	private List<Cooking.Reward> rewards;
	private int initialXP;
	private int[] clientsServed;
	private int totalXPgiven;
	/// <summary>
	/// Spawned chef instances for up to three shown slots; PrepareFor destroys them before spawning
	/// new ones.
	/// </summary>
	private ChefController[] clients = new ChefController[3];

	/// <summary>
	/// heartsScale multiplies the hearts per slot, but heartPercentValue divides by the scaled
	/// total, so it changes how many hearts fly, not how far the bar fills.
	/// </summary>
	public int heartsScale = 1;
	/// <summary>
	/// Slot j's heart animation starts after j * startAnimDelay seconds.
	/// </summary>
	public float startAnimDelay = 0.175f;

	/// <summary>
	/// One bar segment inside a single level: its fill range, the hearts sent from each of the
	/// three slots, and the fill each heart adds.
	/// </summary>
	private struct AnimInfo {
		public float startPercent;
		public float finalPercent;
		public int[] heartsQty;
		public int heartsQtyTotal;
		public float heartPercentValue;
	}

	private List<AnimInfo> lvlAnims;
	/// <summary>
	/// Index of the next segment to play; after ClosedPopup advances it, animIndex - 1 is the
	/// segment that just ran.
	/// </summary>
	private int animIndex;

	/// <summary>
	/// Chef indices that crossed their unlock threshold in this game; CheckChefs consumes them from
	/// the end.
	/// </summary>
	private List<int> chefsUnlocked;

	private bool doubleDone;

	/// <summary>
	/// Set when any reward or chef popup was shown, so EndAnim considers the rate-us prompt only
	/// after one.
	/// </summary>
	private bool rateUs;

	public ClienchefsGameOverController () {
		instance = this;
	}

	/// <summary>
	/// Expects the zone level and XP in GeneralStats to be updated for this game already, and
	/// treats rewards.Count as the number of levels gained; _initialXP is the XP inside the
	/// starting level.
	/// </summary>
	public void PrepareFor(int _initialXP, List<Cooking.Reward> _rewards, int[] _clientsServed, int _totalXPgiven, bool _doubleDone = false) {
		videoButton.SetActive (false);
		continueButton.SetActive (false);

		doubleDone = _doubleDone;

		totalXPgiven = _totalXPgiven;

		rewards = _rewards;
		initialXP = _initialXP;
		clientsServed = _clientsServed;

		levelIcon.sprite = GameControl.instance.actualScenario.experienceIcon;

		// The double icons show only on the replay after the video.
		for (int l = 0; l < clients.Length; l++) {
			if (clients[l] != null) {
				Destroy (clients[l].gameObject);
			}

			clientsDoubleIcon [l].enabled = doubleDone;
		}

		int[] _extraHearts = new int[3];

		int index = 0;
		if (chefsUnlocked == null) {
			chefsUnlocked = new List<int> ();
		}
		chefsUnlocked.Clear ();
		for (int i = 0; i < clientsServed.Length; i++) {
			// The equipped chef is skipped, so index counts shown chefs while i stays the chef's
			// slot in the restaurant.
			if (GeneralStats.chefsEquipped.prefs [MainMenuController.instance.ActualSelectedChef ().index].content != i) {
				// Chefs are stored restaurant by restaurant; for example, scenario 2 with 4 chefs
				// per restaurant and i = 1 gives 9.
				int chefIndex = GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + i;
				clients [index] = Instantiate (GameControl.instance.characterPrefs [chefIndex]).GetComponent<ChefController> ();
				clients [index].ActivateFire (false);
				clients [index].SetLocked (false);
				clients [index].SetLayer ("InGameInterfaceSpriteRenderers");
				clients [index].gameObject.transform.SetParent (clientsContainers [index].transform);
				clients [index].transform.localPosition = Vector3.zero;
				clients [index].transform.localScale = Vector3.one;
				clientsExp [index].text = "+" + clientsServed [i];
				clients[index].SetBlink (true);

				// Each served client becomes one heart in this slot's pool.
				_extraHearts [index] = clientsServed [i];

				// Unlocks only when progress was below the maximum before this game's count was
				// added and the chef counts as unlocked now, meaning the threshold was crossed in
				// this game; main chefs are excluded.
				if (!GeneralStats.chefs [chefIndex].mainChef && GeneralStats.chefs [chefIndex].Progress () - clientsServed [i] < GeneralStats.chefs [chefIndex].MaxProgress () && GeneralStats.chefs [chefIndex].Unlocked ()) {
					GeneralStats.chefs [chefIndex].Unlock ();
					GeneralStats.chefs [chefIndex].SetNew (true);
					chefsUnlocked.Add (chefIndex);
				}
				index++;
			}
		}
			
		// Level before this game; for example, level 3 now with one reward gives 2. The lvlXP
		// index is clamped, and past the table's end the bar shows full and the label is capped at
		// the table length.
		int initLevel = GeneralStats.zonesLevel.prefs [GeneralStats.actualScenario.content].content - rewards.Count;
		float lvlPercent = (float)initialXP / (float)GeneralStats.lvlXP [Mathf.Min (GeneralStats.lvlXP.Length - 1, initLevel)].content;
		if (initLevel >= GeneralStats.lvlXP.Length) {
			lvlPercent = 1;
		}

		levelBar.fillAmount = lvlPercent;
		levelBarText.text = "" + Localization.GetText ("clienchefs", 1) + " " + (initLevel < GeneralStats.lvlXP.Length ? initLevel + 1 : GeneralStats.lvlXP.Length);

		animIndex = 0;
		if (lvlAnims == null) {
			lvlAnims = new List<AnimInfo> ();
		}
		lvlAnims.Clear ();

		// The total hearts across all slots, spent entirely by a segment at the maximum level.
		int heartsLeft = 0;
		for (int i = 0; i < _extraHearts.Length; i++) {
			heartsLeft += _extraHearts [i];
		}

		int auxInitialXP = initialXP;
		// Builds rewards.Count + 1 segments. Example: 7 initial XP, lvlXP[2] = 10, lvlXP[3] = 20,
		// level now 3, one reward, current XP 4, hearts {3,2,2}. Segment 0 fills 0.7→1 with 3
		// hearts at 0.1 each, and segment 1 fills 0→0.2 with 4 hearts at 0.05 each.
		while (lvlAnims.Count <= rewards.Count) {
			AnimInfo info = new AnimInfo ();

			int actualLevel = GeneralStats.zonesLevel.prefs [GeneralStats.actualScenario.content].content - (rewards.Count - lvlAnims.Count);
			info.startPercent = actualLevel < GeneralStats.lvlXP.Length ? (float)auxInitialXP / (float)GeneralStats.lvlXP [Mathf.Min (GeneralStats.lvlXP.Length - 1, actualLevel)].content : 1;
			info.finalPercent = actualLevel >= GeneralStats.lvlXP.Length ? 1 : (rewards.Count <= lvlAnims.Count) ? (float)GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content / (float)GeneralStats.lvlXP [Mathf.Min (GeneralStats.lvlXP.Length - 1, GeneralStats.zonesLevel.prefs [GeneralStats.actualScenario.content].content )].content : 1;

			// XP this segment covers: the level's requirement minus the start for a full level,
			// the current XP minus the start for the last segment, and all remaining hearts at the
			// maximum level.
			int xpLvlAnim = actualLevel >= GeneralStats.lvlXP.Length ? heartsLeft : (rewards.Count <= lvlAnims.Count) ? GeneralStats.zonesActualXP.prefs [GeneralStats.actualScenario.content].content - auxInitialXP : GeneralStats.lvlXP [Mathf.Min (GeneralStats.lvlXP.Length - 1, actualLevel)].content - auxInitialXP;
			int auxXpLvlAnim = xpLvlAnim;
			info.heartsQty = new int[3];

			int slot = 0;
			// Deals one heart per XP point round-robin over the slots, skipping empty ones; the
			// served counts must add up to at least the XP being shown.
			while (auxXpLvlAnim > 0) {
				if (_extraHearts [slot] > 0) {
					heartsLeft--;
					_extraHearts [slot]--;
					info.heartsQty [slot] += heartsScale;
					auxXpLvlAnim--;
				}
				slot = (slot + 1) % _extraHearts.Length;
			}

			info.heartsQtyTotal = info.heartsQty [0] + info.heartsQty [1] + info.heartsQty [2];
			// Fill added per heart; a segment without hearts gets 1.
			info.heartPercentValue = info.heartsQtyTotal <= 0 ? 1 : ((info.finalPercent - info.startPercent) / (info.heartsQtyTotal));

			lvlAnims.Add (info);

			// Only the first segment starts mid-level; later ones start from an empty bar.
			auxInitialXP = 0;
		}
	}

	/// <summary>
	/// index is a shown slot, not a restaurant slot.
	/// </summary>
	public void StartHappy(int index) {
		clients [index].HappyFace ();
	}

	/// <summary>
	/// Activates and registers the panel only when it was hidden, then plays the next segment
	/// through ClosedPopup.
	/// </summary>
	public void EnterPanel() {
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive (true);

			Register (this);
		}

		ClosedPopup();
	}

	/// <summary>
	/// Plays the next pending segment, or moves on to chef unlocks once every segment has run; does
	/// nothing while the panel is hidden.
	/// </summary>
	public void ClosedPopup() {
		if (!this.gameObject.activeSelf) {
			return;
		}

		if (lvlAnims.Count > animIndex) {
			levelBar.fillAmount = lvlAnims[animIndex].startPercent;
			heartsController.ResetBar ();

			int actualLevel = GeneralStats.zonesLevel.prefs [GeneralStats.actualScenario.content].content - (rewards.Count - animIndex);
			levelBarText.text = "" + Localization.GetText ("clienchefs", 1) + " " + (actualLevel < GeneralStats.lvlXP.Length ? actualLevel + 1 : GeneralStats.lvlXP.Length);

			// A segment with hearts advances animIndex and returns without calling NextAnim; an
			// empty segment goes straight to NextAnim.
			if (lvlAnims [animIndex].heartsQtyTotal > 0) {
				for (int j = 0; j < lvlAnims [animIndex].heartsQty.Length; j++) {
					StartCoroutine (heartsController.StartAnim (clientsExp[j].transform.position, lvlAnims[animIndex].heartsQty[j], lvlAnims[animIndex].heartPercentValue, j, j * startAnimDelay));
				}

				animIndex++;
			} else {
				//Play sin anim
				animIndex++;

				NextAnim ();
			}
		} else {
			CheckChefs ();
		}
	}

	public void NextAnim() {
		// Shows the reward for the level-up that ended segment animIndex - 1. The last segment has
		// no reward: with one reward, animIndex 2 fails this check and goes to CheckChefs.
		// Ingredient and extra indices not listed below show no popup.
		if ((rewards.Count > (animIndex - 1))) {
			rateUs = true;

			switch (rewards [(animIndex - 1)].type) {
			case 0:
				//Ingredients
				switch (rewards [(animIndex - 1)].index) {
				case 3:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForIngredient (6, GeneralStats.actualScenario.content);
					break;
				case 4:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForIngredient (4, GeneralStats.actualScenario.content);
					break;
				case 5:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForIngredient (3, GeneralStats.actualScenario.content);
					break;
				case 24:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForIngredient (2, GeneralStats.actualScenario.content);
					break;
				case 25:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForIngredient (5, GeneralStats.actualScenario.content);
					break;
				case 26:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForIngredient (8, GeneralStats.actualScenario.content);
					break;
				}
				break;
			case 1:
				//Extras
				switch (rewards [(animIndex - 1)].index) {
				case 1:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForExtra (1, GeneralStats.actualScenario.content);
					break;
				case 0:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForExtra (0, GeneralStats.actualScenario.content);
					break;
				case 2:
					MelvovexAudio.WEvent ("wee");
					ConfetiController.instance.Play ();
					QuestController.instance.ingredientPopup.PreparePopupForExtra (2, GeneralStats.actualScenario.content);
					break;
				}
				break;		
			case 2:
				//Shake
				MelvovexAudio.WEvent ("wee");
				ConfetiController.instance.Play ();
				QuestController.instance.ingredientPopup.PreparePopupForShake (Cooking.milestonesShake [rewards [(animIndex - 1)].index], rewards [(animIndex - 1)].sirup, rewards [(animIndex - 1)].cream, rewards [(animIndex - 1)].index);
				break;
			case 3:
				//Money
				QuestController.instance.coinsPopup.PrepareFor (!rewards [(animIndex - 1)].gems, rewards [(animIndex - 1)].qty);
				break;
			}
		} else {
			CheckChefs ();
		}
	}

	public void ClosedChefPopup() {
		CheckChefs ();
	}

	/// <summary>
	/// Shows one unlock popup per call, taking the last entry first; ClosedChefPopup calls back
	/// here until the list is empty, then EndAnim runs.
	/// </summary>
	public void CheckChefs() {
		if (chefsUnlocked.Count > 0) {
			rateUs = true;

			MelvovexAudio.WEvent ("wee");
			ConfetiController.instance.Play ();
			QuestController.instance.skinPopup.PrepareForChef (chefsUnlocked [chefsUnlocked.Count - 1], null);
			chefsUnlocked.RemoveAt (chefsUnlocked.Count - 1);
		} else {
			EndAnim ();
		}
	}

	private void EndAnim() {
		if (rateUs) {
			rateUs = false;
			// Rate-us is offered only after a popup in this run, with at least two claimed chests,
			// the prompt enabled and not yet shown.
			if (GeneralStats.claimedChests.content >= 2 && GeneralStats.showRateUs.content && !GeneralStats.rateUsShowed.content) {
				SkinsController.instance.rateUsPopup.Prepare (true, "newChef");
			}
		}

		continueButton.SetActive (true);
	}

	public void Back() {
		GameControl.instance.ExitClienchefsPanel ();

		// The first finished game only sets the flag; later exits may show an interstitial.
		if (!GeneralStats.firstGameDone.content) {
			GeneralStats.firstGameDone.SetValue (true);
		} else {
			if (Belnoren.Publi.ShowInterstitial ()) {
			}
		}
	}

	public override bool DoBack() {
		// Back acts only once continue is visible and returns false while the animation runs.
		if (continueButton.activeSelf) {
			Back ();
			return true;
		}
		return false;
	}

	private void Update() {
		// PingPong over timeSinceLevelLoad * 2 makes a full 0.9→1.1→0.9 scale cycle every second.
		videoButton.transform.localScale = Vector3.one * Mathf.Lerp (0.9f, 1.1f, Mathf.PingPong (Time.timeSinceLevelLoad * 2f, 1f));
	}

	public void Video() {
		if (Belnoren.Publi.ready) {
			// PubliCallback is passed for the reward; the other two callbacks raise a veil with a
			// 5-second timer and remove it.
			Belnoren.Publi.ShowRewardedAd (PubliCallback, () => {
				Veil.instance.ActiveVeilWithTimer (5f);
			}, () => {
				Veil.instance.DisableVeil ();
			});
		}
	}

	public void PubliCallback() {
		// XP is read before ManageXP so the replayed bar starts where the first run ended.
		// Progress here is added for every served slot, including the equipped chef's, before
		// PrepareFor rebuilds with double icons and EnterPanel replays.
		int xp = GeneralStats.zonesActualXP.prefs[GeneralStats.actualScenario.content].content;
		List<Cooking.Reward> rewards;

		Cooking.instance.ManageXP(totalXPgiven, out rewards);

		for (int i = 0; i < clientsServed.Length; i++) {
			GeneralStats.chefs[GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + i].AddProgress(clientsServed[i]);
		}
		ChefsUI.RefreshAll (GeneralStats.actualScenario.content);

		PrepareFor (xp, rewards, clientsServed, totalXPgiven, true);
		EnterPanel ();
	}
}
