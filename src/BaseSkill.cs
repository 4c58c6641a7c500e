/*
 * Provides the shared machinery for cannon skills. The constructor collects every monster within
 * the cannon's range into m_HurtEntitys and subscribes ReleaseSkill to the battle's fail and
 * victory notifications. A subclass's Cast then damages, slows or animates those targets, taking
 * pooled effects through the Play methods, which record them in m_CurSkillEffects. ReleaseSkill
 * returns those effects to the pool, restores monster speeds and drops the subscriptions.
 * RefreshSkill uses a static list to release an older live instance of the same skill type before
 * registering a new one.
 */
using System;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using UnityEngine;

public abstract class BaseSkill
{
    /// <summary>
    /// Targets chosen by distance from the cannon; filled in the constructor and refilled only when
    /// ResetTarget runs again.
    /// </summary>
    protected List<MonsterEntity> m_HurtEntitys;
    protected SkillData m_SkillData;

    /// <summary>
    /// Every pooled effect started through the Play methods, kept so ReleaseSkillEffects can return
    /// all of them to the pool.
    /// </summary>
    protected List<EffectEntity> m_CurSkillEffects = new List<EffectEntity>();
    
    /// <summary>
    /// Completion callback saved by Cast and invoked through Tools.Notify when the skill finishes.
    /// </summary>
    protected Action m_Fnish;
    /// <summary>
    /// 释放技能
    /// </summary>
    /// <param name="fnish"></param>
    public abstract void Cast(Action fnish);
    
    protected static List<BaseSkill> m_UsingSkill = new List<BaseSkill>();

    protected BaseSkill(SkillData data)
    {
        m_SkillData = data;
        m_HurtEntitys = new List<MonsterEntity>();
        // Targets are gathered at construction time, so Cast acts on the monsters that were in
        // range when the skill object was created.
        ResetTarget();

        Singleton<BattleManager>.Instance.OnGameFailNotify += ReleaseSkill;
        Singleton<BattleManager>.Instance.OnGameVictoryNotify += ReleaseSkill;
    }

    /// <summary>
    /// 技能命中目标
    /// </summary>
    protected void ResetTarget()
    {
        List<Entity> monsters = Singleton<BattleManager>.Instance.GetCurSceneMonsters();
        m_HurtEntitys.Clear();
        for (int i = 0; i < monsters.Count; i++)
        {
            MonsterEntity monsterEntity = monsters[i] as MonsterEntity;
            if(monsterEntity == null)
                continue;
            
            float dist = Mathf.Max(Vector2.Distance(monsterEntity.Position, m_SkillData.CannonEntity.Position), 0);
            
            // The range test is strict: with Range 3, a monster exactly 3 units away is not a
            // target.
            if(dist < m_SkillData.CannonEntity.Range)
                m_HurtEntitys.Add(monsterEntity);
        }    
    }

    /// <summary>
    /// 播放命中单位时影响特效
    /// </summary>
    /// <param name="nearEntity"></param>
    protected ParticleEffectEntity PlayHitEffect(MonsterEntity nearEntity)
    {
        SkillParticleEffectEntity effectEntity = Singleton<PoolManager>.Instance.GetEntity<SkillParticleEffectEntity>(m_SkillData.SkillHitTable.Path);
        // Attaches the hit effect to the struck monster, whereas the other two Play methods attach
        // theirs to the cannon.
        effectEntity.InitEffect(m_SkillData.SkillHitTable.Path, nearEntity, false, 0, m_SkillData.SkillHitTable.Loop);
        effectEntity.PlayAnim();
        m_CurSkillEffects.Add(effectEntity);
        
        return effectEntity;
    }
    
    /// <summary>
    /// 播放技能特效
    /// </summary>
    protected ParticleEffectEntity PlaySkillEffect()
    {
        SkillParticleEffectEntity effectEntity = Singleton<PoolManager>.Instance.GetEntity<SkillParticleEffectEntity>(m_SkillData.SkillEffectTable.Path);
        effectEntity.InitEffect(m_SkillData.SkillEffectTable.Path, m_SkillData.CannonEntity, false, 0, m_SkillData.SkillEffectTable.Loop);
        effectEntity.PlayAnim();
        m_CurSkillEffects.Add(effectEntity);
        return effectEntity;
    }
    
