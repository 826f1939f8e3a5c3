/*
 * AllowInteraction sets MainMenuController.finishedAnimation to true, marking the menu animation
 * as done.
 */
using UnityEngine;

public class ChefsContainer : MonoBehaviour {
	public void AllowInteraction () {
		MainMenuController.finishedAnimation = true;
	}
}
