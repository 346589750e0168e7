// Stand-in for spine-unity's components (Spine.Unity): SkeletonDataAsset, SkeletonRenderer and
// SkeletonAnimation keep the skeleton and animation state and draw nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        /// <summary>
        /// Builds the skeleton from skeletonDataAsset; without an asset there is no skeleton.
        /// </summary>
        public virtual void Initialize(bool overwrite)
        {
            skeleton = skeletonDataAsset == null ? null : new Skeleton(new SkeletonData { name = skeletonDataAsset.name });
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public AnimationState state;

        public AnimationState AnimationState
        {
            get { return state; }
        }

        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            state = skeleton == null ? null : new AnimationState();
        }
    }
}
