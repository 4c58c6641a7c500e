/*
 * Damages each in-range monster once, slows it by the table's Slow percent and plays a hit effect
 * on it. After the scaled Duration it releases the skill, which restores the table speed, and
 * reports completion.
 */
using System;
using UnityEngine;

public class Skill02 : BaseSkill
{
    public Skill02(SkillData data) : base(data)
    {
    }

    public override void Cast(Action fnish)
    {
        if (m_SkillData.CannonEntity)
        {
            m_Fnish = fnish;
            
            m_SkillData.CannonEntity.DisappearType = GlobalEnum.DisappearType.SkillDie;
            
            PlaySkillEffect();
            
            // 伤害
            int damage = (int) (m_SkillData.CannonEntity.Damage * m_SkillData.SkillTable.SkillDamage * 0.01f); 
            
            foreach (MonsterEntity monsterEntity in m_HurtEntitys)
            {
                // Slow 30 on a current speed of 2 gives 2 × 0.7 = 1.4; the new speed is set on the
                // actor, not the entity.
                float speed = monsterEntity.Speed * (1f - m_SkillData.SkillTable.Slow * 0.01f);
                
                var monsterActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<MonsterActor>(monsterEntity.Guid);
                if(monsterActor != null)
                {
                    monsterActor.Speed = speed;
                    
                    monsterEntity.SkillHurt(damage);
                    if (monsterEntity != null)
                    {
                        PlayHitEffect(monsterEntity);
                    }
                }
            }

            float duration = m_SkillData.SkillTable.Duration * 0.01f;


            // The cannon dies right after this task is scheduled, while the slow lasts until the
            // task fires.
            Singleton<TimeMgr>.Instance.AddTask(duration, false, () =>
            {
                ReleaseSkill();
                Tools.Notify(m_Fnish);
            });
            
            m_SkillData.CannonActor?.Dead();
        }
    }
}
