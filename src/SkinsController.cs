/*
 * Turns parallel per-skin arrays into lookups keyed by skin ID and drives the skin menu pages:
 * refreshing text, new badges and equipped state, and scrolling the page swiper to the equipped or
 * first new skin. Menu slots are numbered page × 8 + panel throughout. Since it runs in edit mode,
 * setting refreshPanels makes Update lay every skin into the panels by position. RemoveSkin clears
 * the current chef's equipped skin and refreshes the panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SkinsController : MonoBehaviour
{
    public static SkinsController instance;

	/// <summary>
	/// Skin IDs; entry i pairs with entry i of every other per-skin array, so each of those must be
	/// at least this long.
	/// </summary>
	public int[] skinsIndex;

	public Sprite[] skinsBodies;
    public Sprite[] skinsBack;
    public Sprite[] skinsFront;
	public Sprite[] skinsBehindEyes;
	public Sprite[] skinsArms;

	public bool[] isKigurumi;

	public int[] skinsPrices;
	public bool[] priceIsSoft;

	/// <summary>
	/// Menu slot of each skin; the lookup built from it maps slot to skin ID, the reverse of the
	/// other lookups.
	/// </summary>
	public int[] skinPosition;

	public SkinMenuPage[] menuPages;
	public SkinsPopupController popup;

    public ScreenSwipe pagesController;

	public RateUsPoupup rateUsPopup;

	public Dictionary<int, Sprite> skinsBodiesDictionary;
	public Dictionary<int, Sprite> skinsArmsDictionary;

	public Dictionary<int, Sprite>  skinsBackDictionary;
	public Dictionary<int, Sprite>  skinsFrontDictionary;
	public Dictionary<int, Sprite>  skinsBehindEyesDictionary;
	public Dictionary<int, bool>  isKigurumiDictionary;
	public Dictionary<int, int>  skinsPricesDictionary;
	public Dictionary<int, bool>  priceIsSoftDictionary;
	public Dictionary<int, int>  skinPositionDictionary;

	void Awake ()
    {
        instance = this;
    }

	public void PrepareDictionaries ()
	{
		// Built once; a null bodies lookup means none are built yet. A repeated ID or position
		// makes Add throw.
		if(skinsBodiesDictionary == null)
		{
			skinsBodiesDictionary = new Dictionary<int, Sprite>(skinsIndex.Length);
			skinsBackDictionary = new Dictionary<int, Sprite>(skinsIndex.Length);
			skinsFrontDictionary = new Dictionary<int, Sprite>(skinsIndex.Length);
			skinsBehindEyesDictionary = new Dictionary<int, Sprite>(skinsIndex.Length);
			skinsArmsDictionary = new Dictionary<int, Sprite>(skinsIndex.Length);
			skinsPricesDictionary = new Dictionary<int, int>(skinsIndex.Length);
			priceIsSoftDictionary = new Dictionary<int, bool>(skinsIndex.Length);
			isKigurumiDictionary = new Dictionary<int, bool>(skinsIndex.Length);
			skinPositionDictionary = new Dictionary<int, int>(skinsIndex.Length);

			for (int i = 0; i < skinsIndex.Length; ++i)
			{
				skinsBodiesDictionary.Add(skinsIndex[i], skinsBodies[i]);
				skinsBackDictionary.Add(skinsIndex[i], skinsBack[i]);
				skinsFrontDictionary.Add(skinsIndex[i], skinsFront[i]);
				skinsBehindEyesDictionary.Add(skinsIndex[i], skinsBehindEyes[i]);
				skinsArmsDictionary.Add(skinsIndex[i], skinsArms[i]);
				skinsPricesDictionary.Add(skinsIndex[i], skinsPrices[i]);
				priceIsSoftDictionary.Add(skinsIndex[i], priceIsSoft[i]);
				isKigurumiDictionary.Add(skinsIndex[i], isKigurumi[i]);
				// Keyed by position with the ID as value, unlike the lines above.
				skinPositionDictionary.Add(skinPosition[i], skinsIndex[i]);
			}
		}
	}

	public void Initialize ()
	{
		PrepareDictionaries();
		RefreshPanels();
	}

	public void RefreshPanelsText ()
	{
		popup.RefreshText();

		for (int i = 0; i < menuPages.Length; ++i)
		{
			for (int j = 0; j < menuPages[i].panels.Length; ++j)
			{
				menuPages[i].panels[j].RefreshText();
			}
		}
	}

	public void RefreshPanelsNewState()
    {
        for (int i = 0; i < menuPages.Length; ++i)
        {
            for (int j = 0; j < menuPages[i].panels.Length; ++j)
            {
                menuPages[i].panels[j].RefreshNew();
            }
        }            
    }

    //Look for equipped skin and it's page and scroll there
    //Also return equipped skin to close popup properly
    public int RefreshPanels ()
	{
		//Include null with -1 as default value
		int foundIndex = -1;

		for (int i = 0; i < menuPages.Length; ++i)
		{
			for (int j = 0; j < menuPages[i].panels.Length; ++j)
			{
				// RefreshState returns true for the equipped panel; if several do, the last one
				// wins.
				if (menuPages[i].panels[j].RefreshState())
				{
					// Example: page 1, panel 3 gives index 11, and 11 / 8 leads back to page 1.
					foundIndex = (i * 8) + j;
				}
			}
		}

		int page = 0;

		// With nothing found, foundIndex stays -1 and integer division toward zero gives page 0.
		page = foundIndex / 8;

        pagesController.GoToScreen(page);

        return foundIndex;
	}

    public void CheckNew ()
    {
        int foundIndex = -1;

        for(int i = 0; i < menuPages.Length; ++i)
        {
            for (int j = 0; j < menuPages[i].panels.Length; ++j)
            {
                // Picks the first active panel with a real skin ID whose new-unlock flag is set;
                // skinID indexes newSkinsUnlocked.prefs directly.
                if (foundIndex == -1 && menuPages[i].panels[j].gameObject.activeSelf && menuPages[i].panels[j].skinID >= 0 && GeneralStats.newSkinsUnlocked.prefs[menuPages[i].panels[j].skinID].content)
                {
                    foundIndex = (i * 8) + j;
                }
            }
        }
        

        // Without a new skin, the current page is left as it is.
        if(foundIndex != -1)
        {
            int page = 0;

            page = foundIndex / 8;

            pagesController.GoToScreen(page);
        }

	}

	/// <summary>
	/// Linear search for a skin ID's array position, or -1 when absent.
	/// </summary>
	public int FindIndexForID(int id)
	{
		for(int i = 0; i < skinsIndex.Length; ++i)
		{
            if(skinsIndex[i] == id)
			{
                return i;
            }
        }

        return -1;
    }

	/// <summary>
	/// Set it and the next Update fills the panels once and clears it.
	/// </summary>
	public bool refreshPanels = false;

	void Update ()
	{
		if (!refreshPanels)
			return;

		PrepareDictionaries();

		for (int i = 0; i < skinsBodies.Length; ++i)
		{
			if (instance == null)
			{
				instance = this;
			}

			//Set Null
			if (i == 0)
			{
				// Page 0 shows the null panel and hides its last regular panel, so it holds seven
				// skins.
				menuPages[i].nullPanel.SetActive(true);
				menuPages[i].panels[menuPages[i].panels.Length - 1].gameObject.SetActive(false);
			}

			print(i);

			// Positions 0 to 6 fill page 0 panels 0 to 6 and position 7 fills page 1 panel 0;
			// beyond that, position i goes to page (i+1)/8, panel (i+1)%8, so 8 is page 1 panel 1
			// and 15 is page 2 panel 0. Every position up to the last skin must be present in
			// skinPositionDictionary.
			menuPages[i == 7 ? 1 : (i >= 7 ? (i + 1) / 8 : 0)].panels[i != 7 ? (i >= 7 ? (i + 1) % 8 : i) : 0].SetSkin(skinPositionDictionary[i]);
		}

		refreshPanels = false;
	}

	public void RemoveSkin ()
	{
        MelvovexAudio.WEvent("button");

        // Stores -1 in the current chef's equipped slot and shows the chef with no skin parts.
        GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(-1);
		GameControl.instance.chef.SetSkin (null, null, null, null, null, false, -1);

		RefreshPanels ();
	}
}
