/*
 * Holds one upgrade row's UI references. Its button forwards the row index, set through SetIndex,
 * to UpgradesPanelController.Button.
 */
using UnityEngine.UI;
using UnityEngine;

public class NewUpgradePanel : MonoBehaviour
{
    public Text actualUpgradeInfo, nextUpgradeInfo, finalUpgradeInfo, lvl, price;
    public GameObject button, progressBar;
    public Image progress, tick;
    public Text completed;

    public UpgradesPanelController controller;

    int index;
    public void SetIndex(int i)
    {
        index = i;
    }

    public void Button()
    {
        controller.Button(index);
    }
}
