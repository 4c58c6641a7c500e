/*
 * Basic cannon: each attack pulses its scale, fires a pooled normal bullet from its own position
 * under the battle bullet root, then plays the attack sound.
 */
using DG.Tweening;
using UnityEngine;

public class NormalCannonEnity : CannonEntity
{
    protected override void StartAttackTween()
    {
        base.StartAttackTween();
        // Each half of the pulse takes 0.1s, or half of AtkInterval when that is 0.1 or less: an
        // interval of 0.08 gives 0.04, so the shrink to 0.8 and back fit in one interval.
        float atkScaleTime = AtkInterval > 0.1f ? 0.1f : AtkInterval * 0.5f;
        Vector3 originScale = Vector3.one * originalScale;
        Sequence sequence = DOTween.Sequence();
        sequence.SetAutoKill(true).Append(transform.DOScale(originScale * 0.8f, atkScaleTime)).Append(transform.DOScale(originScale, atkScaleTime)).Play();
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
        base.InitData(actor, parent, position);
    }
}
