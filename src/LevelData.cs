/*
 * Reads a GameLevelTable row for the running level, converting hundredths into seconds and
 * factors, and tracks the current monster wave and the level result. Setting the result also fixes
 * the reward, and changing the wave notifies listeners.
 */
using System;
using UnityEngine;

public class LevelData{

    /// <summary>
    /// Table ids for levels are offset by this: row 30005 reads as Level 5.
    /// </summary>
    const int ID = 30000;
    GameLevelTable m_GameLevelTable;

    private bool m_isSuccess;
    private int m_Reward;

    private int m_MosterWave = 1;

    public Action<int> OnMonsterWaveNotify;
    public LevelData(GameLevelTable levelTable) {
        m_GameLevelTable = levelTable;
    }

    public int Level {
        get {
            return m_GameLevelTable.Id - ID;
        }
    }

    public int TableLevel {
        get {
            return m_GameLevelTable.Id;
        }
    }

    public int levelType {
        get {
            return m_GameLevelTable.Type;
        }
    }

    public int[] MonsterGroup {
        get {
            return m_GameLevelTable.MonsterGroup;
        }
    }

    public string Map {
        get {
            return m_GameLevelTable.Map;
        }
    }

    public int Grass {
        get {
            return m_GameLevelTable.Grass;
        }
    }

    /// <summary>
    /// 生成怪物时间间隔
    /// </summary>
    public float MonsterInternal {
        get {
            // Hundredths to seconds: 150 gives 1.5.
            return m_GameLevelTable.MonsterInternal * 0.01f;
        }
    }

    /// <summary>
    /// 怪物组之间间隔时间
    /// </summary>
    public float GroupInternal {
        get {
            return m_GameLevelTable.GroupInternal * 0.01f;
        }
    }

    /// <summary>
    /// 背景
    /// </summary>
    public string BgPath {
        get {
            // Looks the decoration row up again on each read.
            return Singleton<TableManager>.Instance.GetTableById<ScenesDecorationTable>(m_GameLevelTable.DecorationId).Bg;
        }
    }

    /// <summary>
    /// 地
    /// </summary>
    public string GroundPath {
        get {
            return Singleton<TableManager>.Instance.GetTableById<ScenesDecorationTable>(m_GameLevelTable.DecorationId).Ground;
        }
    }

    /// <summary>
    /// 锁定几个果树
    /// </summary>
    public int LockFruit {
        get {
            return m_GameLevelTable.LockFruit;
        }
    }

    public string Reveal {
        get {
            return m_GameLevelTable.Reveal;
        }
    }

    public float Factor {
        get {
            // A value of 150 reads as 1.5; MonsterActor multiplies table Hp by it.
            return m_GameLevelTable.Factor * 0.01f;
        }
    }

    /// <summary>
    /// 成功&失败
    /// </summary>
    public bool isSuccess {
        get {
            return m_isSuccess;
        }
        private set {
            m_isSuccess = value;
            // The reward follows the result: success takes the row's Award, failure 0, and
            // SetLevelSuccess is the only way either changes.
            Reward = value ? m_GameLevelTable.Award : 0;
        }
    }

    /// <summary>
    /// 关卡奖励
    /// </summary>
    public int Reward {
        get {
            return m_Reward;
        }
        private set {
            m_Reward = value;
        }
    }

    public int MosterWave {
        get {
            return m_MosterWave;
        }
        private set {
            // Listeners hear every set, even a repeat of the same wave; the wave starts at 1 with
            // no notify.
            m_MosterWave = value;
            Tools.Notify(OnMonsterWaveNotify, m_MosterWave);
        }
    }

    public void ChangeMosterWave(int wave) {
        MosterWave = wave;
    }

    public void SetLevelSuccess(bool isTrue) {
        isSuccess = isTrue;
    }
}
