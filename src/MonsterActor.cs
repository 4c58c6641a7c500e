/*
 * Actor holds what every game piece shares: its table row, guid, resource path and a change event.
 * MonsterActor scales the row's hp by the current level's factor, converts speed, and notifies
 * listeners on each hp or speed write, dropping them once hp goes below zero.
 */
using System;
using UnityEngine;

public class Actor {
    public Action< Actor> ActorChangeNotify;
    protected string m_Path;
    protected BaseTable m_BaseTable;

    public int Guid { get; protected set;}

    /// <summary>
    /// Reads the row given to the two-argument constructor, so an actor made with the empty one has
    /// no row here.
    /// </summary>
    public int Id {
        get {
            return m_BaseTable.Id;
        }
    }

    public string Path {
        get {
            return m_Path;
        }
        set {
            m_Path = value;
        }
    }

    public Actor() {

    }

    public Actor(BaseTable table, int guid) {
        Guid = guid;
        m_BaseTable = table;
    }
}

public class MonsterActor : Actor {
     public MonsterTable monsterTable;
    private int m_Hp;
    private bool m_SkillNotBreakState;
    private float m_Speed;
    /// <summary>
    /// 怪物
    /// </summary>
    public MonsterActor(MonsterTable table, int guid) :base(table,guid) {
        monsterTable = this.m_BaseTable as MonsterTable;
        Guid = guid;
        if (SingleDataMgr<WordManager>.Instance.CurLevelData != null)
        {
            // Hp 200 with a Factor of 1.5 gives 300; the cast truncates, so 101 gives 151.
            Hp = (int)(table.Hp * SingleDataMgr<WordManager>.Instance.CurLevelData.Factor);
        }
        else
        {
            Hp = table.Hp;
        }
        Speed = monsterTable.Speed * 0.01f;
        MaxHp = Hp;
        Path = table.Path;
    }

    /// <summary>
    /// 怪物最大生命值
    /// </summary>
    public int MaxHp {
        get;
        private set;
    }

    /// <summary>
    /// 当前生命值
    /// </summary>
    public int Hp {
        get {
            return m_Hp;
        }
        set {
            // While this is set every write is dropped, Dead included.
            if (SkillNotBreakState) {
                return;
            }
            m_Hp = value;

            Tools.Notify( ActorChangeNotify, this);

            // Listeners get the negative value first and are then cleared; a value of exactly 0,
            // as Dead writes, keeps them.
            if (m_Hp < 0) {
                ActorChangeNotify = null;
            }
        }
    }

    public bool SkillNotBreakState {
        get {
            return m_SkillNotBreakState;
        }
        set {
            m_SkillNotBreakState = value;
        }
    }

    /// <summary>
    /// 怪物类型
    /// </summary>
    public GlobalEnum.CannonType Type {
        get {
            return (GlobalEnum.CannonType)monsterTable.Type;
        }
    }

    /// <summary>
    /// 怪物速度
    /// </summary>
    public float Speed {
        get {
            return m_Speed;
        }
        set {
            m_Speed = value;
            Tools.Notify(ActorChangeNotify, this);
        }
    }

    public virtual void Dead() {
        Hp = 0;
    }
}
