/*
 * Shows a popup with one chef. PrepareForSkin spawns the chef prefab at index under chefTransform
 * and fills in its progress text and bar. Close, also reached through the back action, hides both
 * the popup and the shared popup canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChefPopup: UI_Backable
{
    public GameObject popup;

    public GameObject chefTransform;

    public Text progress;
    public Image clientBar;

    private ChefController chef;

    public void PrepareForSkin(int index)
    {
        // The popup is registered only when it goes from hidden to shown, so repeated calls do not
        // register it again.
        if (!popup.activeSelf)
        {
            popup.SetActive(true);
            UI_Backable.Register(this);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        // Any chef from an earlier call is destroyed first, so only one chef sits under
        // chefTransform.
        if(chef != null)
        {
            Destroy(chef.gameObject);
            chef = null;
        }

        chef = GameObject.Instantiate(GameControl.instance.characterPrefs[index]).GetComponent<ChefController>();
        chef.ActivateFire(false);
        chef.SetLocked(false);
        chef.SetLayer("PopupSpriteRenderers");
        chef.gameObject.transform.SetParent(chefTransform.transform);
        chef.transform.localPosition = Vector3.zero;
        chef.transform.localScale = Vector3.one;
        chef.HappyFace();

        // For progress 3 and a maximum of 10, the text reads "3/10" and the bar below is filled to
        // 0.3.
        progress.text = GeneralStats.chefs[index].Progress().ToString() + "/" + GeneralStats.chefs[index].MaxProgress().ToString();
        clientBar.fillAmount = (float)GeneralStats.chefs[index].Progress() / (float)GeneralStats.chefs[index].MaxProgress();
    }

    public override bool DoBack()
    {
        this.Close();
        return true;
    }

    public void Close()
    {
        MelvovexAudio.WEvent("button");

        if (popup.activeSelf)
        {
            popup.SetActive(false);
        }

        GameControl.instance.popupCanvas.SetActive(false);
    }
}
