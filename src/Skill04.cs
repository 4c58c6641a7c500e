/*
 * Plays a preview effect on the cannon first. When the scaled Duration elapses, it reports
 * completion, kills the cannon, swaps the preview for the skill effect and damages the monsters in
 * range at that moment.
 */
using System;
using UnityEngine;

public class Skill04 : BaseSkill
{
    public Skill04(SkillData data) : base(data)
    {
    }
    
    public override void Cast(Action fnish)
    {
        if (m_SkillData.CannonEntity)
        {
            m_Fnish = fnish;
            
            m_SkillData.CannonEntity.DisappearType = GlobalEnum.DisappearType.SkillDie;

            // Requires the cannon actor to have a non-zero preview id, since otherwise
            // SkillPreviewTable is null.
            var preEffet =  PlayPreviewSkillEffect();

            float duration = m_SkillData.SkillTable.Duration * 0.01f;

            Singleton<TimeMgr>.Instance.AddTask(duration, false, () =>
            {
                Tools.Notify(m_Fnish);
                m_SkillData.CannonActor?.Dead();
                Singleton<PoolManager>.Instance.DisposeEntity(preEffet);

                PlaySkillEffect();
                // 伤害
                int damage = (int) (m_SkillData.CannonEntity.Damage * m_SkillData.SkillTable.SkillDamage * 0.01f);
                // Targets are gathered again here because monsters move during the preview delay;
                // this replaces the list built by the constructor.
                ResetTarget();
                foreach (MonsterEntity monsterEntity in m_HurtEntitys)
                {
                     if(SingleDataMgr<WordManager>.Instance.GetActorByGuId<MonsterActor>(monsterEntity.Guid) != null)
                     {
                         if(monsterEntity != null)
                         {
                             monsterEntity.SkillHurt(damage);
                             PlayHitEffect(monsterEntity);
                         }
                     }
                }

            });

        }
    }
}
