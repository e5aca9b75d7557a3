// Stand-in for EZ Object Pools: the pool a pooled object returns to (its ParentPool), and the pooled-object base.
using UnityEngine;

namespace EZObjectPools {
	/// <summary>The pool: pooled objects are parented under it while they wait.</summary>
	public class EZObjectPool : MonoBehaviour { }

	public class PooledObject : MonoBehaviour {
		public EZObjectPool ParentPool;
	}
}
