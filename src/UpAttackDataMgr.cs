/*
 * Tracks a stackable timed state. Each StartUpAtk adds one charge worth m_UpAttackInternal
 * seconds, and a one-second repeating TimeMgr task counts the remaining time down. InitData must
 * run first to read the interval from TimeTable row 3. The setters keep HaveUpAtkTimes equal to
 * the remaining time divided by the interval, rounded up; at zero they stop the task, clear the
 * state and notify listeners.
 */
using System;
using UnityEngine;

public class UpAttackDataMgr : Singleton<UpAttackDataMgr>
{
    public System.Action<int> OnUpAttackRemainTimeNotify;
    public System.Action<bool> OnUpAttackStateNotify;

    //大招时间间隔
    private int m_UpAttackInternal;
    //获取大招时间间隔id
    private const int m_UpAttackTimeResId = 3;

    //大招时间
    private int m_CurUpAtkRemainTime;
    public int CurUpAtkRemainTime
    {
        get
        {
            return m_CurUpAtkRemainTime;
        }
        private set
        {
            m_CurUpAtkRemainTime = value;
            //剩余时间等于大招时间间隔 打完前一轮大招
            if (m_CurUpAtkRemainTime % m_UpAttackInternal == 0)
            {
                HaveUpAtkTimes--;
            }
            if (value == 0)
            {
                m_Timing = false; 
                Singleton<TimeMgr>.Instance.RemoveTask(Timer);
                UPAtkState = false;
            }
            Tools.Notify(OnUpAttackRemainTimeNotify, m_CurUpAtkRemainTime);
        }
    }

    //大招次数
    private int m_HaveUpAtkTimes;
    public int HaveUpAtkTimes
    {
        get
        {
            return m_HaveUpAtkTimes;
        }
        private set
        {
            // Adding a charge extends the time first. If that lands on a multiple of the interval,
            // the nested decrement is overwritten by the assignment below, so one charge at 10
            // becomes two at 20.
            if (value > m_HaveUpAtkTimes)
            {
                CurUpAtkRemainTime += m_UpAttackInternal;
            }
            m_HaveUpAtkTimes = value;

        }
    }

    //是否计时
    private bool m_Timing = false;

    private bool m_UPAtkState;
    /// <summary>
    /// U++大招状态
    /// </summary>
    public bool UPAtkState
    {
        get
        {
            return m_UPAtkState;
        }
        private set
        {
            m_UPAtkState = value;
            Tools.Notify(OnUpAttackStateNotify, value);
        }
    }
   

    //初始化数据
    public void InitData()
    {
        TimeTable table = Singleton<TableManager>.Instance.GetTableById<TimeTable>(m_UpAttackTimeResId);
        // Scaled by 0.01 and truncated, so 1500 gives 15 and anything under 100 gives 0.
        m_UpAttackInternal = (int)(table.Time * 0.01f);


    }

    //开始计算大招时间
    public void StartUpAtk()
    {
        //开始计算时间
        if (!m_Timing)
        {
            Singleton<TimeMgr>.Instance.AddTask(1f, true, Timer);
            m_Timing = true;
            UPAtkState = true;
        }

        //增加大招
        HaveUpAtkTimes++;

    }

    private void Timer()
    {
        CurUpAtkRemainTime--;

    }

    

}
