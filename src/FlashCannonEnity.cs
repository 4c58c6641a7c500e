/*
 * Cannon with a persistent flash beam: StartAttack parents a pooled flash bullet to the cannon and
 * registers HurtMonster with TimeMgr at AtkInterval, and each run damages the current target and
 * plays the attack sound. RemoveEvents drops that task when the target dies or changes, when the
 * game fails, or when the cannon is released.
 */
using UnityEngine;

public class FlashCannonEnity : CannonEntity
{
    private FlashBulletEntity flashBulletEntity;

    private void RemoveEvents()
    {
        // The null-conditional lets teardown proceed when no TimeMgr instance is left.
        Singleton<TimeMgr>.Instance?.RemoveTask(HurtMonster);
    }

    protected override void OnMonsterDie(Entity monster)
    {
        base.OnMonsterDie(monster);
        RemoveEvents();
    }

    protected override void OnGameFail()
    {
        base.OnGameFail();
        RemoveEvents();
    }

    protected override void StartAttack()
    {
        base.StartAttack();

        flashBulletEntity = Singleton<PoolManager>.Instance.GetEntity<FlashBulletEntity>(FirePath);
        flashBulletEntity.Path = FirePath;
        flashBulletEntity.transform.SetParentKeepScale(transform);
        flashBulletEntity.Fire(this);
        Singleton<TimeMgr>.Instance.AddTask(AtkInterval, true, HurtMonster);
    }

    protected override void OnCannonTargetChange()
    {
        base.OnCannonTargetChange();
        RemoveEvents();
    }

    private void HurtMonster()
    {
        if (CurTargetMonsterEntity == null || flashBulletEntity == null) return;
        Singleton<AudioMgr>.Instance.Play(StartAudioPath);
        CurTargetMonsterEntity.Hurt(this);
    }

    protected override void Release()
    {
        RemoveEvents();
        base.Release();
    }
}
