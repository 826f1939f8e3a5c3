/*
 * Picks one client at random to show, skipping the index read from GeneralStats.chefsEquipped for
 * the current scenario, and then drives that client's mood and exit. ShowRandomClient stores the
 * chosen index in actualClient, so it must run before LessThan50, LessThan25 or EndClient, which
 * all act on that client.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenarioContoller : MonoBehaviour {

	public GameObject[] burguerIngredientPrefabs;
	public Sprite[] extraSprites;
	public Sprite creamSprite;

	public ClientController[] clients;
	public Transform clientInitialPos;
	public Transform clientEndPos;
	public GameObject bandeja;
	public Sprite experienceIcon;

	[System.Serializable]
	public class ListWrapper{
		[SerializeField]
		public List<int> assetList;
	}

	public int index = -1;
	public int[] upgradePrizes = new int[9];
	public string[] upgradeDescriptions = new string[9];

	[SerializeField]
	ListWrapper[] scenarioUpgradesAssets = new ListWrapper[11];

	[System.Serializable]
	public class RenderListWrapper{
		[SerializeField]
		public List<Renderer> assetRenderList;
	}

	public RenderListWrapper[] scenarioAssetsRenderers;

	int actualClient = -1;



	public int ShowRandomClient()
	{
		// Random.Range with int bounds excludes the maximum, so this yields 0 to Length-2, and the
		// increment below skips one index. For example, with 4 clients and a stored value of 1,
		// the results 0, 1 and 2 become 0, 2 and 3.
		int selected = Random.Range(0, clients.Length-1);

		if (selected >= GeneralStats.chefsEquipped.prefs[GeneralStats.actualScenario.content].content) {
			selected++;
		}

		actualClient = selected;

		for (int i = 0; i < clients.Length; ++i) {
			clients[i].SetEndAndInitial (clientInitialPos.position, clientEndPos.position);
			if (i == selected) {
				clients[i].Show ();
				clients[i].StartNormal ();
			}
			else
				clients[i].Hide ();
		}

		MelvovexAudio.WEvent("new_client",0f,1f,1f);

		return selected;
	}

	public void HideClients()
	{
		for (int i = 0; i < clients.Length; ++i) {
			clients[i].SetEndAndInitial (clientInitialPos.position, clientEndPos.position);
			clients[i].Hide ();
		}
	}

	public void LessThan50()
	{
		MelvovexAudio.WEvent("tired_client",0f,1f,1f);
		clients [actualClient].StartAngry ();
	}

	public void LessThan25()
	{
		clients [actualClient].StartVeryAngry ();
	}

	/// <summary>
	/// With force set, running tweens on the tray and on every client are stopped and their pending
	/// Invoke calls cancelled before the current client is reset and hidden.
	/// </summary>
	public void EndClient(bool force = false)
	{
		if (force) {
			iTween.Stop (bandeja);
			for (int i = 0; i < clients.Length; ++i) {
				iTween.Stop (clients [i].gameObject);
				clients [i].CancelInvoke ();
			}
		}
		clients[actualClient].ToNormal ();
		HideClients ();
	}




}
