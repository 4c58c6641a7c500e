/*
 * Keeps the daily sign-in and online red-packet state for the current player. InitData requests it
 * from NetManager, and OnInit parses it into a SignHB, loads the OnLineHBTable rows and starts a
 * repeating TimeMgr task. The properties read and write that SignHB, so they need InitData to have
 * finished. Each tick raises OnLienTime, whose setter updates the wait to the next packet and
 * unlocks packets through CurRedTakeMaxId; every setter fires a notify event so panels can redraw.
 * SaveData sends the SignHB back as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignDataMgr : SingleDataMgr<SignDataMgr>
{
    public System.Action<bool> OnSignStateNotify;
    public System.Action<int> OnSignDaysNotify;
    public System.Action<int> OnOnLineTimeNotify;
    public System.Action<int> OnNextOnlineHbTimeNotify;

    //第几个红包是当前下标，当前可领取的最大下标
    public System.Action<int, int> OnLienRedIdChangeNotify;
    //当前签到的信息
    private SignHB m_CurSignHB;
    public bool SignState
    {
        get { return m_CurSignHB.SignState; }
        set
        {
            m_CurSignHB.SignState = value;
            Tools.Notify(OnSignStateNotify, value);
        }
    }

    public int SignDays
    {
        get { return m_CurSignHB.SignDays; }
        set
        {
            m_CurSignHB.SignDays = value;
            Tools.Notify(OnSignDaysNotify, value);
        }
    }

    private int m_SingnDays;
    //第几个红包
    public int OnLienRedId
    {
        get { return m_CurSignHB.OnLienRedId; }
        set
        {
            m_CurSignHB.OnLienRedId = value;
            Tools.Notify(OnLienRedIdChangeNotify, value, CurRedTakeMaxId);
        }
    }

    private int m_OnLienRedId;

    //在线时间
    public int OnLienTime
    {
        get { return m_OnLienTime; }
        private set
        {
            m_OnLienTime = value;
            // The timer stops once the online time reaches the last row's time, and no time event
            // fires on that tick.
            if (value >= m_OnlineHbMaxTime)
            {
                Singleton<TimeMgr>.Instance.RemoveTask(Timer);
            }
            else
            {
                Tools.Notify(OnOnLineTimeNotify, value);
            }

            // Example: with the next packet due at 300 and the time at 120, 180 remains. At 300
            // the difference is not positive, so one more packet unlocks and the CurRedTakeMaxId
            // setter loads the following row's time.
            if(m_NextOnlineHbTotleTime - value > 0)
            {
                NextOnlineHbTime = m_NextOnlineHbTotleTime - value;
            }
            else
            {
               ++CurRedTakeMaxId;
            }
        }
    }
    private int m_OnLienTime;

    //在线红包点可以领取的最大时间
    public int OnlineHbMaxTime
    {
        get
        {
            return m_OnlineHbMaxTime;
        }
    }

    //当前能抢红包的下标
    public int CurRedTakeMaxId
    {
        get
        {
            return m_CurRedTakeMaxId;
        }
        set
        {
            m_CurRedTakeMaxId = value;
            // Loads the Time of the row after value, clamped to the last row. With 5 rows, -1
            // gives row 0, 2 gives row 3, and 3 or 4 give row 4. A value of 5 or more is clamped
            // to 4 and the next time becomes 0, which SignInPanel checks before hiding the claim
            // button.
            if (value <= m_OnLineHBTables.Count-1)
            {
                m_NextOnlineHbTotleTime = m_OnLineHBTables[value+1 >= m_OnLineHBTables.Count - 1 ? m_OnLineHBTables.Count - 1 : value + 1].Time;
            }
            else
            {
               m_NextOnlineHbTotleTime = 0;
                m_CurRedTakeMaxId = m_OnLineHBTables.Count-1;
            }
            Tools.Notify(OnLienRedIdChangeNotify, OnLienRedId, CurRedTakeMaxId);
        }
    }

    private int m_CurRedTakeMaxId;

    //下个红包所需时间
    public int NextOnlineHbTotleTime
    {
        get
        {
            return m_NextOnlineHbTotleTime;
        }
    }
  
    //下一个红包所需时间
    public int NextOnlineHbTime
    {
        get { return m_NextOnlineHbTime; }
        private set
        {
            m_NextOnlineHbTime = value;
            Tools.Notify(OnNextOnlineHbTimeNotify, value);
        }
    }

    public void InitData(System.Action callBack)
    {
        Singleton<NetManager>.Instance.GetRedSign(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, (string content) =>
        {
            OnInit(content);
            Tools.Notify(callBack);
        });
    }


    private void OnInit(string redSign)
    {
        m_CurSignHB = NetHelper.GetObject<SignHB>(redSign);
        m_OnLineHBTables = Singleton<TableManager>.Instance.GetTables<OnLineHBTable>();
        // The tables must be loaded first because the setter indexes them. Setting the unlock
        // index to the claimed index makes the next due time the row after it.
        CurRedTakeMaxId = m_CurSignHB.OnLienRedId;
        var endHbTable = m_OnLineHBTables[m_OnLineHBTables.Count - 1];
        // Set before the timer starts, since every tick compares against it.
        m_OnlineHbMaxTime = endHbTable.Time;
        //开始计时
        Singleton<TimeMgr>.Instance.AddTask(1, true, Timer);
        //用户数据重置 当前红包回归-1；开始新的进度计算
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnResetNotify += ResetData;
    }

    /// <summary>
    /// -1 means no online packet taken yet, so packet 0 is the next to claim; the online time and
    /// the unlocked packets start again from zero, and so does the timer if it had stopped.
    /// </summary>
    private void ResetData()
    {
        // Resetting the index first makes row 0's time the next due time, so setting the time to 0
        // below computes the wait from that row.
        CurRedTakeMaxId = -1;
        OnLienTime = 0;
        OnLienRedId = -1;
        if (!Singleton<TimeMgr>.Instance.ContainsTask(Timer))
            Singleton<TimeMgr>.Instance.AddTask(1, true, Timer);
    }

    private void Timer()
    {
        ++OnLienTime;
    }

    public void SaveData()
    {
        Singleton<NetManager>.Instance.SendRedSign(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, JsonUtility.ToJson(m_CurSignHB));
    }

    //在线的红包获取时间标志

    private List<OnLineHBTable> m_OnLineHBTables;

    //在线红包可领取最长时间
    private int m_OnlineHbMaxTime;

    //下个红包所需时间
    private int m_NextOnlineHbTotleTime;

    //下一个红包所需时间
    private int m_NextOnlineHbTime;
}

//网咯通信的签到红包信息
[Serializable]
public class SignHB
{
    public string Guid;
    public bool SignState;
    public int SignDays;
    public int OnLienRedId;
}

//玩家在线时间
[Serializable]
public class PlayerOnlineTime
{
    public int Time;
}
