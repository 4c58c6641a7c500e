/*
 * Fire drives a ScaleEffectComp toward the cannon's target. OnAttachTarget is empty, so contact
 * deals no damage, and the bullet ends only through the base class's release events.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class LightBulletEntity : BulletEntity
{
    ScaleEffectComp m_ScaleEffectComp;
    bool removed = false;

    protected override void Init()
    {
        base.Init();
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.ButtleUp.ToString());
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
        m_ScaleEffectComp.PlayAnim(CannonEntity.CurTargetMonsterEntity.transform, true, -0.5f);
    }

    protected override void OnAttachTarget(MonsterEntity monster)
    {
    }
}
