// Stand-in for the Spine runtime (Spine): skeleton, skins and animation state as plain state
// that draws nothing.
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        internal readonly string name;
        internal readonly List<Skin> parts = new List<Skin>();

        public Skin(string name)
        {
            this.name = name;
        }

        public void AddSkin(Skin skin)
        {
            parts.Add(skin);
        }
    }

    public class SkeletonData
    {
        internal string name;

        /// <summary>
        /// Without skeleton data every skin name is found, as an empty skin.
        /// </summary>
        public Skin FindSkin(string skinName)
        {
            return new Skin(skinName);
        }
    }

    public class Skeleton
    {
        private readonly SkeletonData _data;
        internal Skin skin;

        internal Skeleton(SkeletonData data)
        {
            _data = data;
        }

        public SkeletonData Data
        {
            get { return _data; }
        }

        public void SetSkin(Skin newSkin)
        {
            skin = newSkin;
        }

        public void SetToSetupPose()
        {
        }
    }

    public class AnimationState
    {
        internal readonly Dictionary<int, string> tracks = new Dictionary<int, string>();
        internal readonly Dictionary<int, bool> loops = new Dictionary<int, bool>();

        public float TimeScale { get; set; } = 1f;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
            loops[trackIndex] = loop;
        }
    }
}
