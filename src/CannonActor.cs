/*
 * Wraps a cannon's CannonTable row as an Actor, turning its hundredths fields into floats and
 * copying its int arrays into fresh lists. ChangeCannon stores a new level and attack type, asks
 * WordManager for the row matching them and swaps it in, so every stat getter then reads the new
 * row. Writes to Hp and GridIndex and each ChangeCannon raise ActorChangeNotify with this actor,
 * even when the value did not change.
 */
using System.Collections.Generic;
using UnityEngine;

public class CannonActor : Actor {

    /// <summary>
    /// Source of every stat getter below; the getters dereference it, so reading a stat needs a
    /// non-null row.
    /// </summary>
    protected CannonTable cannonTable;
    private int m_GridIndex;

    public float AttackSpeed {
        get {
            // The table keeps this in hundredths: a Speed of 150 reads as 1.5. AtkInterval, Crit,
            // range and AttackUp are scaled the same way.
            return cannonTable.Speed * 0.01f;
        }
    }
    /// <summary>
    /// 伤害
    /// </summary>
    public int Hurt {
        get {
             return cannonTable.Atk;
        }
    }

    
    public string FirePath {
        get {
            return cannonTable.FirePath;
        }
    }

    public string StartFirePath {
        get {
            return cannonTable.StartFirePath;
        }
    }

    public string FireAttackdePath {
        get {
            return cannonTable.FireAttackdePath;
        }
    }

    public int CannonType {
        get {
            return cannonTable.Type;
        }
    }

    /// <summary>
    /// 攻速间隔
    /// </summary>
    public float AtkInterval {
        get {
            return cannonTable.AtkInternal * 0.01f;
        }
    }

    public string StartAudioPath {
        get {
            return cannonTable.StartAudioPath;
        }
    }

    public string EndAudioPath {
        get {
            return cannonTable.EndAudioPath;
        }
    }

    public float Crit {
        get {
            return cannonTable.Crit * 0.01f;
        }
    }

    public int Damage {
        get {
            return cannonTable.Damage;
        }
    }

    public float range {
        get {
            return cannonTable.Range * 0.01f;
        }
    }

    public int SkillId {
        get {
            return cannonTable.SkillId;
        }
    }

    public int SkillEffectId {
        get {
            return cannonTable.SkillEffectId;

        }
    }

    public int SkillHitId {
        get {
            return cannonTable.SkillHitId;
        }
    }

    public int SkillPreviewId {
        get {
            return cannonTable.SkillPreviewId;
        }
    }

    /// <summary>
    /// 基碓攻击状态上浮比例
    /// </summary>
    public float AttackUp {
        get {
            return cannonTable.AttackUp * 0.01f;
        }
    }

    /// <summary>
    /// 合成公式
    /// </summary>
    List<int> m_Formula = new List<int>();
    public List<int> Formula {
        get {
            // Builds a new list on each read, so edits to the returned list never reach the table
            // and are gone at the next read.
            m_Formula = new List<int>();
            for(int i = 0; i < cannonTable.Formula.Length; i++) {
                m_Formula.Add(cannonTable.Formula[i]);
            }
            return m_Formula;
        }
        private set {

        }
    }
    /// <summary>
    /// 被吃掉类型
    /// </summary>
    List<int> m_Target = new List<int>();
    public List<int> Target {
        get {
            m_Target = new List<int>();
            for(int i = 0; i < cannonTable.Target.Length; i++) {
                m_Target.Add(cannonTable.Target[i]);
            }
            return m_Target;
        }
        private set {

        }
    }

    public string DiePath {
        get {
            return cannonTable.DiePath;
        }
    }

    /// <summary>
    /// Starts at 1, and Dead writes 0 through the setter, so death is reported to listeners like
    /// any other change.
    /// </summary>
    int m_Hp = 1;
    /// <summary>
    /// 当前生命值
    /// </summary>
    public int Hp {
        get {
            return m_Hp;
        }
        set {
            m_Hp = value;
            Tools.Notify(ActorChangeNotify, this);
        }
    }

    /// <summary>
    /// 格子下标
    /// </summary>
    public int GridIndex {
        get {
            return m_GridIndex;
        }
        set {
            m_GridIndex = value;
            Tools.Notify(ActorChangeNotify, this);

        }
    }

    int m_AttackType = 1;
    public int AttackType {
        get {
            return m_AttackType;
        }
        private set {
            m_AttackType = value;
        }
    }

    int m_Lv = 1;
    public int LV {
        get {
            return m_Lv;
        }
        private set {
            m_Lv = value;
        }
    }

    /// <summary>
    /// Level and type are stored first, the row is looked up from them, and the notify comes last
    /// so listeners read the new stats. If no CannonTable matches, cannonTable becomes null while
    /// Path keeps its old value.
    /// </summary>
    public void ChangeCannon(int lv,int type) {
        LV = lv;
        AttackType = type;
        ResetParam(lv,type);
        Tools.Notify(ActorChangeNotify, this);
    }

    /// <summary>
    /// Runs the empty base constructor, leaving m_BaseTable null and Guid 0, so the inherited Id
    /// has no row to read until ChangeCannon supplies one.
    /// </summary>
    public CannonActor(CannonTable table) {
        cannonTable = table;
        if (cannonTable != null)
        {
            Path = cannonTable.Path;
        }
    }
    public CannonActor(CannonTable table, int guid) : base(table, guid) {
        // The base constructor stored table in m_BaseTable, so this cast yields the same row, or
        // null when table is null.
        cannonTable = m_BaseTable as CannonTable;
        if (cannonTable != null) {
            Path = cannonTable.Path;
        }
    }

    /// <summary>
    /// 根据lv  修改大炮数据
    /// </summary>
    private void ResetParam(int LV,int type) {
        m_BaseTable = SingleDataMgr<WordManager>.Instance.GetCannonTableByLv(LV,type);
        cannonTable = m_BaseTable as CannonTable;
        if (cannonTable != null) {
            Path = cannonTable.Path;
        }
    }

    public virtual void Dead() {
        Hp = 0;
    }
}
