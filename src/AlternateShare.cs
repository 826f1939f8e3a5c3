/*
 * Builds a temporary share view: it spawns one chef character under catContainer, optionally
 * dresses it in a costume, and tints the background and pattern sprites from one randomly chosen
 * palette slot. It then shows the root object and hands its own Callback to HShare. Callback hides
 * the root again and runs the action the caller passed in. One chef and one pending action are
 * kept at a time, and every Prepare call replaces both. The static instance is set only in Awake,
 * so it is null before that runs.
 */
#pragma warning disable 0219 // Discard "private variable not used" warnings
#pragma warning disable 0168 // Discard "variable not used" warnings
#pragma warning disable 0164 // Discard "label not used" warnings
#pragma warning disable 0162 // Discard "unreachable code" warnings

using UnityEngine;

#region View
//---------------------------------
// VIEW
//---------------------------------

public class AlternateShare : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake; if several components exist, the last one to wake is the one kept.
	/// </summary>
	public static AlternateShare instance;

	[UnityEngine.Serialization.FormerlySerializedAs("all")] public GameObject all;

	[UnityEngine.Serialization.FormerlySerializedAs("backgroundColors")] public Color[] backgroundColors;
	/// <summary>
	/// Read with the same random index as backgroundColors, so it must be at least as long as that
	/// array.
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("paternColors")] public Color[] paternColors;
	[UnityEngine.Serialization.FormerlySerializedAs("catContainer")] public Transform catContainer;
	[UnityEngine.Serialization.FormerlySerializedAs("paternCats")] public SpriteRenderer[] paternCats;
	[UnityEngine.Serialization.FormerlySerializedAs("background")] public SpriteRenderer background;

	ChefController chef;

	/// <summary>
	/// Overwritten by each Prepare call, so only the most recent caller is notified when Callback
	/// runs.
	/// </summary>
	System.Action callbackFunction;

	void Awake () {
		instance = this;
	}

	public void PrepareForSkin(int skinIndex,System.Action _callback = null,bool mainMenu = true){

		callbackFunction = _callback;

		// Destroys the chef from an earlier call so that only one character is ever parented under
		// catContainer.
		if (chef != null) {
			Destroy (chef.gameObject);
			chef = null;
		}

		if (chef == null) {

			// The prefab index comes from the current scenario through GeneralStats.GetChef, not
			// from skinIndex.
			chef = (Instantiate (GameControl.instance.characterPrefs [GeneralStats.GetChef (GeneralStats.actualScenario.content)])).GetComponent<ChefController> ();
			chef.ActivateFire (false);
			chef.SetLocked (false);
			chef.SetLayer("PlayerFront");
			// Resets the local transform after parenting so the chef sits at the container's
			// origin at unit scale.
			chef.gameObject.transform.SetParent (catContainer.transform);
			chef.transform.localPosition = Vector3.zero;
			chef.transform.localScale = Vector3.one;
			chef.transform.localRotation = Quaternion.identity;
		}
			
		// A negative skinIndex keeps the prefab's default look; any other value must be a key in
		// all six skin dictionaries.
		if (skinIndex >= 0) {

			chef.SetSkin (SkinsController.instance.skinsBodiesDictionary [skinIndex], SkinsController.instance.skinsArmsDictionary [skinIndex], SkinsController.instance.skinsBackDictionary [skinIndex], SkinsController.instance.skinsFrontDictionary [skinIndex], SkinsController.instance.skinsBehindEyesDictionary [skinIndex], SkinsController.instance.isKigurumiDictionary [skinIndex],skinIndex);
		}


		// The integer Random.Range excludes its upper bound, so a length of 4 yields 0 to 3. An
		// empty array makes the indexing fail.
		int _cindex = Random.Range (0, backgroundColors.Length);
		background.color = backgroundColors [_cindex];
		for (int _j = 0; _j < paternCats.Length; _j++) {
			paternCats [_j].color = paternColors [_cindex];
		}

		all.SetActive (true);

		// mainMenu decides which HShare layout is prepared; both paths return through Callback.
		if (mainMenu) {
			HShare.instance.PrepareMainShare (Callback);
		} else {
			HShare.instance.PrepareSkinShare (Callback);
		}
	}

	/// <summary>
	/// chefIndex indexes characterPrefs directly and applies no costume.
	/// </summary>
	public void PrepareForChef(int chefIndex,System.Action _callback){

		callbackFunction = _callback;

		if (chef != null) {
			Destroy (chef.gameObject);
			chef = null;
		}

		if (chef == null) {
			// Unlike PrepareForSkin, the caller's index selects the prefab directly.
			chef = ( Instantiate (GameControl.instance.characterPrefs [chefIndex])).GetComponent<ChefController> ();
			chef.ActivateFire (false);
			chef.SetLocked (false);
			chef.SetLayer("PlayerFront");
			chef.gameObject.transform.SetParent (catContainer.transform);
			chef.transform.localPosition = Vector3.zero;
			chef.transform.localScale = Vector3.one;
			chef.transform.localRotation = Quaternion.identity;

		}
			
		int _cindex = Random.Range (0, backgroundColors.Length);
		background.color = backgroundColors [_cindex];
		for (int _j = 0; _j < paternCats.Length; _j++) {
			paternCats [_j].color = paternColors[_cindex];
		}

		all.SetActive (true);

		HShare.instance.PrepareChefShare (Callback);

	}

	/// <summary>
	/// Hides the view first, then runs the stored action if one was given.
	/// </summary>
	public void Callback(){
		
		all.SetActive (false);

		if (callbackFunction != null) {
			callbackFunction ();

		}
	}

}
#endregion
#pragma warning restore 0219 // Re-enable "private variable not used" warnings
#pragma warning restore 0168 // Re-enable "variable not used" warnings
#pragma warning restore 0164 // Re-enable "label not used" warnings
#pragma warning restore 0162 // Re-enable "unreachable code" warnings
