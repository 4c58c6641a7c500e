/*
 * Spine cannon fixed in place: its drag handlers are empty and its level display is hidden. While
 * StartFind is set it retargets the nearest monster within Range every frame, and it clears the
 * target when a notified transform lies farther than Range. Its damage follows UpAttackDataMgr's
 * attack-boost state, which it subscribes to in InitData and unsubscribes from in Release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NoMoveSpineCannonEntity : NormalSpineCannonEnity
{
    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
        base.InitData(actor, parent, position);
        m_LevelEntity.Active = false;
        // Applied once here so that Hurt matches the current state before any notification
        // arrives.
        UpdateUpAtkState(Singleton<UpAttackDataMgr>.Instance.UPAtkState);
        Singleton<UpAttackDataMgr>.Instance.OnUpAttackStateNotify += UpdateUpAtkState;
    }

    protected override void Release()
    {
        Singleton<UpAttackDataMgr>.Instance.OnUpAttackStateNotify -= UpdateUpAtkState;
        base.Release();
    }

    /// <summary>
    /// Example: a base Hurt of 11 with AttackUp 1.5 gives 16, because the cast truncates 16.5.
    /// </summary>
    private void UpdateUpAtkState(bool state)
    {
        // The boost scales the actor's base attack, so it never compounds and ends with the state.
        Hurt = (int)((BaseActor as CannonActor).Hurt * (state ? AttackUp : 1));
    }


    protected override void StartAttackTween()
    {
        PlayAnim(Singleton<UpAttackDataMgr>.Instance.UPAtkState ? GlobalEnum.AniState.AttackUpOn : GlobalEnum.AniState.Attack);
    }

    protected override void OnBeginDrag(PointerEventData data)
    {
    }

    protected override void OnEndDrag(PointerEventData data)
    {
    }

    protected override void OnEntityTransformChange(Transform trans)
    {
        base.OnEntityTransformChange(trans);
        if (Vector3.Distance(trans.position, Position) > Range) CurTargetMonsterEntity = null;
    }

    protected override void Update()
    {
        base.Update();
        if (!initData) return;
        if (StartFind) CurTargetMonsterEntity = FindNearMonster(Range);
    }
}
