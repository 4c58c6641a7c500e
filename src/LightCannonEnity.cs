/*
 * Cannon that attaches a pooled light bullet to itself and, after a short delay, disposes the
 * bullet and hurts the current target. The delayed hit is cancelled when the target dies or
 * changes, when the game fails, or when the cannon is released, so it never lands on a stale
 * target.
 */
using UnityEngine;

public class LightCannonEnity : CannonEntity
{
    public float bulletDelayTime = 0.2f;
    private LightBulletEntity lightBulletEntity;

    protected override void StartAttack()
    {
        base.StartAttack();
        lightBulletEntity = Singleton<PoolManager>.Instance.GetEntity<LightBulletEntity>(FirePath);
        lightBulletEntity.Path = FirePath;
        lightBulletEntity.transform.SetParentKeepScale(transform);
        lightBulletEntity.Fire(this);
        // The delay is the smaller of AtkInterval and bulletDelayTime: an interval of 0.5s gives
        // 0.2s and 0.15s gives 0.15s, so the hit lands no later than one attack interval after
        // firing.
        Singleton<TimeMgr>.Instance.AddTask(AtkInterval > bulletDelayTime ? bulletDelayTime : AtkInterval, false,
            HurtMonster);
    }

    protected override void OnMonsterDie(Entity monster)
    {
        base.OnMonsterDie(monster);
        Singleton<TimeMgr>.Instance.RemoveTask(HurtMonster);
    }

    protected override void OnGameFail()
    {
        base.OnGameFail();
        Singleton<TimeMgr>.Instance.RemoveTask(HurtMonster);
    }

    protected override void OnCannonTargetChange()
    {
        base.OnCannonTargetChange();
        Singleton<TimeMgr>.Instance.RemoveTask(HurtMonster);
    }

    protected override void Release()
    {
        lightBulletEntity = null;
        if (Singleton<TimeMgr>.Instance) Singleton<TimeMgr>.Instance.RemoveTask(HurtMonster);
        base.Release();
    }

    private void HurtMonster()
    {
        if (CurTargetMonsterEntity == null || lightBulletEntity == null) return;
        Singleton<PoolManager>.Instance.DisposeEntity(lightBulletEntity);
        CurTargetMonsterEntity.Hurt(this);
        Singleton<AudioMgr>.Instance.Play(StartAudioPath);
    }
}
