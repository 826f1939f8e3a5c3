/*
 * Lays out slot images as an optional sirup, then the sprite of each non-negative color index,
 * then an optional topping, and activates the add icon before every slot after the first. Tapped
 * enables the next check icon, and PrepareFor clears them and restarts that count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShakeAdditionController : MonoBehaviour {
	public Image[] slots;
	public Image[] checkIcons;
	public GameObject[] addIcons;
	public Sprite[] colors;
	public Sprite topping;
	public Sprite sirup;

	int sequenceIndex;
	
	public void ResetPanel () {
		for (int x = 0; x < slots.Length; x++) if (slots[x].gameObject.activeSelf) slots[x].gameObject.SetActive(false);
		for (int x = 0; x < addIcons.Length; x++) if (addIcons[x].activeSelf) addIcons[x].SetActive(false);
	}

	//Color Array uses a negative value to define a blank slot (for Shaking Machine)
	public void PrepareFor (int[] _colors, bool _topping, bool _sirup) {
		int slotIndex = 0;
		sequenceIndex = 0;
		
		for (int x = 0; x < checkIcons.Length; x++) checkIcons[x].enabled = false;

		if (_sirup) {
			slots[slotIndex].sprite = sirup;
			slots[slotIndex].gameObject.SetActive(true);
			slotIndex++;
		}

		for (int x = 0; x < _colors.Length; x++) {
			if (_colors[x] >= 0) {
				// With sirup and colors {2, -1, 0}, sirup fills slot 0 and color 2 fills slot 1
				// with addIcons[0]. Then -1 hides slot 2, and color 0 refills slot 2 with
				// addIcons[1].
				if (slotIndex > 0) addIcons[slotIndex-1].SetActive(true);
				slots[slotIndex].gameObject.SetActive(true);
				slots[slotIndex].sprite = colors[_colors[x]];
				slotIndex++;
			} else {
				if (slots[slotIndex].gameObject.activeSelf) slots[slotIndex].gameObject.SetActive(false);
			}
		}

		if (_topping) {
			if (slotIndex > 0) addIcons[slotIndex-1].SetActive(true);
			slots[slotIndex].gameObject.SetActive(true);
			slots[slotIndex].sprite = topping;
		}
	}

	public void Tapped () {
		if (sequenceIndex < checkIcons.Length) checkIcons[sequenceIndex++].enabled = true;
	}
}
