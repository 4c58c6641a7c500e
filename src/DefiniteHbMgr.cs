/*
 * Tracks which timed reward row the player is on and counts down its interval once a second.
 * InitData fetches the player's saved record, OnInit selects its row through TakeTimingHbId,
 * starts the tick and hooks the player's reset, then the caller's callback runs. SaveData sends
 * the record back as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时红包信息
/// </summary>
[Serializable]
public class DefiniteHb {
    /// <summary>
    /// id
    /// </summary>
    public string Guid;
    /// <summary>
    /// 领取表id
    /// </summary>
    public int Id;
}

/// <summary>
/// 定时红包管理
/// </summary> 
public class DefiniteHbMgr : SingleDataMgr<DefiniteHbMgr> {

    public Action<TimingHBTable> TimingHBTableChangeNotify;
    public Action<int> RemainTimeNotify;

    /// <summary>
    /// 定时红包配置表
    /// </summary>
    List<TimingHBTable> m_TimingHBTables;
    /// <summary>
    /// 当前玩家定时红包数据
    /// </summary>
    DefiniteHb m_CurDefiniteHb;
    /// <summary>
    /// 当前领取定时红包信息
    /// </summary>
    public TimingHBTable TimingHBTable { get; private set; }
    /// <summary>
    /// 剩余时间
    /// </summary>
    int m_RemainTime = 0;
    /// <summary>
    /// 当前领取剩余时间
    /// </summary>
    public int RemainTime {
        get {
            return m_RemainTime;
        }
        private set {
            m_RemainTime = value;
            // Values from zero up are stored and broadcast; a negative value is clamped to 0
            // without a notify, so after reaching 0 the tick keeps running but listeners hear
            // nothing more. Example: 1 becomes 0 and is sent, and the next tick stores 0 silently.
            if(m_RemainTime >=0) {
                Tools.Notify(RemainTimeNotify,value);
            }
            else {
                m_RemainTime = 0;
            }
        }
    }

    public int TakeTimingHbId {
        get {
            return m_CurDefiniteHb.Id;
        }
        set {
            // Ids up to the last row's Id select that row and restart the countdown from its
            // TimeInterval; a larger id is still saved but leaves TimingHBTable null, which
            // listeners receive.
            if (value <= m_TimingHBTables[m_TimingHBTables.Count - 1].Id) {
                m_CurDefiniteHb.Id = value;
                TimingHBTable = m_TimingHBTables.Find(a =>a.Id ==  m_CurDefiniteHb.Id);
                RemainTime = TimingHBTable.TimeInterval;
            }
            else {
                m_CurDefiniteHb.Id = value;
                TimingHBTable = null;
            }
            Tools.Notify(TimingHBTableChangeNotify, TimingHBTable);
        }
    }

    public void InitData(Action callBack) {
        Singleton<NetManager>.Instance.GetDefiniteHb(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, (string content) => {
            OnInit(content);
            Tools.Notify(callBack);
        });
    }

    public void SaveData () {
        Singleton<NetManager>.Instance.SendDefiniteHb(JsonUtility.ToJson(m_CurDefiniteHb));
    }

    private void OnInit(string data) {
        m_TimingHBTables = Singleton<TableManager>.Instance.GetTables<TimingHBTable>();
        m_CurDefiniteHb = NetHelper.GetObject<DefiniteHb>(data);
        TakeTimingHbId = m_CurDefiniteHb.Id;

        Singleton<TimeMgr>.Instance.AddTask(1, true, Timer);
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnResetNotify += ResetData;
    }

    private void ResetData() {
        // 第一次领取红包
        TakeTimingHbId = 1;
    }

    private void Timer() {
        RemainTime--;
    }
}
