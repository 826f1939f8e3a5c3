using System.Collections.Generic;
using UnityEngine;

namespace Belnoren
{
	/// <summary>
	/// Pool of instances of one prefab.
	/// </summary>
	public class GPool : Pool
	{
		private GameObject mPrefab;
		private List<PoolItem<GameObject>> pool;
		public GPool(GameObject _prefab,int _expected = 32)
		{
			mPrefab = _prefab;
			pool = new List<PoolItem<GameObject>>(_expected);
		}
		public GameObject Get()
		{
			// Hands back the first inactive item and marks it active. If none is free it
			// instantiates a new copy and adds it to the list.
			foreach(PoolItem<GameObject> item in pool)
			{
				if(!item.poolActive)
				{
					item.poolActive = true;
					return item.instance;
				}
			}
			GameObject newObj = GameObject.Instantiate(mPrefab);
			pool.Add(new PoolItem<GameObject>(newObj, true));
			return newObj;
		}
	}
}
