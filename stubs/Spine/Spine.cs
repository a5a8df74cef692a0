// Stand-in for the Spine runtime pieces the game's Spine folder refers to (Spine, Spine.Unity): a skeleton that keeps
// its skin; nothing is drawn and no Spine animation is played by the game.
using Spine.Unity;
using UnityEngine;

namespace Spine
{
    public class Skin
    {
        public string Name { get; private set; }

        public Skin(string name) { Name = name; }
    }

    public class Skeleton
    {
        public Skin Skin { get; private set; }

        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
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
