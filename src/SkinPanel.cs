/*
 * Displays one skin slot in the skins menu. SetSkin stores skinID and calls Refresh, which loads
 * the slot's sprites from the SkinsController dictionaries. RefreshState then styles the slot as
 * unlocked (white tint, tick when the current chef wears it) or locked (tinted, with a price
 * button). RefreshText updates only the price, Button equips the skin or opens the purchase popup,
 * and Update pulses the button while the parpadeo flag is set. Every method reads skinID as an
 * index, so SetSkin must run before the refresh and button calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPanel : MonoBehaviour
{
    public SpriteRenderer body;
    public SpriteRenderer back;
    public SpriteRenderer front;
    public SpriteRenderer behindEyes;
    public SpriteRenderer[] hands;

    /// <summary>
    /// Index into the GeneralStats prefs arrays and the SkinsController dictionaries; RefreshText
    /// is the only method that checks it for a negative value.
    /// </summary>
    public int skinID;
    public Color skinLockedColor;
    
    public SpriteRenderer maniqui;
    public Color maniquiNormalColor;
    public Color maniquiLockedColor;
    public Image background;
    public Sprite normalBackground;
    public Sprite lockedBackground;
    public Image tick;
    public Image greenEdge;
    public Image buttonBackground;
    public Sprite buttonBackgroundMoney;
    public Sprite buttonBackgroundFree;
    public Text price;
    public GameObject currency;
    public Image currencyImage;
    public Sprite currencyNormal;
    public Sprite currencyHard;
    public GameObject buttonCanvas;
    public GameObject button;
    public Image lockImage;
    public Image notifImage;
    public HorizontalLayoutGroup buttonLayout;

    public CanvasGroup canvasGroup;
    
    /// <summary>
    /// Set only by RefreshState; while true, Update animates the scale of buttonBackground.
    /// </summary>
    bool parpadeo;
    
    /// <summary>
    /// Reset to -1 on each locked refresh, then set to skinID when monthToSkinId contains it.
    /// </summary>
    int seasonal = -1;
    
    public void SetSkin(int id)
    {
        skinID = id;
        Refresh();
    }

    public void RefreshNew()
    {
        // Only active panels with an unlocked skin update their badge; locked skins keep whatever
        // state RefreshState left.
        if (gameObject.activeSelf && GeneralStats.skinsUnlocked.prefs[skinID].content)
        {
            notifImage.enabled = GeneralStats.newSkinsUnlocked.prefs[skinID].content;
        }
    }
    
    /// <summary>
    /// Returns true only when the skin is unlocked and equipped by the current chef; an inactive
    /// panel returns false and changes nothing.
    /// </summary>
    public bool RefreshState()
    {
        if (!gameObject.activeSelf)
            return false;
        
        if (GeneralStats.skinsUnlocked.prefs[skinID].content)
        {
            maniqui.color = maniquiNormalColor;
            background.sprite = normalBackground;
            
            body.color = Color.white;
            back.color = Color.white;
            front.color = Color.white;
            foreach (SpriteRenderer s in hands)
            {
                s.color = Color.white;
            }
            // Equipped state is tracked per chef, indexed by chef.index, so the tick follows
            // whichever chef is selected.
            bool equipada = GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].content == skinID;
            
            tick.enabled = equipada;
            greenEdge.enabled = equipada;
            
            if(!buttonCanvas.activeSelf)
                buttonCanvas.SetActive(true);
            if(button.activeSelf)
                button.SetActive(false);
            lockImage.enabled = false;
            notifImage.enabled = GeneralStats.newSkinsUnlocked.prefs[skinID].content;
            parpadeo = false;
            canvasGroup.interactable = true;
            return equipada;
        }
        else
        {
            maniqui.color = maniquiLockedColor;
            background.sprite = lockedBackground;
            
            body.color = skinLockedColor;
            back.color = skinLockedColor;
            front.color = skinLockedColor;
            foreach (SpriteRenderer s in hands)
            {
                s.color = skinLockedColor;
            }
            tick.enabled = false;
            greenEdge.enabled = false;
            notifImage.enabled = false;
            
            // A negative price marks a skin that cannot be bought with coins: it gets the free
            // button sprite, empty price text and a visible button.
            bool tienePrecio = SkinsController.instance.skinsPricesDictionary[skinID] >= 0;
            buttonBackground.sprite = !tienePrecio ? buttonBackgroundFree : buttonBackgroundMoney;
            
            seasonal = -1;
            foreach (int i in SpecialEventController.monthToSkinId)
            {
                if(i == skinID)
                    seasonal = i;
            }
            
            // Concatenating with string.Empty turns the integer price into its text.
            price.text = tienePrecio ? string.Empty + SkinsController.instance.skinsPricesDictionary[skinID] : string.Empty;
            // Red when the balance in the skin's currency is below the price, e.g. a soft price of
            // 500 with 300 coins gives red; otherwise white.
            price.color = (SkinsController.instance.priceIsSoftDictionary[skinID] ? GeneralStats.coins.content : GeneralStats.hardCoins.content) < SkinsController.instance.skinsPricesDictionary[skinID] ? Color.red : Color.white;
            
            // Keeps the button active exactly when there is no price; the check skips a redundant
            // SetActive.
            if(button.activeSelf == tienePrecio)
                button.SetActive(!tienePrecio);
            canvasGroup.interactable = true;
            lockImage.enabled = true;
            // Priced text is right-aligned with 6 left padding; unpriced text is centered with
            // none.
            price.alignment = !tienePrecio ? TextAnchor.MiddleCenter : TextAnchor.MiddleRight;
            buttonLayout.padding.left = tienePrecio ? 6 : 0;
            currencyImage.sprite = SkinsController.instance.priceIsSoftDictionary[skinID] ? currencyNormal : currencyHard;
            
            if(!buttonCanvas.activeSelf)
                buttonCanvas.SetActive(true);

            // Only the locked panel for skin 0 makes its button pulse; another locked skin and
            // unlocking (the branch above) clear it.
            parpadeo = false;
            if (skinID == 0)
            {
                parpadeo = true;
            }
            
            return false;
        }
    }

    /// <summary>
    /// Reapplies only the button sprite and price text and colour, with the same rules as the
    /// locked branch of RefreshState, leaving lock, tick and tint untouched.
    /// </summary>
    public void RefreshText()
    {
        if (skinID < 0)
            return;
        
        bool tienePrecio = SkinsController.instance.skinsPricesDictionary[skinID] >= 0;
        buttonBackground.sprite = !tienePrecio ? buttonBackgroundFree : buttonBackgroundMoney;
            
        price.text = tienePrecio ? string.Empty + SkinsController.instance.skinsPricesDictionary[skinID] : string.Empty;
        price.color = (SkinsController.instance.priceIsSoftDictionary[skinID] ? GeneralStats.coins.content : GeneralStats.hardCoins.content) < SkinsController.instance.skinsPricesDictionary[skinID] ? Color.red : Color.white;
    }
    
    public void Refresh()
    {
        body.sprite = SkinsController.instance.skinsBodiesDictionary[skinID];
        back.sprite = SkinsController.instance.skinsBackDictionary[skinID];
        front.sprite = SkinsController.instance.skinsFrontDictionary[skinID];
        behindEyes.sprite = SkinsController.instance.skinsBehindEyesDictionary[skinID];

        // Both hands share one arm sprite, so hands needs at least two entries.
        hands[0].sprite = SkinsController.instance.skinsArmsDictionary[skinID];
        hands[1].sprite = SkinsController.instance.skinsArmsDictionary[skinID];
    }

    public void Button()
    {
        MelvovexAudio.WEvent("button");
        // The click sound plays even when the bottom panel is not ready and the click is ignored.
        if (MainMenuController.instance.ReadyBottomPanel() == false)
            return;
        if (GeneralStats.skinsUnlocked.prefs[skinID].content)
        {
            // Clears the new badge, stores the choice for the current chef and applies every
            // sprite to the chef; RefreshPanels then lets the other panels drop their ticks.
            GeneralStats.newSkinsUnlocked.prefs[skinID].SetValue(false, false);
            GeneralStats.skinsEquipped.prefs[GameControl.instance.chef.index].SetValue(skinID);
            GameControl.instance.chef.SetSkin(SkinsController.instance.skinsBodiesDictionary[skinID],  SkinsController.instance.skinsArmsDictionary[skinID], SkinsController.instance.skinsBackDictionary[skinID], SkinsController.instance.skinsFrontDictionary[skinID], SkinsController.instance.skinsBehindEyesDictionary[skinID], SkinsController.instance.isKigurumiDictionary[skinID], skinID);
            SkinsController.instance.RefreshPanels();
        }
        else if (SkinsController.instance.skinsPricesDictionary[skinID] < 0)
        {
            Debug.Log(SkinsController.instance.skinsPricesDictionary[skinID]);
            MelvovexAudio.WEvent("popup");
            // Both locked cases open the same popup, positioned from the slot index that
            // FindIndexForID maps skinID to.
            SkinsController.instance.popup.PrepareForSkin(SkinsController.instance.skinPosition[SkinsController.instance.FindIndexForID(skinID)]);
        }
        else // buy skins
        {
            MelvovexAudio.WEvent("popup");
            SkinsController.instance.popup.PrepareForSkin(SkinsController.instance.skinPosition[SkinsController.instance.FindIndexForID(skinID)]);
        }
    }

    private void Update()
    {
        // PingPong(t*2, 1) rises from 0 to 1 and back once per second, so the scale swings between
        // 0.9 and 1.1; at t = 0.25 it gives 0.5, which is scale 1.0.
        buttonBackground.transform.localScale = Vector3.one * (parpadeo ? Mathf.Lerp(.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1f)) : 1f);
    }
}
