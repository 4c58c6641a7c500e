/*
 * A bullet that flies from its cannon toward the cannon's target at the cannon's Speed through
 * MoveComp. On contact it damages only that target, then returns to the pool.
 */
using Spine.Unity;
using UnityEngine;

public class NormalBulletEntity : BulletEntity
{
    protected MoveComp m_MoveComp;

    protected override void Init()
    {
        base.Init();
        originalScale = 1f;
        m_MoveComp = gameObject.GetComponent<MoveComp>();
        if (m_MoveComp == null)
        {
            m_MoveComp = gameObject.AddComponent<MoveComp>();
        }
    }

    public override void Fire(CannonEntity cannon)
    {
        base.Fire(cannon);
        transform.position = cannon.Position;
        m_MoveComp.Move(new MoveData(transform, CannonEntity.CurTargetMonsterEntity.transform,
            cannon.Speed));
    }

    protected override void Release()
    {
        // The move stops before the base unhooks events, so a released bullet no longer follows
        // its target.
        m_MoveComp.Stop();
        base.Release();
    }

    protected override void OnAttachTarget(MonsterEntity monster)
    {
        // If the cannon or its target is already gone, the bullet returns to the pool without
        // dealing damage.
        if (CannonEntity == null || CannonEntity.CurTargetMonsterEntity == null)
        {
            Singleton<PoolManager>.Instance.DisposeEntity(this, false);
            return;
        }

        // Only the cannon's current target, matched by Guid, takes damage; other monsters crossed
        // on the way are ignored.
        if (monster.Guid == CannonEntity.CurTargetMonsterEntity.Guid)
        {
            monster.Hurt(CannonEntity);
            Singleton<PoolManager>.Instance.DisposeEntity(this, false);
        }
    }
}
