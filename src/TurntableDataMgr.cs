/*
 * Holds the lucky-wheel state: a cooldown that TimeMgr ticks once per second and that notifies
 * listeners, the reward drawn for a spin, and the wheel's stop angle. InitData reads the cooldown
 * length and the turntable tables, and resumes whatever cooldown is left after the player's
 * offline gap. Reading TurntableEndAngle performs the draw: it picks a weighted row, sets
 * RewardGold and restarts the cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurntableDataMgr : SingleDataMgr<TurntableDataMgr>
{
    public Action<int> OnCountDownNoyity;

    private bool m_VisibleCountDown = false;
    
    public bool VisibleCountDown
    {
        get { return m_VisibleCountDown;}
        // Turning on resets the counter to the full cooldown and registers Timer as a repeating
        // 1-second task. Turning off sets the counter to zero and removes the task.
        private set
        {
            m_VisibleCountDown = value;
            //计时器任务
            if (value)
            {
                CountDown = CountDownTimer;
                TimeMgr.Instance.AddTask(1, true, Timer);
            }
            else
            {
                CountDown = 0;
                TimeMgr.Instance.RemoveTask(Timer);
            }
        }
    }

    private const int CountDownId = 4;
    private int CountDownTimer;

    private int m_CountDown = 0;

    public int CountDown
    {
        get { return m_CountDown; }
        private set
        {
            m_CountDown = value;
            // Listeners get every value from the start down to 0. The step to -1 ends the cooldown
            // instead: it zeroes and notifies through VisibleCountDown, and then the stored value
            // is set back to the full cooldown.
            if (m_CountDown >= 0)
            {
                Tools.Notify(OnCountDownNoyity, value);
            }
            else
            {
                VisibleCountDown = false;
                m_CountDown = CountDownTimer;
            }
        }
    }

    private int m_RewardGold = 0;

    public int RewardGold
    {
        get { return m_RewardGold; }

        private set { m_RewardGold = value; }
    }

    private List<TurntableTable> m_TableDatas = new List<TurntableTable>();

    /// <summary>
    /// 大转盘一个格子弧度
    /// </summary>
    private const int BlockNum = 60;

    /// <summary>
    /// 块指针随机范围
    /// </summary>
    private const int BlockRange = 30;

    public void InitData()
    {
        //转盘倒计时时间
        float countDownTime = Singleton<TableManager>.Instance.GetTableById<TimeTable>(CountDownId).Time * 0.01f;
        // The table time is scaled by 0.01 and truncated; e.g. 30000 gives 300 seconds.
        CountDownTimer = (int)countDownTime;
        int offlineTime = SingleDataMgr<WordManager>.Instance.CurPlayer.CurOnlineTime - SingleDataMgr<WordManager>.Instance.CurPlayer.LastOfflineTime;
        // E.g. with a 300-second cooldown and a 120-second gap, the countdown resumes at 180; a
        // gap over 300 stops it.
        if (offlineTime > CountDownTimer)
        {
            StopCountDown();
        }
        else
        {
            VisibleCountDown = true;
            CountDown = CountDownTimer - offlineTime;
        }

        m_TableDatas = Singleton<TableManager>.Instance.GetTables<TurntableTable>();
    }
    
    private float m_TurntableEndAngle = 0;

    public float TurntableEndAngle
    {
        get
        {
            TurntableTable randomTable = GetTableData();
            if (randomTable != null)
            {
                // Row ids map to wheel slots counted down from 6; e.g. id 2 gives slot 4, so the
                // angle is -240 minus a random 0 to 29 degrees.
                int id = 6 - randomTable.Id;
                m_TurntableEndAngle = -1 * id * BlockNum - UnityEngine.Random.Range(0, BlockRange);
                RewardGold = randomTable.Value;
                VisibleCountDown = true;
                Debug.Log($"rollID: {randomTable.Id}; RewardGold == {RewardGold}");
            }
            else
            {
                RewardGold = 0;
                Debug.LogError($"转盘没有随机到数据");
            }

            return m_TurntableEndAngle;
        }
        private set{}
    }

    private TurntableTable GetTableData()
    {
        TurntableTable turntableTable = null;
        
        // Draws an integer from 0 to 99. The first row in list order whose [min, max) probability
        // pair holds the draw wins. Rows without exactly two bounds are skipped, and null comes
        // back if no row covers the draw.
        int weight = UnityEngine.Random.Range(0, 100);
        
        for (int i = 0; i < m_TableDatas.Count; i++)
        {
            var table = m_TableDatas[i];
            if (table.probability.Length != 2)
            {
                Debug.LogError("TurntableTable 概率区间长度不对");
                continue;
            }

            float min = table.probability[0];
            float max = table.probability[1];

            if (weight >= min && weight < max)
            {
                turntableTable = table;
                break;
            }
        }

        return turntableTable;
    }

    private void Timer()
    {
        CountDown--;
    }

    public void StopCountDown()
    {
        VisibleCountDown = false;
    }

    public void ResetRewardGold()
    {
        RewardGold = 0;
    }
}
