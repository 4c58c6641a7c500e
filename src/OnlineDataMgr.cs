/*
 * Counts down a repeating online-reward interval and adds one coin to a stored pool each time it
 * runs out, mirroring the pool into the current player's info. InitData registers Timer with
 * TimeMgr, reads the interval for the player's scene level, and then loads the saved pool. Each
 * Timer call decrements the remaining time, and TakeCoins moves the pool into the player's coins.
 */
using System;
using UnityEngine;

public class OnlineDataMgr : SingleDataMgr<OnlineDataMgr>
{
    /// <summary>
    /// 在线奖励剩余时间变化
    /// </summary>
    public Action<int> OnlineRemainTimeNotify = null;
    /// <summary>
    /// 在线奖励红包个数变化
    /// </summary>
    public Action<int> OnlineCoinsNotify = null;

    /// <summary>
    /// 已有在线奖励
    /// </summary>
    private int m_HaveOnLineCoins;
    public int HaveOnLineCoins
    {
        get { return m_HaveOnLineCoins; }
        private set
        {
            m_HaveOnLineCoins = value;
            // Writes straight to PlayerInfo.OnlineCoins, so the pool and the saved player value
            // stay equal after every assignment.
            SingleDataMgr<WordManager>.Instance.CurPlayer.PlayerInfo.OnlineCoins = value;
            Tools.Notify(OnlineCoinsNotify, value);

        }
    }

    /// <summary>
    /// 当前剩余在线时间
    /// </summary>
    private int m_CurOnlineRemainTime;
    public int CurOnlineRemainTime
    {
        get { return m_CurOnlineRemainTime; }
        private set
        {
            m_CurOnlineRemainTime = value;
            // Rollover example: with an interval of 60, a remaining time of 1 decremented to 0
            // adds one coin and resets to 60, so listeners are sent 60 rather than 0.
            if (m_CurOnlineRemainTime <= 0)
            {
                HaveOnLineCoins++;
                m_CurOnlineRemainTime = m_InternalTime;
            }
            Tools.Notify(OnlineRemainTimeNotify, m_CurOnlineRemainTime);
        }
    }
    //间隔时间
    private int m_InternalTime;

    #region 初始化数据

    public void InitData()
    {
        Singleton<TimeMgr>.Instance.AddTask(1,true, Timer);
        var sencelv = (SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv == 0) ? 1 : SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv;
        OnLineTable onLineTable = Singleton<TableManager>.Instance.GetTableById<OnLineTable>(sencelv);
        if (onLineTable != null)
        {
            TimeTable timeTable = Singleton<TableManager>.Instance.GetTableById<TimeTable>(onLineTable.TimeId);
            // m_InternalTime is assigned first, so any reset inside the setter already uses the
            // new interval; a Time of 6000 gives 60 after truncation.
            CurOnlineRemainTime = m_InternalTime = (int)(timeTable.Time * 0.01f);
        }
        // Loaded last, so this saved value replaces any coin added by the assignment above.
        HaveOnLineCoins = SingleDataMgr<WordManager>.Instance.CurPlayer.OnlineCoins;
    }
    /// <summary>
    /// 领取在线奖励红包
    /// </summary>
    public void TakeCoins()
    {
        // The pool is handed over before it is zeroed, because the player call needs the current
        // amount.
        SingleDataMgr<WordManager>.Instance.CurPlayer.TakeOnlineCoins(HaveOnLineCoins);
        HaveOnLineCoins = 0;
    }
    /// <summary>
    /// 每秒计时
    /// </summary>
    void Timer()
    {
        CurOnlineRemainTime--;
    }
    #endregion
}
