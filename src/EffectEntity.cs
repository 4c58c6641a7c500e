/*
 * Base for pooled visual effects: an InitEffect overload places the effect relative to an entity,
 * a transform or a UI panel. PlayAnim then runs its sequence frames at 30, and when they finish
 * ReleaseEffect returns it to the pool before the caller's callback runs. A monster target that is
 * not the parent is followed through its transform notifications until ReleaseEffect unsubscribes.
 * GenerateEffect is the pooled entry point for effects fired by cannons.
 */
using UnityEngine;

public class EffectEntity : NoActorEntity
{
    protected Entity target;

    /// <summary>
    /// Only whether the loop count was positive is kept, so counts of 3 and 1 both give true.
    /// </summary>
    protected bool loop;

    public string Path
    {
        get => m_Path;
        set => m_Path = value;
    }

    protected override void Init()
    {
        base.Init();
        originalScale = 1;
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Effect.ToString());
    }

    protected override void Release()
    {
        target = null;
        base.Release();
    }

    /// <summary>
    /// Moves the effect to the monster's current position each time the monster reports a transform
    /// change.
    /// </summary>
    protected void OnOnTransformChange(Transform target)
    {
        Position = target.position;
    }

    /// <summary>
    /// 初始化特效
    /// </summary>
    /// <param name="path">特效路径</param>
    /// <param name="target">作用目标</param>
    /// <param name="isChild">是否作为目标的子物体</param>
    /// <param name="yOffset">特效生成位置y偏移值</param>
    /// <param name="loop">特效循环播放次数</param>
    public virtual void InitEffect(string path, Entity target, bool isChild = false, float yOffset = 0f,int loop = 0)
    {
        this.target = target;
        Path = path;
        this.loop = loop > 0;
        // Without isChild the effect hangs off the battle effect root at the target's position,
        // and yOffset is ignored.
        Parent = isChild ? this.target.transform : Singleton<BattleManager>.Instance.GetEffectRootTrans();
        LocalPosition = isChild ? new Vector3(0f, yOffset, 0) : this.target.Position;
        LocalRotation = Vector3.zero;
        if (!isChild && this.target is MonsterEntity monsterEntity)
        {
            // Only non-child effects on monsters are followed (a child moves with its monster and
            // keeps its yOffset); this handler is removed in ReleaseEffect.
            monsterEntity.OnTransformChangeNotify += OnOnTransformChange;
        }
    }
    
    /// <summary>
    /// 初始化特效
    /// </summary>
    /// <param name="path">特效路径</param>
    /// <param name="parent">作用目标</param>
    /// <param name="isChild">是否作为目标的子物体</param>
    /// <param name="yOffset">特效生成位置y偏移值</param>
    /// <param name="loop">特效循环播放次数</param>
    public virtual void InitEffect(string path, Transform parent, bool isChild = false, float yOffset = 0f,int loop = 0,GlobalEnum.EntityLayer sorttingLayer = GlobalEnum.EntityLayer.None)
    {
        Path = path;
        this.loop = loop > 0;
        Parent = isChild ? parent : Singleton<BattleManager>.Instance.GetEffectRootTrans();
        LocalPosition = isChild ? new Vector3(0f, yOffset, 0) : parent.position;
        LocalRotation = Vector3.zero;
    }


    /// <summary>
    /// 初始化特效
    /// </summary>
    /// <param name="path">特效路径</param>
    /// <param name="panel">作用目标面板</param>
    /// <param name="isChild">是否作为目标的子物体</param>
    /// <param name="yOffset">特效生成位置y偏移值</param>
    /// <param name="loop">特效循环播放次数</param>
    public virtual void InitEffect(string path, UIBasePanel panel, bool isChild = false, float yOffset = 0f,int loop = 0,GlobalEnum.EntityLayer sorttingLayer = GlobalEnum.EntityLayer.None)
    {
        Path = path;
        this.loop = loop > 0;
        Parent = isChild ? panel.transform : Singleton<BattleManager>.Instance.GetEffectRootTrans();
        LocalPosition = isChild ? new Vector3(0f, yOffset, 0) : panel.transform.position;
        LocalRotation = Vector3.zero;
    }
    public virtual void PlayAnim(System.Action callBack = null)
    {
        // Without sequence frames nothing plays, so the effect is not released and the callback is
        // not invoked.
        if(m_SequenceFrames == null)return;
        m_SequenceFrames.PlayAnim(30, loop, true, () =>
        {
            ReleaseEffect();
            Tools.Notify(callBack);
        });
    }

    protected virtual void ReleaseEffect()
    {
        // The handler is removed before target is cleared, because once target is null the monster
        // can no longer be found to unsubscribe, and the pooled effect would keep following it.
        if (target != null)
        {
            if (target is MonsterEntity monsterEntity)
            {
                monsterEntity.OnTransformChangeNotify -= OnOnTransformChange;
            }

            target = null;
        }

        Singleton<PoolManager>.Instance.DisposeEntity(this);
    }

    /// <summary>
    /// 生成特效
    /// </summary>
    public static EffectEntity GenerateEffect<T>(EffectTable table,CannonEntity entity) where T : EffectEntity
    {
        // table.Path serves both as the pool key and as the effect's Path, and table.Loop as the
        // loop count.
        T effectEntity = Singleton<PoolManager>.Instance.GetEntity<T>(table.Path);
        effectEntity.InitEffect(table.Path, entity,false,0f,table.Loop);
        return effectEntity;
    }
}
