/*
 * Base class for constraint components that sit on a SkeletonUtilityBone. Enabling caches that
 * bone and the nearest SkeletonUtility found upward from this transform, then registers with it;
 * disabling unregisters. Subclasses implement DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	[ExecuteInEditMode]
	[RequireComponent(typeof(SkeletonUtilityBone))]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {

		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate ();

		protected virtual void OnEnable () {
			this.utilBone = GetComponent<SkeletonUtilityBone>();
			this.skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			this.skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			this.skeletonUtility.UnregisterConstraint(this);
		}
	}
}
