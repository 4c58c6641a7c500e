// Stand-in for spine-unity (Spine.Unity, Spine.Unity.AttachmentTools): skeleton components whose animation state advances each frame.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public abstract class AtlasAssetBase : UnityEngine.Object
    {
        public abstract Material PrimaryMaterial { get; }
    }

    public class SkeletonDataAsset : UnityEngine.Object
    {
        public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];
        [NonSerialized] SkeletonData m_Data;

        public SkeletonData GetSkeletonData(bool quiet) { return m_Data ?? (m_Data = new SkeletonData()); }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton skeleton;

        public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

        // Rebuilds when asked to, when never built, or when the skeleton was copied from another component.
        public virtual void Initialize(bool overwrite)
        {
            if (!overwrite && skeleton != null && ReferenceEquals(skeleton.owner, this)) return;
            skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
            skeleton.owner = this;
        }

        public virtual void Awake() { Initialize(false); }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;
        public float timeScale = 1;

        public AnimationState AnimationState { get { Initialize(false); return state; } }

        public override void Initialize(bool overwrite)
        {
            if (!overwrite && skeleton != null && ReferenceEquals(skeleton.owner, this) && state != null && ReferenceEquals(state.owner, this)) return;
            base.Initialize(true);
            state = new AnimationState(skeleton.Data) { owner = this };
        }

        protected virtual void Update()
        {
            if (state == null) return;
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }

    // A UI skeleton (a MaskableGraphic in spine-unity; src uses it only for its animation state).
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1;
        [NonSerialized] Skeleton m_Skeleton;
        [NonSerialized] AnimationState m_State;

        public Skeleton Skeleton { get { Initialize(false); return m_Skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return m_State; } }

        public void Initialize(bool overwrite)
        {
            if (!overwrite && m_State != null && ReferenceEquals(m_State.owner, this)) return;
            m_Skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
            m_State = new AnimationState(m_Skeleton.Data) { owner = this };
        }

        protected virtual void Awake() { Initialize(false); }

        protected virtual void Update()
        {
            if (m_State == null) return;
            m_State.Update(Time.deltaTime * timeScale);
            m_State.Apply(m_Skeleton);
        }
    }

    // Follows a bone of a skeleton; no bones are posed here, so the transform stays where it is.
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        public bool followBoneRotation = true;
    }
}

namespace Spine.Unity.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        // A plain copy: there is no atlas region to remap to the sprite.
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial, bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false)
        {
            return o.Copy();
        }
    }

    public static class AtlasUtilities
    {
        // A copy of the skin under the new name; no texture is packed, so the material is the source one.
        public static Skin GetRepackedSkin(this Skin o, string newName, Material materialPropertySource, out Material outputMaterial, out Texture2D outputTexture, int maxAtlasSize = 1024, int padding = 2)
        {
            Skin skin = new Skin(newName);
            foreach (var kv in o.Entries) skin.SetAttachment(kv.Key.Key, kv.Key.Value, kv.Value == null ? null : kv.Value.Copy());
            outputMaterial = materialPropertySource;
            outputTexture = null;
            return skin;
        }
    }
}
