/*
 * Holds a static list of Pool objects. Initialize replaces it with an empty list sized for 25
 * pools by default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belnoren
{
	public static class MegaPool
	{
		private static List<Pool> pools;

		public static void Initialize(int _pools = 25)
		{
			pools = new List<Pool>(_pools); 
		}
		public static void NewGameObjectPool(GameObject go)
		{

		}
		public static void NewPool(GameObject go)
		{

		}
		public static void NewPool(PoolObject go)
		{

		}
	}
}
