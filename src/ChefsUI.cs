/*
 * Each instance drives one chef slot in a per-restaurant selection grid. At Awake, a slot
 * registers itself in a shared static array under its index, so RefreshAll can redraw every slot
 * for a scenario. Refresh finds the global chef for a slot as scenario times chefsPerRestaurant
 * plus index. It rebuilds the character preview only when the scenario changes, then sets the
 * background and icons for the locked, equipped or available state. Click equips an unlocked chef
 * or opens the unlock popup for a locked one, then refreshes all slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChefsUI : MonoBehaviour {

	public static ChefsUI[] instances;
	public int index;
	public Text tname;
	public Text qty;
	public Transform characterParent;
	public Image background;
	public Sprite normalBackground;
	public Sprite lockedBackground;
	public Sprite selectedBackground;
	public SpriteRenderer lockIcon;
	public Image heartIcon;
	public Image selectedIcon;
	public GameObject selectButton;
	public Image notified;

	GameObject chef;
	int lastScenarioLoaded = -1;

	private void Awake()
	{
		// The first slot to wake creates the array with chefsPerRestaurant entries. Each slot's
		// index must be unique and below that size, or one slot overwrites another or the store
		// throws.
		if(instances == null)instances = new ChefsUI[GeneralStats.chefsPerRestaurant];
		instances[index] = this;
	}

	static public void RefreshAll(int _scenario){
		foreach(ChefsUI chefUI in instances){
			chefUI.Refresh(_scenario);
		}
	}

	public void Click(){
		if(MainMenuController.instance.ReadyBottomPanel()){
			MelvovexAudio.WEvent("button");
			
			// For example, with 4 chefs per restaurant, scenario content 2 and slot 1 give chef 2
			// * 4 + 1 = 9.
			int chefIndex = GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + index;

			if(GeneralStats.chefs[chefIndex].Unlocked()){

				GeneralStats.chefs[chefIndex].SetNew(false);

				// The stored value is the slot index, not the global chef index. Refresh compares
				// it against the slot's index.
				GeneralStats.chefsEquipped.prefs[MainMenuController.instance.ActualSelectedChef().index].SetValue(index, false);
				
				MainMenuController.instance.ChangedChef(MainMenuController.instance.ActualSelectedChef().index);
			}
			else{
				GameControl.instance.chefPopup.PrepareForSkin(chefIndex);
			}

			RefreshAll(GeneralStats.actualScenario.content);
		}
	}

	public void Refresh(int _scenario){

		int chIndex = _scenario * GeneralStats.chefsPerRestaurant + index;

		// Name, progress text and the preview are rebuilt only on a scenario change. Because
		// lastScenarioLoaded starts at -1, the first Refresh always builds them.
		if(_scenario != lastScenarioLoaded){
			if(chef != null)Destroy(chef);

			tname.text = GeneralStats.chefs[chIndex].Name();
			qty.text = GeneralStats.chefs[chIndex].Progress().ToString() + "/" + GeneralStats.chefs[chIndex].MaxProgress().ToString();

			chef = Object.Instantiate(GameControl.instance.characterPrefs[chIndex]);
			chef.transform.parent = characterParent;
			chef.transform.localScale = Vector3.one;
			chef.transform.localPosition = Vector3.zero;
			ChefController chefController = chef.GetComponent<ChefController>();
			chefController.SetLayerSoft("InGameInterfaceSpriteRenderers");
			chefController.ResetExpression();
			chefController.SetLocked(false);
		}

		Chef ch = GeneralStats.chefs[chIndex];
		if(ch.Unlocked()){
			// A slot counts as selected when the slot index stored for the current chef equals
			// this slot's index.
			if(GeneralStats.chefsEquipped.prefs[GameControl.instance.chef.index].content == index){
				background.sprite = selectedBackground;
				lockIcon.enabled = false;
				qty.enabled = false;
				heartIcon.enabled = false;
				if(selectButton.activeSelf)selectButton.SetActive(false);
				selectedIcon.enabled = true;
				notified.enabled = false;
			}else{
				background.sprite = normalBackground;
				lockIcon.enabled = false;
				qty.enabled = false;
				heartIcon.enabled = false;
				if(!selectButton.activeSelf)selectButton.SetActive(true);
				selectedIcon.enabled = false;
				notified.enabled = ch.NewChef();
			}
		}else{
			background.sprite = lockedBackground;
			lockIcon.enabled = true;
			qty.enabled = true;
			heartIcon.enabled = true;
			if(selectButton.activeSelf)selectButton.SetActive(false);
			selectedIcon.enabled = false;
			notified.enabled = false;
		}
	}



}
