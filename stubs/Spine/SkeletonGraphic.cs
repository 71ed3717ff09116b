// Stand-in for the Spine Unity runtime (namespace Spine.Unity): SkeletonGraphic, SkeletonDataAsset, SkeletonUtility, SkeletonUtilityBone.
// The real library isn't available here. Nothing is drawn; animations only keep time (one second each).
// Spine.Unity.SkeletonUtilityConstraint and the Spine attributes are the game's own code (src/Spine/Unity), not declared here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>Skeleton data asset: a blank placeholder (Resources.Load gives one named after the path).</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public void Clear() { }
    }

    /// <summary>UI skeleton (a Graphic, for color). Its AnimationState advances on EngineLoop.Tick by Time.deltaTime * timeScale while the component is
    /// active and enabled, as Unity would update it.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;

        // Not copied by Instantiate (as Unity's serializer leaves them): each copy builds its own on first use.
        [NonSerialized] Skeleton skeleton;
        [NonSerialized] Spine.AnimationState state;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        /// <summary>Builds a new skeleton and AnimationState (dropping the old one's handlers) when there is none or when
        /// overwrite is set, then plays startingAnimation on track 0 if one is named.</summary>
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            skeleton = new Skeleton();
            state = new Spine.AnimationState();
            Live.Add(this);
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public void Clear() { skeleton = null; state = null; }

        public void UpdateMesh() { }

        /// <summary>Nothing to redraw: time advances on EngineLoop.Tick, so this is safe to call from the frame loop too.</summary>
        public void Update() { }

        static readonly HashSet<SkeletonGraphic> Live = new HashSet<SkeletonGraphic>(ReferenceEqualityComparer.Instance);

        static SkeletonGraphic() { EngineLoop.Tick += Step; }

        static void Step()
        {
            foreach (SkeletonGraphic g in new List<SkeletonGraphic>(Live))
            {
                if (g == null || g.state == null) { Live.Remove(g); continue; }
                if (g.isActiveAndEnabled) g.state.Update(Time.deltaTime * g.timeScale);
            }
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour { }

    /// <summary>The game's SkeletonUtilityConstraint (a MonoBehaviour in the game's assembly, which this one can't see)
    /// registers itself here, so the constraint is taken as a MonoBehaviour.</summary>
    public class SkeletonUtility : MonoBehaviour
    {
        [NonSerialized] List<MonoBehaviour> constraints;

        public void RegisterConstraint(MonoBehaviour constraint) => (constraints ??= new List<MonoBehaviour>()).Add(constraint);

        public void UnregisterConstraint(MonoBehaviour constraint) => constraints?.Remove(constraint);
    }
}
