/*
 * Shows the bullet as an effect instead of sending it across the field. Fire starts a frame
 * animation and drives ScaleEffectComp toward the cannon's target. Collisions do nothing, so the
 * bullet leaves only through the base class's release events.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class FlashBulletEntity : BulletEntity
{
    private ScaleEffectComp m_ScaleEffectComp;

    protected override void Init()
    {
        base.Init();
        originalScale = 0.2f;
        // The frame player is added only when none is set yet.
        if (m_SequenceFrames == null)
        {
            m_SequenceFrames = gameObject.AddComponent<SequenceFrames>();
        }

        m_ScaleEffectComp = gameObject.GetComponent<ScaleEffectComp>();
        // Reuses an existing ScaleEffectComp before adding one, so a pooled object does not gather
        // duplicates.
        m_ScaleEffectComp =
            m_ScaleEffectComp == null ? gameObject.AddComponent<ScaleEffectComp>() : m_ScaleEffectComp;
    }

    protected override void Release()
    {
        base.Release();
        m_ScaleEffectComp = null;
    }

    public override void Fire(CannonEntity cannon)
    {
        base.Fire(cannon);
        m_SequenceFrames.PlayAnim(30, true, false);
        m_ScaleEffectComp.PlayAnim(CannonEntity.CurTargetMonsterEntity.transform, false, 0);
    }

    protected override void OnAttachTarget(MonsterEntity monster)
    {
    }
}
