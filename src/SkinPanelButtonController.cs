/*
 * Exposes an array of UI images for other code to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPanelButtonController : MonoBehaviour {
	public Image[] canvasImages;
}
