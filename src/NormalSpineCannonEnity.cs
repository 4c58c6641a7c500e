/*
 * Spine-animated cannon that plays its Attack animation and fires a pooled normal bullet from its
 * own position under the battle bullet root, with the attack sound.
 */
using UnityEngine;

public class NormalSpineCannonEnity : CannonEntity
{
    protected override void StartAttackTween()
    {
        PlayAnim(GlobalEnum.AniState.Attack);
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        NormalBulletEntity entity = Singleton<PoolManager>.Instance.GetEntity<NormalBulletEntity>(FirePath);
        entity.Position = Position;
        entity.Path = FirePath;
        entity.Parent = Singleton<BattleManager>.Instance.GetButtleRootTrans();
        entity.Fire(this);
        Singleton<AudioMgr>.Instance.Play(StartAudioPath);
    }

    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
        InitSpine(false);
        base.InitData(actor, parent, position);
        // Set after base.InitData so the Cannon sorting layer replaces any layer that call
        // assigned.
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Cannon.ToString());
        bool tipOn = Singleton<UpAttackDataMgr>.Instance.UPAtkState;
    }
}
