using System.Collections.Generic;
using UnityEngine;

namespace Belnoren
{
	public class TPool : Pool
	{
		GameObject mPrefab;
		List<PoolItem<PoolObject>> pool;
		public TPool(int _expected = 32)
		{
			pool = new List<PoolItem<PoolObject>>(_expected);
		}
		public TPool(GameObject _prefab, int _expected = 32)
		{
			mPrefab = _prefab;
			pool = new List<PoolItem<PoolObject>>(_expected);
		}
		/// <summary>
		/// Get a PoolObject from the pool.
		/// If the pool is empty, a prefab is instantiated.
		/// </summary>
		public PoolObject Get()
		{
			// Linear scan: the first inactive item is marked active before being returned.
			foreach (var item in pool)
			{
				if (!item.poolActive) {
					item.poolActive = true;
					return item.instance;
				}
			}

			// Make new one if no object avaliable
			if (mPrefab != null)
			{
				// With a prefab, the new instance comes from the prefab and is added to the list.
				GameObject newObj = GameObject.Instantiate<GameObject>(mPrefab);
				pool.Add(new PoolItem<PoolObject>(newObj.GetComponent<PoolObject>(), true));
				return newObj.GetComponent<PoolObject>();
			}
			else
			{
				// Without a prefab, a PoolObject is created on a new object and added to the list.
				PoolObject newObj = new GameObject("PoolObject").AddComponent<PoolObject>();
				pool.Add(new PoolItem<PoolObject>(newObj, true));
				return newObj;
			}
		}
	}
}
