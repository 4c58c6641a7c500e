/*
 * Instant skill: damages every target by the cannon's damage scaled by the table's SkillDamage
 * percent, kills the cannon and reports completion in the same call.
 */
using System;
using UnityEngine;

public class Skill01 : BaseSkill
{
    public override void Cast(Action fnish)
    {
        if (m_SkillData.CannonEntity)
        {
            m_Fnish = fnish;
            
            m_SkillData.CannonEntity.DisappearType = GlobalEnum.DisappearType.SkillDie;
            
            PlaySkillEffect();
            
            foreach (MonsterEntity monsterEntity in m_HurtEntitys)
            {
                // Damage 200 with SkillDamage 150 gives 200 × 150 × 0.01 = 300.
                int damage = (int)(m_SkillData.CannonEntity.Damage * m_SkillData.SkillTable.SkillDamage * 0.01f);
                monsterEntity.SkillHurt(damage);
            }
            
            m_SkillData.CannonActor?.Dead();

            Tools.Notify(m_Fnish);
        }
    }

    public Skill01(SkillData data) : base(data)
    {
    }
};
