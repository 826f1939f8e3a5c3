using UnityEngine;

namespace Belnoren
{
	/// <summary>
	/// Component base class with empty hooks, so subclasses override only the ones they need.
	/// </summary>
	public class PoolObject : MonoBehaviour
	{
		#region Virtual methods
		public virtual void OnCreate()
		{
			// Called when this poolObject is created.
		}

		public virtual void OnGet()
		{
			// Called when this poolObject is obtained.
		}

		public virtual void OnReturn()
		{
			// Called when this poolObject is deposited back into the pool.
		}
		#endregion

	}
}
