/*
 * Holds a description text, a coin text and a button, plus an index stored by SetIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UpgradePanel : MonoBehaviour
{

    public Text description;
    public Text coinsQtyText;
    public GameObject button;
    int index;

    public void SetIndex(int i)
    {
        index = i;
    }

    public void Button()
    {
    }

}
