/*
 * Pool is an empty base class. PoolItem<T> pairs a pooled instance with its in-use flag.
 */
namespace Belnoren
{
	/// <summary>
	/// Object Pool.
	/// </summary>
	public class Pool
	{
		public Pool()
		{
		}
	}

	class PoolItem<T> {
		public PoolItem(T _instance, bool _active = true)
		{
			instance = _instance;
			poolActive = _active;
		}
		public bool poolActive;
		public T instance;
	}
}
