/*
 * Pools coin sprites for reuse: NewCoins first reactivates inactive pooled coins, then creates new
 * GameObjects for any shortfall and adds them to the pool. DeactivateCoin returns a coin by
 * clearing its state and moving it aside. Each handed-out coin gets its sprite by type, a possibly
 * jittered origin, a staggered delay and sorting settings. The curve and speed fields are not read
 * in this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsPool : MonoBehaviour
{
	public float randomOriginRadius;

	public Sprite[] coinTypeSprites;
    public float coinScale;

    public AnimationCurve orthogonalDeviation;
	public AnimationCurve speedChange;
	public float speed;

	public static CoinsPool instance;

	private List<Coin> pool;

	private void Awake ()
	{
		instance = this;
		pool = new List<Coin> ();
	}

	public void DeactivateCoin (Coin coin)
	{
		coin.time = 0;
		coin.active = false;
		// The object is moved to (30, 30) instead of being destroyed, so NewCoins can reuse it.
		coin.instance.transform.position = new Vector3 (30f, 30f);
	}
	
	public List<Coin> NewCoins (int qty, float value, int type, Vector3 origin, bool forceCenter, float delay, string sortingLayer, int sortingOrder, int extraInfo = -1)
	{
		List<Coin> newCoins = new List<Coin>(qty);
		int added = 0;
		// Counts every coin handed out, reused or new, so with delay 0.1 three coins get delays of
		// 0, 0.1 and 0.2.
		int delayInc = 0;

		//Look for available
		for (int i = 0; i < pool.Count; ++i)
		{
			if (added >= qty)
				break;

			Coin coin = pool [i];

			if (!coin.active)
			{
				added++;
				newCoins.Add (coin);
				// type indexes coinTypeSprites directly and must be in range.
				coin.spriteRenderer.sprite  = coinTypeSprites [type];
				coin.time = 0;
				coin.active = true;
				coin.randomizer = Random.Range (1f, -1f);
				// Unless forceCenter is set, x and y shift by up to randomOriginRadius and z gains
				// 1.
				coin.origin = origin + (forceCenter ? Vector3.zero : new Vector3 (Random.Range (-randomOriginRadius, randomOriginRadius), Random.Range (-randomOriginRadius, randomOriginRadius), 1f));
				coin.type = type;
				coin.value = value;
				coin.delay = delay * (delayInc++);
				coin.spriteRenderer.sortingLayerName = sortingLayer;
				coin.spriteRenderer.sortingOrder = sortingOrder;
				coin.extraInfo = extraInfo;
			}
		}

		//Create new
		for (int i = 0; i < (qty - added); ++i)
		{
			Coin coin = new Coin();

			coin.instance = new GameObject();
			coin.instance.transform.SetParent (gameObject.transform);
			coin.spriteRenderer = coin.instance.AddComponent<SpriteRenderer> ();
			coin.instance.transform.position = new Vector3 (30f, 30f);
			// Scale is set only at creation, in proportion to the main camera's size over 5:
			// coinScale 1 with size 6 gives 1.2. Reused coins keep their creation scale.
			coin.instance.transform.localScale = new Vector3 (coinScale * Camera.main.orthographicSize / 5, coinScale * Camera.main.orthographicSize / 5, coinScale * Camera.main.orthographicSize / 5);
			coin.spriteRenderer.sprite = coinTypeSprites [type];
			coin.time = 0;
			coin.active = true;
			coin.randomizer = Random.Range (1f, -1f);
			coin.origin = origin + (forceCenter ? Vector3.zero : new Vector3(Random.Range (-randomOriginRadius, randomOriginRadius), Random.Range (-randomOriginRadius, randomOriginRadius), 1f));
			coin.type = type;
			coin.value = value;
			coin.delay = delay * (delayInc++);
			coin.spriteRenderer.sortingLayerName = sortingLayer;
			coin.spriteRenderer.sortingOrder = sortingOrder;
			coin.extraInfo = extraInfo;

			newCoins.Add (coin);
			pool.Add (coin);
		}

		return newCoins;
	}
}
