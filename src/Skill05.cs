/*
 * Slows the in-range monsters, puts a hit effect on each and registers a repeating task that
 * damages them every scaled Interval. After the scaled Duration it releases the skill, stopping
 * that task, and reports completion.
 */
using System;
using UnityEngine;

public class Skill05 : BaseSkill
{
    public Skill05(SkillData data) : base(data)
    {
    }
    
    public override void Cast(Action fnish)
    {
        if (m_SkillData.CannonEntity)
        {
            m_Fnish = fnish;
            
            m_SkillData.CannonEntity.DisappearType = GlobalEnum.DisappearType.SkillDie;
            
            PlaySkillEffect();
            
            float duration = m_SkillData.SkillTable.Duration * 0.01f;

            Singleton<TimeMgr>.Instance.AddTask(duration, false, () =>
            {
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
                    
                    PlayHitEffect(monsterEntity);
                }
            }

            // The repeat flag is true here; an Interval of 50 reaches the timer as 0.5.
            Singleton<TimeMgr>.Instance.AddTask(m_SkillData.SkillTable.Interval * 0.01f, true, InterValHurt);
            
            m_SkillData.CannonActor?.Dead();
        }
    }

    /// <summary>
    /// Reads the cannon's Damage again on every tick.
    /// </summary>
    private void InterValHurt()
    {
        int damage = (int)(m_SkillData.CannonEntity.Damage * m_SkillData.SkillTable.SkillDamage * 0.01f);

        for (int i = 0; i < m_HurtEntitys.Count; i++)
        {
            MonsterEntity monsterEntity = m_HurtEntitys[i];
            if(monsterEntity != null)
                monsterEntity.SkillHurt(damage);
        }
    }

    public override void ReleaseSkill()
    {
        base.ReleaseSkill();
        ReleaseSkillEffects();
        
        // Passes the same instance method that Cast registered, so the timer can match and drop
        // the repeating task.
        Singleton<TimeMgr>.Instance.RemoveTask(InterValHurt);
    }
}
