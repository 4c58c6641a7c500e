/*
 * Cast slows each in-range monster, sets SkillNotBreakState on its actor and plays the wind hit
 * animation. A timer disposes the skill effect after the scaled Duration and then calls
 * ReleaseSkill, which restores each speed, clears the flag and only then applies the damage.
 */
using System;
public class Skill03 : BaseSkill
{
    public Skill03(SkillData data) : base(data)
    {
    }

    public override void Cast(Action fnish)
    {
        if (m_SkillData.CannonEntity)
        {
            m_Fnish = fnish;
            
            m_SkillData.CannonEntity.DisappearType = GlobalEnum.DisappearType.SkillDie;
            
            var effet = PlaySkillEffect();

            float duration = m_SkillData.SkillTable.Duration * 0.01f;
            // The task is scheduled before the targets are changed; it disposes the effect itself
            // and then calls the override below.
            Singleton<TimeMgr>.Instance.AddTask(duration, false, () =>
            {
                Singleton<PoolManager>.Instance.DisposeEntity(effet);
                ReleaseSkill();
                Tools.Notify(m_Fnish);
            });
            
            foreach (MonsterEntity monsterEntity in m_HurtEntitys)
            {
                float speed = monsterEntity.Speed * (1f - m_SkillData.SkillTable.Slow * 0.01f);
                
                var monsterActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<MonsterActor>(monsterEntity.Guid);
                if(monsterActor != null)
                {
                    monsterActor.Speed = speed;
                    monsterActor.SkillNotBreakState = true;
                    if (monsterEntity != null)
                    {
                        monsterEntity.PlayAnim(GlobalEnum.AniState.SkillHit_Wind);
                    }
                }
            }
            
            m_SkillData.CannonActor?.Dead();
        }
    }
    

    /// <summary>
    /// Replaces the base release without calling it, so speeds are restored here and the battle-end
    /// subscriptions stay in place. Those notifications also reach this method and so also deal the
    /// damage.
    /// </summary>
    public override void ReleaseSkill()
    {
        ReleaseSkillEffects();
        int damage = (int)(m_SkillData.CannonEntity.Damage * m_SkillData.SkillTable.SkillDamage * 0.01f);
        for (int i = 0; i < m_HurtEntitys.Count; i++)
        {
            if (m_HurtEntitys[i].Guid != 0)
            {
                MonsterActor monsterActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<MonsterActor>(m_HurtEntitys[i].Guid);
                if (monsterActor == null)
                    continue;
                
                monsterActor.Speed = monsterActor.monsterTable.Speed * 0.01f;
                monsterActor.SkillNotBreakState = false;

                m_HurtEntitys[i].SkillHurt(damage);
            }
        }
    }
}
