// Stand-in for the Spine runtime pieces the game's Spine folder refers to (Spine, Spine.Unity): nothing is drawn,
// so setting a skin changes nothing, and no Spine animation is played by the game.
using Spine.Unity;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public void SetSkin(string skinName) { }
    }

    public class AnimationState { }

    public class AtlasPage { }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    public class MeshGenerator { }

    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        private Skeleton _skeleton;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public Skeleton Skeleton { get { return _skeleton ?? (_skeleton = new Skeleton()); } }
    }
}
