/*
 * Runs the store screen. Initialize refreshes the daily offers, fills the skin panel, hides the
 * banner once every restaurant is unlocked, and writes the free pack labels. The free packs pay
 * out only when a rewarded video reports success: PackA grants hard coins through PubliCallback,
 * and packcoins grants soft coins through PackB. OnEnable hides the shared coin counter, and Close
 * restores it and refreshes the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Belnoren;

public class StoreController : UI_Backable {

	public Text freePackACoins;
    public GameObject noAdtext;
    public GameObject freePackAButton;
	public GameObject adsMessage;
	public Image freePackACheck;
	public Image freePackANotif;
    public Text freePackBCoins;
	public GameObject freePackBButton;
	public Image freePackBCheck;
	public Image freePackBNotif;


	public Text[] coinsQty;
	public Text[] coinsPrice;
	public Text[] hardCoinsQty;
	public Text[] hardCoinsPrice;
	public GameObject banner;
	public Text bannerPrice;
	public CoinsController coinsController;
	public RectTransform storeRect;
	public Text bannerRealPrice;


	public SpriteRenderer body;
	public SpriteRenderer back;
	public SpriteRenderer front;
	public SpriteRenderer behindEyes;
	public SpriteRenderer[] hands;
	public Text skinPrice;
	public Image skinCheck;

	public GameObject skinBuyButton;
	public GameObject skinPanel;

	public GameObject[] offerObjects;

	public GameObject unlockAllButton;

	

	int packAQty = 5;

	float bigRectHeight = -1f;

	/// <summary>
	/// These are the defaults for server variables packBQtys_0 to packBQtys_2. The property below
	/// builds the array on first access and returns that same cached array afterwards.
	/// </summary>
	static int[] packBQtys_original = new int[3]{50,75,100};
	static ServerInt[] packBQtys_p = null;
	public static ServerInt[] packBQtys
	{
		get 
		{
			if (packBQtys_p == null) 
			{
				packBQtys_p =  new ServerInt[packBQtys_original.Length];
				for (int i = 0; i < packBQtys_p.Length; ++i) 
				{
					packBQtys_p[i] = ServerConfigs.GetVar("packBQtys_"+i.ToString(),packBQtys_original[i],ServerConfigs.ProviderType.Any);
				}
			}
			return packBQtys_p;
		}
	}

	/// <summary>
	/// This is fetched once from the server config with a default of 20, then cached.
	/// </summary>
	static ServerInt skinPriceQty_p = null;
	public static ServerInt skinPriceQty
	{
		get 
		{
			if (skinPriceQty_p == null) 
			{
				skinPriceQty_p = ServerConfigs.GetVar("skinPriceQty",20,ServerConfigs.ProviderType.Any);
			}
			return skinPriceQty_p;
		}
	}

	public static StoreController instance;

	/// <summary>
	/// The static instance is set only here, so it stays null until SoftInit has run.
	/// </summary>
	public void SoftInit()
	{
		instance = this;
	}

	void OnEnable()
	{
		GameControl.instance.coinsController.gameObject.SetActive (false);
		coinsController.Initialize ("StoreOptions",1);
	}



	/// <summary>
	/// Offers reset when the stored day differs from today, when no pack B amount has been chosen
	/// yet (-1), or when forced. A new pack B index is drawn from 0 to Length-1, with the current
	/// one passed in a set. The offered skin is a random locked normal skin, or -1 when none is
	/// left, which RefreshSkinPanel treats as hiding the panel.
	/// </summary>
	public void CheckDailyStore(bool force = false)
	{
		if ((GeneralStats.lastSessionDay.content != Tools.NowDays() || GeneralStats.packBselected.content == -1)||force) 
		{
			GeneralStats.packAAvailable.SetValue(true,false);
			GeneralStats.packBAvailable.SetValue(true,false);
			GeneralStats.lastSessionDay.SetValue(Tools.NowDays(),false);

			GeneralStats.packBselected.SetValue(GameControl.GiveMeANumber (0,packBQtys.Length-1,new HashSet<int> (){GeneralStats.packBselected.content},null),false);

			List<int> available = QuestController.instance.GetLockedNormalSkins ();

			if (available.Count != 0) 
				GeneralStats.storeSkin.SetValue(available[UnityEngine.Random.Range(0,available.Count)],false);
			else
				GeneralStats.storeSkin.SetValue(-1,false);
		}
	}

	public void Initialize(bool forceReset = false)
	{
		CheckDailyStore (forceReset);
		RefreshSkinPanel ();

		// The -1 sentinel captures the original height only once, so repeated calls always shrink
		// from it. For a height of 1200, the result is 817 each time instead of shrinking further
		// on every call.
		if (bigRectHeight < 0f) {
			bigRectHeight = storeRect.rect.height;
		}


		bool somethingLocked = false;

		// The banner is hidden only when no restaurant entry is false.
		for (int i = 0; i < GeneralStats.unlockedRestaurants.prefs.Length; ++i) {
			if (GeneralStats.unlockedRestaurants.prefs [i].content == false)
				somethingLocked = true;
		}

		if (!somethingLocked) {
			banner.SetActive (false);
			storeRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, bigRectHeight - 383f);
		}
		
		coinsController.SoftRefresh ();


		freePackACoins.text = packAQty+" "+Localization.GetText("store_menu",2);
		// packBselected is used as an index into packBQtys; CheckDailyStore above keeps it between
		// 0 and Length-1.
		freePackBCoins.text = packBQtys[GeneralStats.packBselected.content].content + " "+Localization.GetText("store_menu",1);
	}

	public void RefreshSkinPanel()
	{
		if (GeneralStats.storeSkin.content < 0) {
			if (skinPanel.activeSelf)
				skinPanel.SetActive (false);
		}
		else
		{
			if (!skinPanel.activeSelf)
				skinPanel.SetActive (true);
			
			int skin = GeneralStats.storeSkin.content;

			body.sprite = SkinsController.instance.skinsBodiesDictionary[skin];
			back.sprite = SkinsController.instance.skinsBackDictionary[skin];
			front.sprite = SkinsController.instance.skinsFrontDictionary[skin];
			behindEyes.sprite = SkinsController.instance.skinsBehindEyesDictionary[skin];

			// Both hands use the same arm sprite.
			hands[0].sprite = SkinsController.instance.skinsArmsDictionary[skin];
			hands[1].sprite = SkinsController.instance.skinsArmsDictionary[skin];
			
			// An owned skin shows the check mark and no buy button; otherwise the price is shown.
			if (GeneralStats.skinsUnlocked.prefs[skin].content)
			{
				if (skinBuyButton.activeSelf) 
					skinBuyButton.SetActive (false);

				skinCheck.enabled = true;
			}
			else
			{
				if (!skinBuyButton.activeSelf) 
					skinBuyButton.SetActive (true);

				skinCheck.enabled = false;
				RefreshSkinPrice();
			}
		}
	}

	public void RefreshSkinPrice()
	{
		skinPrice.text = string.Empty+skinPriceQty.content;
        // The price turns red when the hard coin balance is below it.
        skinPrice.color = GeneralStats.hardCoins.content < skinPriceQty.content ? Color.red : Color.white;
	}

	public void SkinButton()
	{
		int skinId = GeneralStats.storeSkin.content;

		if (skinId >= 0)
		{
			// This only opens the purchase popup; no coins are spent in this method.
			if (!GeneralStats.skinsUnlocked.prefs[skinId].content)
			{
				MelvovexAudio.WEvent("button",0f,1f,1f);
				MelvovexAudio.WEvent("popup",0f,1f,1f);
				
				SkinsController.instance.popup.PrepareForStoreSkin(skinId);
			}
		}
	}

    public void PackA()
    {
        ASCSDKInterface.Instance.Init();

        if (ASCSDKInterface.Instance.GetVideoFlag())
        {
            ASCSDKInterface.Instance.ShowVideo();
        }
        else
        {
            noAdtext.SetActive(true);
            // Invoke finds the method by its name string, so renaming disableNoadtext stops the
            // message from hiding.
            Invoke("disableNoadtext", 1);
        }

        // Assigning the handler replaces any earlier one, so whichever of PackA or packcoins ran
        // last decides the reward a successful video grants. Other statuses grant nothing.
        ASCSDKInterface.Instance.OnVideoCallBack = status =>
        {
            if (CallBackStatus.SUCCEED == status)
            {
               PubliCallback();
            }
            else
            {
            }
        };
    }

    private void disableNoadtext()
    {
        noAdtext.SetActive(false);
    }

    /// <summary>
    /// Grants packAQty (5) hard coins, re-checks achievements and animates the coins from the pack
    /// A button. The skin price is refreshed because its red or white colour depends on the hard
    /// coin balance.
    /// </summary>
    public void PubliCallback()
    {
        GeneralStats.AddHardCoins(packAQty);
        QuestController.instance.EvaluateAchievements();
        QuestController.instance.RefreshAchievementsPanel(true);
        coinsController.StartAnim(1, freePackAButton.transform.position, packAQty, false);
        
        RefreshSkinPrice();
    }

    public void packcoins()
    {
        ASCSDKInterface.Instance.Init();

        if (ASCSDKInterface.Instance.GetVideoFlag())
        {
            ASCSDKInterface.Instance.ShowVideo();
        }
        else
        {
            noAdtext.SetActive(true);
            Invoke("disableNoadtext", 1);
        }

        ASCSDKInterface.Instance.OnVideoCallBack = status =>
        {
            if (CallBackStatus.SUCCEED == status)
            {
                PackB();
            }
            else
            {
            }
        };
    }



    public void PackB()
	{
		MelvovexAudio.WEvent("button",0f,1f,1f);
		
		// The amount grows with the daily index: with the defaults, index 2 adds 100 coins.
		GeneralStats.AddCoins(packBQtys[GeneralStats.packBselected.content].content);
		QuestController.instance.EvaluateAchievements();
		QuestController.instance.RefreshAchievementsPanel(true);
		coinsController.StartAnim(0,freePackBButton.transform.position,packBQtys[GeneralStats.packBselected.content].content,false);
		
		RefreshSkinPrice();
	}

	public void BuyHardCoinsPack(int _pack)
	{
		MelvovexAudio.WEvent("button",0f,1f,1f);
	}

	public void BuyScenarioPack()
	{
		MelvovexAudio.WEvent("button",0f,1f,1f);
	}


	/// <summary>
	/// Refreshes the main menu and the shared counters before re-showing the coin counter that
	/// OnEnable hid.
	/// </summary>
	public void Close()
	{
		MelvovexAudio.WEvent("button",0f,1f,1f);

		MainMenuController.instance.RefreshLocked ();
		MainMenuController.instance.EnableButtons ();
		coinsController.FinishAnimation();
		gameObject.SetActive (false);
		GameControl.instance.RefreshCoins ();
		GameControl.instance.RefreshHardCoins ();
		GameControl.instance.RefreshTexts ();
		GameControl.instance.coinsController.gameObject.SetActive (true);
		GameControl.instance.RefreshNotified ();
	}



	public override bool DoBack ()
	{
		Close ();
		return true;
	}

	void Update()
	{
		// PingPong(t*2, 1) rises from 0 to 1 in 0.5 seconds and falls back in 0.5 seconds, so each
		// button pulses between 0.9 and 1.1 scale once per second.
		freePackAButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f,1.1f,Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));
		freePackBButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f,1.1f,Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));

		unlockAllButton.transform.localScale = Vector3.one * Mathf.Lerp(0.9f,1.1f,Mathf.PingPong(Time.timeSinceLevelLoad * 2, 1));
	}
}
