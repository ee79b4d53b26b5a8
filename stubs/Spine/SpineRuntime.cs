// Stand-in for the Spine runtime: the types the included Spine files name (no skeletal animation
// runs here)
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public abstract class Attachment { }
    public class RegionAttachment : Attachment { }
    public class MeshAttachment : Attachment { }
    public class BoundingBoxAttachment : Attachment { }
    public class PathAttachment : Attachment { }
    public class PointAttachment : Attachment { }
    public class ClippingAttachment : Attachment { }
    public class AnimationState { }
    public class AtlasPage { }
    public class Event { }
    public class Skeleton { }
    public class Skin { }

    /// <summary>
    /// Unlike Spine's, this list has no Add, Count or Items array, and it always enumerates
    /// nothing.
    /// </summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Spine.Unity
{
    public class MeshGenerator { }
    public class SkeletonDataAsset : UnityEngine.ScriptableObject { }
}