    /// <summary>
    /// 播放技能预览时的特效
    /// </summary>
    protected ParticleEffectEntity PlayPreviewSkillEffect()
    {
        // Needs SkillPreviewTable, which SkillData loads only when the actor's preview id is
        // non-zero; otherwise it stays null.
        SkillParticleEffectEntity effectEntity = Singleton<PoolManager>.Instance.GetEntity<SkillParticleEffectEntity>(m_SkillData.SkillPreviewTable.Path);
        effectEntity.InitEffect(m_SkillData.SkillPreviewTable.Path, m_SkillData.CannonEntity, false, 0, m_SkillData.SkillPreviewTable.Loop);
        effectEntity.PlayAnim();
        m_CurSkillEffects.Add(effectEntity);
        return effectEntity;
    }

    /// <summary>
    /// 释放技能特效
    /// </summary>
    protected void ReleaseSkillEffects()
    {
        for (int i = 0; i < m_CurSkillEffects.Count; i++)
        {
            // Effects go back to the pool rather than being destroyed, and the list is cleared
            // afterwards so a later call does not dispose them again.
            Singleton<PoolManager>.Instance.DisposeEntity(m_CurSkillEffects[i]);
        }
        
        m_CurSkillEffects.Clear();
    }

    /// <summary>
    /// 释放技能
    /// </summary>
    public virtual void ReleaseSkill()
    {
        ReleaseSkillEffects();
        
        for (int i = 0; i < m_HurtEntitys.Count; i++)
        {
            // Monsters whose Guid is 0 are skipped, and so are those whose actor can no longer be
            // found.
            if (m_HurtEntitys[i].Guid != 0)
            {
                m_CurSkillEffects.Clear();
                MonsterActor monsterActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<MonsterActor>(m_HurtEntitys[i].Guid);
                if (monsterActor == null)
                    continue;
                
                // Restores the base speed from the monster table scaled by 0.01: a table Speed of
                // 150 becomes 1.5.
                monsterActor.Speed = monsterActor.monsterTable.Speed * 0.01f;
            }
        }
        
        // After this, a later battle end no longer calls this instance.
        Singleton<BattleManager>.Instance.OnGameFailNotify -= ReleaseSkill;
        Singleton<BattleManager>.Instance.OnGameVictoryNotify -= ReleaseSkill;
    }
    
    /// <summary>
    /// 刷新技能 如果有持续性的就释放新的 没有的话就继续积累
    /// </summary>
    /// <param name="skill"></param>
    public static void RefreshSkill(BaseSkill skill)
    {
        // Walks backwards so removing an entry does not skip an unvisited one. Skills match by
        // type name, so casting a second Skill02 releases the first, restoring the speeds it
        // slowed, before the new one is added.
        for (int i = m_UsingSkill.Count - 1; i >= 0; i--)
        {
            BaseSkill baseSkill = m_UsingSkill[i];
            if (baseSkill.GetType().Name == skill.GetType().Name)
            {
                baseSkill.ReleaseSkill();
                m_UsingSkill.Remove(baseSkill);
            }
        }
        
        m_UsingSkill.Add(skill);
    }
}


public class SkillData
{
    protected SkillTable m_SkillTable;
    protected EffectTable m_SkillEffectTable;
    protected EffectTable m_SkillHitTable;
    protected EffectTable m_SkillPreviewTable;
    
    protected CannonEntity m_CannonEntity;
    protected CannonActor m_CannonActor;

    public SkillTable SkillTable { get { return m_SkillTable; } }
    public EffectTable SkillEffectTable { get { return m_SkillEffectTable; } }
    public EffectTable SkillHitTable { get { return m_SkillHitTable; } }
    public EffectTable SkillPreviewTable { get { return m_SkillPreviewTable; } }

    public CannonEntity CannonEntity { get { return m_CannonEntity; } }
    
    public CannonActor CannonActor { get { return m_CannonActor; } }
    
    public SkillData(CannonEntity entity)
    {
        m_CannonEntity = entity;
        m_CannonActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<CannonActor>(entity.Guid);
        // When no cannon actor has the entity's Guid, the constructor stops here and all four
        // table properties stay null.
        if(m_CannonActor == null)
            return;
        
        m_SkillTable = Singleton<TableManager>.Instance.GetTableById<SkillTable>(m_CannonActor.SkillId);
        m_SkillEffectTable = Singleton<TableManager>.Instance.GetTableById<EffectTable>(m_CannonActor.SkillEffectId);
        m_SkillHitTable = Singleton<TableManager>.Instance.GetTableById<EffectTable>(m_CannonActor.SkillHitId);
        if(m_CannonActor.SkillPreviewId != 0)
            m_SkillPreviewTable = Singleton<TableManager>.Instance.GetTableById<EffectTable>(m_CannonActor.SkillPreviewId);
        
    }
}
