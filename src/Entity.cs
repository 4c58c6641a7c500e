/*
 * Base component for pooled game objects. It ties a GameObject to an Actor and passes transform,
 * activity, layer and sorting settings to Unity components. It plays either frame sequences or
 * Spine animations. Awake runs Init to cache components; InitData then sets the parent and
 * position and subscribes to the actor's change event. Release undoes that binding, clears Spine
 * tracks and resets the init flags, so a later OnEnable runs Init again. InitSpine must run before
 * any state-based PlayAnim, and DressUp clones default-skin attachments onto given sprites and
 * repacks them into one runtime atlas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.AttachmentTools;

public class Entity : MonoBehaviour, ISpineAnim
{
    /// <summary>
    /// Raised by subclasses when the entity dies; Release sets it to null so a pooled reuse starts
    /// with no listeners.
    /// </summary>
    public Action<Entity> OnEntityDieNotify;
    protected SequenceFrames m_SequenceFrames;
    protected SpriteRenderer m_SpriteRenderer;
    private Actor m_Actor;
    /// <summary>
    /// Captured at the end of InitData after the scale reset, so it holds Vector3.one *
    /// originalScale; MonsterEntity flips against it.
    /// </summary>
    private Vector3 m_StartLocalScale;


    protected string m_Path;
    /// <summary>
    /// Set from the actor's path in InitData or by subclass overloads; DestoryPath falls back to
    /// m_Path only while this is null.
    /// </summary>
    protected string m_DestoryPath;
    protected Actor BaseActor { get { return m_Actor; } set { m_Actor = value; } }
    public Vector3 StartLocalScale { get { return m_StartLocalScale; } private set { m_StartLocalScale = value; } }
    /// <summary>
    /// Reads 0 when no actor is bound, such as after Release or before InitData.
    /// </summary>
    public int Guid { get { return BaseActor != null ? BaseActor.Guid : 0; } }
    /// <summary>
    /// Unlike Guid and Path this has no null fallback, so it needs a bound actor.
    /// </summary>
    public int Id { get { return BaseActor.Id; } }
    public string Path { get { return BaseActor != null ? BaseActor.Path : m_Path; } }
    public string DestoryPath
    {
        get
        {
            return m_DestoryPath != null ? m_DestoryPath : m_Path;
        }
    }
    public Vector3 LocalPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public Vector3 Position { get { return transform.position; } set { transform.position = value; } }
    public Vector3 LocalRotation { get { return transform.localEulerAngles; } set { transform.localEulerAngles = value; } }
    public Vector3 LocalScale { get { return transform.localScale; } set { transform.localScale = value; } }

    public bool Active { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }
    public Transform Parent { set { transform.SetParent(value); } }
    /// <summary>
    /// Turns a layer ID into its name and applies it to the sprite renderer and, separately, the
    /// Spine mesh renderer; a missing sprite renderer is only logged, so Spine-only entities still
    /// get the layer.
    /// </summary>
    public int SortingLayer
    {
        set
        {
            if (m_SpriteRenderer == null)
                Tools.Debug(GlobalEnum.DebugColor.Red, "该资源没有SpriteRenderer 组件:" + Path);
            else
                m_SpriteRenderer.sortingLayerName = UnityEngine.SortingLayer.IDToName(value);

            if (SpineMeshRenderer != null)
                SpineMeshRenderer.sortingLayerName = UnityEngine.SortingLayer.IDToName(value);
        }
    }

    /// <summary>
    /// Same split as SortingLayer: a missing sprite renderer is logged, and Spine order is set
    /// whenever InitSpine found a mesh renderer.
    /// </summary>
    public int OrderInlayer
    {
        set
        {
            if (m_SpriteRenderer == null)
                Tools.Debug(GlobalEnum.DebugColor.Red, "该资源没有SpriteRenderer 组件:" + Path);
            else
                m_SpriteRenderer.sortingOrder = value;

            if (SpineMeshRenderer != null)
                SpineMeshRenderer.sortingOrder = value;
        }
    }

    /// <summary>
    /// The enum name is looked up as a Unity layer name; only direct children change, not deeper
    /// descendants.
    /// </summary>
    public GlobalEnum.Layer Layer
    {
        set
        {
            gameObject.layer = LayerMask.NameToLayer(value.ToString());
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer(value.ToString());
            }
        }
    }

    /// <summary>
    /// Uniform scale restored on every OnEnable and InitData, so scaling done while in use is
    /// undone on reuse.
    /// </summary>
    protected float originalScale = 1;

    /// <summary>
    /// init tells OnEnable whether Init must run again after Release; releate lets Dipose run
    /// Release at most once per use.
    /// </summary>
    private bool init;
    private bool releate;

    protected virtual void Init()
    {
        m_SequenceFrames = GetComponent<SequenceFrames>();
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        Active = true;
        init = true;
        releate = false;
    }

    protected void Awake()
    {
        Init();
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }

    /// <summary>
    /// Unity calls Awake before the first OnEnable, so Init runs here only after a Release cleared
    /// init.
    /// </summary>
    protected virtual void OnEnable()
    {
        LocalScale = Vector3.one * originalScale;
        if (!init)
        {
            Init();
        }
        releate = false;
    }

    public void Dipose()
    {
        if (!releate)
        {
            Release();
        }
    }

    /// <summary>
    /// Unsubscribes before dropping the actor so it stops calling OnActorChange, stops Spine
    /// tracks, and clears callbacks and cached renderers; subclass overrides call this after their
    /// own cleanup.
    /// </summary>
    protected virtual void Release()
    {
        if (BaseActor != null)
        {
            BaseActor.ActorChangeNotify -= OnActorChange;
            BaseActor = null;
        }
        UnRegisterSpineEvents();
        init = false;
        releate = true;
        initData = false;

        OnEntityDieNotify = null;
        m_SequenceFrames = null;
        m_SpriteRenderer = null;
    }

    protected bool initData;
    /// <summary>
    /// Parent is set before LocalPosition so the position is relative to the new parent; an already
    /// bound actor is unsubscribed and logged, so one entity never listens to two actors.
    /// </summary>
    public virtual void InitData(Actor actor, Transform parent, Vector3 position)
    {
        initData = true;
        Parent = parent;
        LocalPosition = position;
        

        if(BaseActor != null)
        {
            BaseActor.ActorChangeNotify -= OnActorChange;
            BaseActor = null;
            Tools.Debug(GlobalEnum.DebugColor.Red, "InitData changed!!!");
        }

        BaseActor = actor;
        if (BaseActor != null)
        {
            BaseActor.ActorChangeNotify += OnActorChange;
            // With a null actor the previous m_DestoryPath is kept.
            m_DestoryPath = BaseActor.Path;
        }
        Active = true;
        LocalScale = Vector3.one * originalScale;

        StartLocalScale = LocalScale;
    }

    protected virtual void OnActorChange(Actor actor)
    {

    }

    /// <summary>
    /// Does nothing when the object has no SequenceFrames component.
    /// </summary>
    public virtual void PlayAnim(float speed = 30, bool isCircle = true, Action callBack = null)
    {
        m_SequenceFrames?.PlayAnim(speed, isCircle, false, callBack);
    }

    protected virtual void StopAnim()
    {
        m_SequenceFrames?.StopAnim();
    }

    #region Spine 动画

    public SkeletonAnimation SpineAnimation { get; protected set; }
    public List<EventData> SpineEventDatas { get; protected set; }

    public Action<GlobalEnum.SpineEvent> SpineEventCallBack { get; protected set; }

    public bool KeepIdle { get; private set; }

    /// <summary>
    /// Looks for SkeletonAnimation and MeshRenderer on this object first and, if either is missing,
    /// takes both from the first child; it throws when neither place has both.
    /// </summary>
    public void InitSpine(bool keepIdle)
    {
        SpineEventDatas = new List<EventData>();
        KeepIdle = keepIdle;

        SpineAnimation = GetComponent<SkeletonAnimation>();
        SpineMeshRenderer = GetComponent<MeshRenderer>();
        if (SpineAnimation == null || SpineMeshRenderer == null)
        {
            Transform child = transform.GetChild(0);
            if (child == null)
            {
                throw new Exception("GrassEntity SkeletonAnimation 初始化失败");
            }
            SpineAnimation = child.GetComponent<SkeletonAnimation>();
            SpineMeshRenderer = child.GetComponent<MeshRenderer>();

        }
        if (SpineAnimation == null || SpineMeshRenderer == null)
        {
            throw new Exception("GrassEntity SkeletonAnimation 初始化失败");
        }

        if (KeepIdle)
        {
            PlayAnim(GlobalEnum.AniState.Idle);
        }
        // Unity's material getter gives this renderer its own instance; Apply uses it as the
        // template when remapping attachments.
        spineMat = SpineMeshRenderer.material;
    }

    /// <summary>
    /// Subscribes only when at least one requested event was found, so with none resolved the
    /// callback is dropped.
    /// </summary>
    private void RegisterSpineEvents(Action<GlobalEnum.SpineEvent> spineEvent)
    {
        if (SpineEventDatas != null && SpineEventDatas.Count > 0)
        {
            SpineAnimation.AnimationState.Event += OnTiggerEvent;

            SpineEventCallBack += spineEvent;
        }
    }

    /// <summary>
    /// Clearing tracks and resetting the pose also stops whatever was playing; PlayAnim and Release
    /// both rely on that.
    /// </summary>
    private void UnRegisterSpineEvents()
    {
        if (SpineAnimation)
        {
            SpineAnimation.AnimationState.ClearTracks();
            SpineAnimation.Skeleton.SetToSetupPose();
            SpineEventCallBack = null;
            SpineAnimation.AnimationState.Event -= OnTiggerEvent;
        }
    }
    /// <param name="loop">小于等于0:播放一次  大于0:循环播放 （和KeepIdle不兼容）</param>
    public void PlayAnim(GlobalEnum.AniState state, int loop = 0, Action finish = null, Action<GlobalEnum.SpineEvent> eventCallBack = null, params GlobalEnum.SpineEvent[] spineEventNames)
    {
        // With KeepIdle the state plays once, finish fires on completion and looping Idle is
        // queued after it, ignoring loop. Otherwise loop > 0 loops forever and never calls finish,
        // and loop <= 0 plays once, then calls finish. Example: KeepIdle and state Hit gives Hit
        // once, then Idle repeating.
        try
        {
            UnRegisterSpineEvents();
            // Throws if InitSpine never ran, since the list is created there; the catch below logs
            // it and does not rethrow.
            SpineEventDatas.Clear();

            for (int i = 0; i < spineEventNames.Length; i++)
            {
                GlobalEnum.SpineEvent sp = spineEventNames[i];
                // Event names must match enum member names exactly; unknown ones are logged and
                // skipped.
                var spData = SpineAnimation.Skeleton.Data.FindEvent(sp.ToString());
                if (spData != null)
                {
                    SpineEventDatas.Add(spData);
                }
                else
                {
                    Debug.LogError(SpineAnimation.name + " 找不到spine中的event:" + spineEventNames[i]);
                }
            }
            RegisterSpineEvents(eventCallBack);

            SpineAnimation.Skeleton.SetToSetupPose();

            if (KeepIdle)
            {
                var track = SpineAnimation.AnimationState.SetAnimation(0, state.ToString(), false);
                track.Complete += a => Tools.Notify(finish);
                SpineAnimation.AnimationState.AddAnimation(0, GlobalEnum.AniState.Idle.ToString(), true, 0);
                track.TrackTime = 0;
            }
            else if (loop > 0)
            {
                var track = SpineAnimation.AnimationState.SetAnimation(0, state.ToString(), true);
                track.TrackTime = 0;
            }
            else
            {
                var track = SpineAnimation.AnimationState.SetAnimation(0, state.ToString(), false);
                track.Complete += a => Tools.Notify(finish);
                track.TrackTime = 0;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("spine 动画异常:" + e);
        }
    }

    /// <summary>
    /// Matches by EventData reference, then parses the name back into the enum; an event requested
    /// twice is listed twice and fires the callback twice.
    /// </summary>
    public void OnTiggerEvent(TrackEntry trackentry, Spine.Event e)
    {
        for (int i = 0; i < SpineEventDatas.Count; i++)
        {
            EventData mEventData = SpineEventDatas[i];
            if (e.Data == mEventData && Enum.TryParse(mEventData.Name, out GlobalEnum.SpineEvent spEvent))
            {
                Tools.Notify(SpineEventCallBack, spEvent);
            }
        }
    }
    #endregion

    #region 换装

    /// <summary>
    /// Kept across DressUp calls, so each call adds to or replaces entries in the same skin.
    /// </summary>
    protected Skin newSkin;
    protected Skin collectedSkin;
    protected MeshRenderer SpineMeshRenderer;
    protected Material spineMat;
    /// <summary>
    /// Outputs of the last repack, destroyed before the next one is made.
    /// </summary>
    private Material runtimeMaterial;
    private Texture2D runtimeAtlas;

    public void DressUp(List<Sprite> newSprites)
    {
        Apply(newSprites);
    }

    /// <summary>
    /// Each sprite name is used as both slot name and attachment name in the default skin; sprites
    /// without a match are logged and skipped. Clones use spineMat as material template, and
    /// OptimizeSkin then replaces the assigned skin with a repacked one.
    /// </summary>
    private void Apply(List<Sprite> newSprites)
    {
        var skeleton = SpineAnimation.Skeleton;
        newSkin = newSkin == null ? new Skin("newSkin") : newSkin;
        var originalSkin = skeleton.Data.FindSkin("default");

        for (int i = 0; i < newSprites.Count; i++)
        {
            var curSprite = newSprites[i];
            int slotIndex = skeleton.FindSlotIndex(curSprite.name);
            var attachment = originalSkin.GetAttachment(slotIndex, curSprite.name);
            if (attachment == null)
            {
                Debug.Log("  Slot  -->curSprite.name not find:" + curSprite.name);
                continue;
            }

            var remappedClone = attachment.GetRemappedClone(curSprite, spineMat);
            newSkin.SetAttachment(slotIndex, curSprite.name, remappedClone);
        }
        skeleton.SetSkin(newSkin);
        OptimizeSkin();

    }

    private void OptimizeSkin()
    {
        // Scratch skin, emptied before and after repacking.
        collectedSkin = collectedSkin == null ? new Skin("Collected skin") : collectedSkin;
        collectedSkin.Clear();
        collectedSkin.AddAttachments(SpineAnimation.Skeleton.Data.FindSkin("default")); // Collect attachments from the default skin.
        collectedSkin.AddAttachments(newSkin);                                          // Collect attachments from new skin.

        // The previous repack's material and atlas are freed before new ones are made.
        if (runtimeMaterial != null) Destroy(runtimeMaterial);
        if (runtimeAtlas != null) Destroy(runtimeAtlas);
        // Use official RepackSkin extension method.
        Skin repackedSkin = collectedSkin.GetRepackedSkin(
            "Repacked skin",
            SpineAnimation.skeletonDataAsset.atlasAssets[0].PrimaryMaterial,
            out runtimeMaterial, out runtimeAtlas);

        // Done. Clear temporary data.
        collectedSkin.Clear();

        // Set repacked skin to the skeleton.
        SpineAnimation.Skeleton.Skin = repackedSkin;
        RefreshSkeletonAttachments();
    }

    private void RefreshSkeletonAttachments()
    {
        // Setup pose picks up attachments from the new skin, and reapplying the animation state
        // fixes the pose at once.
        SpineAnimation.Skeleton.SetSlotsToSetupPose();
        SpineAnimation.AnimationState.Apply(SpineAnimation.Skeleton);
    }

    #endregion
}
