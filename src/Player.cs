/*
 * Wraps a PlayerInfo record so that changes to coins, energy, level, wealth counters and
 * cannon-generation counts write the record and raise the matching Action through Tools.Notify.
 * Lifetime totals and same-day counters are raised together. A TimeMgr task started in Init zeroes
 * the same-day counters once the login day no longer matches today. A second task, registered on
 * demand, adds one to CurCannonCount every CannonCountTotelTime ticks while the count is below
 * CannonMaxLimit. Construct the player with the record, then call Init to push starting values and
 * spawn saved cannons.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家
/// </summary>
public class Player
{
    public Action<int> OnPlayerLvChangeOntify;//角色等级变化

    public Action OnResetNotify;//每日数据重置

    public Action<int> OnCombinesNotify;
    public Action<int> OnCurCombinesNotify;

    public Action<int> OnBalanceNotify;
    public Action<int> OnCurBalanceNotify;

    public Action<int> OnAdsNotify;
    public Action<int> OnCurAdsNotify;

    public Action<int> OnCannonMaxChangeNorify;
    public Action<int> OnCurCannonCountChangeNotify;

    public Action<float> OnGenerateCannonProgressNotify;//生成炮进度变化
    public Action<int> OnCannonCountChangeByAdsNotify;//广告生成炮个数变化

    public Action<int> OnCoinsChangeNorify;
    public Action<int> OnEnergyChangeNorify;

    public Action<int> OnPlayerSencenLvChangeOntify;//场景等级变化

    /// <summary>
    /// 当前玩家金币数量
    /// </summary>
    public int Coins
    {
        get { return PlayerInfo.Coins; }
        private set
        {
            PlayerInfo.Coins = value;
            Tools.Notify<int>(OnCoinsChangeNorify, value);
        }
    }

    /// <summary>
    /// 玩家能量
    /// </summary>
    public int Energy
    {
        get { return PlayerInfo.Energy; }
        private set
        {
            PlayerInfo.Energy = value;
            Tools.Notify<int>(OnEnergyChangeNorify, value);
        }
    }
    /// <summary>
    /// 引导状态
    /// </summary>
    public int GuideState
    {
        get { return PlayerInfo.GuideState; }
        // Unlike most setters here, GuideState raises no notification.
        set { PlayerInfo.GuideState = value;}
    }
    /// <summary>
    /// 玩家场景等级
    /// </summary>
    public int SencenLv
    {
        get { return PlayerInfo.SceneLevel; }
        set
        {
            PlayerInfo.SceneLevel = value;
            Tools.Notify(OnPlayerSencenLvChangeOntify, value);
        }
    }
    /// <summary>
    /// 离线时间
    /// </summary>
    public int LastOfflineTime { get { return PlayerInfo.LastOfflineTime; } }
    public int CurOnlineTime { get { return PlayerInfo.CurOnlineTime; } }
    /// <summary>
    /// 已有在线抽奖金币数量
    /// </summary>
    public int OnlineCoins {
        get { return PlayerInfo.OnlineCoins; }
        private set { PlayerInfo.OnlineCoins = value; }
    }
    /// <summary>
    /// 领取在线抽奖
    /// </summary>
    /// <param name="onlineCoins"></param>
    public void TakeOnlineCoins(int onlineCoins)
    {
        // Moves the whole amount from the online pool into coins.
        OnlineCoins -=onlineCoins;
        Coins += onlineCoins;
    }
    
    /// <summary>
    /// 开始更新玩家跨天数据
    /// </summary>
    public bool ReSetCurDayData {
        set
        {
            m_ReSetCurDayData = value;
            // The reset runs only when true is assigned while GlobalGameData.ResetData is still
            // false; setting that flag makes later true assignments from TimeTick do nothing while
            // it stays set. Zeroing CurBalance also recomputes OverCurDayRedMoneyMax, which
            // becomes false unless the daily limit is zero or below.
            if (m_ReSetCurDayData && !GlobalGameData.ResetData)
            {
                CurBalance = 0;
                CurAds = 0;
                CurCannonCountByAd = 0;
                CurCombines = 0;
                //发送重置数据消息
                GlobalGameData.ResetData = true;
                Tools.Notify(OnResetNotify);
            }
        }
    }
    private bool m_ReSetCurDayData;

    /// <summary>
    /// 改变金币
    /// </summary>
    /// <param name="coin"></param>
    public void ChangeCoin(int coin)
    {
        // Adds the delta; a negative value subtracts, and there is no lower bound.
        Coins += coin;
    }
    /// <summary>
    /// 改变能量
    /// </summary>
    /// <param name="energy"></param>
    public void ChangeEnegy(int energy)
    {
        // Replaces energy with the given value instead of adding it, unlike ChangeCoin.
        Energy = energy;
    }
    #region 角色属性
    /// <summary>
    /// 角色等级
    /// </summary>
    public int Lv
    {
        get { return PlayerInfo.Level; }
        private set
        {
            PlayerInfo.Level = value;
            Tools.Notify<int>(OnPlayerLvChangeOntify, value);
        }
    }

    /// <summary>
    /// 角色经验值
    /// </summary>
    public int Exp { get { return PlayerInfo.Exp; } private set { PlayerInfo.Exp = value; } }
    /// <summary>
    /// 角色昵称
    /// </summary>
    public string Name { get { return PlayerInfo.Name; } }

    /// <summary>
    /// 角色炮最大值
    /// </summary>
    public int CannonMax
    {
        get { return PlayerInfo.CannonMax; }
        set
        {
            PlayerInfo.CannonMax = value;
            Tools.Notify<int>(OnCannonMaxChangeNorify, value);
        }
    }

    /// <summary>
    /// 当天人民币是否达到上限
    /// </summary>
    public bool OverCurDayRedMoneyMax
    {
        get { return m_OverCurDayRedMoneyMax; }
        private set { m_OverCurDayRedMoneyMax = value; }
    }
    private bool m_OverCurDayRedMoneyMax = false;
    #endregion

    #region 财富
    /// <summary>
    /// 累积人民币
    /// </summary>
    public int Balance
    {
        get { return PlayerInfo.Balance; }
        private set
        {
            PlayerInfo.Balance = value;
            Tools.Notify<int>(OnBalanceNotify, value);
        }
    }
    /// <summary>
    /// 当天人民币
    /// </summary>
    public int CurBalance
    {
        get { return PlayerInfo.CurBalance; }
        private set
        {
            PlayerInfo.CurBalance = value;
            // Recomputed on every write: with a daily limit of 100, reaching 100 sets the flag and
            // a reset to 0 clears it. This is the only place the flag changes.
            OverCurDayRedMoneyMax = CurBalance >= GlobalGameData.RedMoneyMaxEveryDay;
            Tools.Notify<int>(OnCurBalanceNotify, value);
        }
    }

    /// <summary>
    /// 累积广告券
    /// </summary>
    public int Ads
    {
        get { return PlayerInfo.Ads; }
        private set
        {
            PlayerInfo.Ads = value;
            Tools.Notify<int>(OnAdsNotify, value);
        }
    }
    /// <summary>
    /// 当天广告券
    /// </summary>
    public int CurAds
    {
        get { return PlayerInfo.CurAds; }
        private set
        {
            PlayerInfo.CurAds = value;
            Tools.Notify<int>(OnCurAdsNotify, value);
        }
    }

    /// <summary>
    /// 累积合成数次
    /// </summary>
    public int Combines
    {
        get { return PlayerInfo.Combines; }
        private set
        {
            PlayerInfo.Combines = value;
            Tools.Notify<int>(OnCombinesNotify, value);
        }
    }
    /// <summary>
    /// 当天合成数次
    /// </summary>
    public int CurCombines
    {
        get { return PlayerInfo.CurCombines; }
        private set
        {
            PlayerInfo.CurCombines = value;
            Tools.Notify<int>(OnCurCombinesNotify, value);
        }
    }
    #endregion

    #region 生成炮
    public int CurCannonCountTime
    {
        get { return m_CurCannonCountTime; }
        private set
        {
            m_CurCannonCountTime = value;
            // The float cast avoids integer division, so 15 of 30 ticks reports 0.5 instead of 0.
            Tools.Notify(OnGenerateCannonProgressNotify, m_CurCannonCountTime / (float)CannonCountTotelTime);
        }
    }
    /// <summary>
    /// 最大生成炮次数上限
    /// </summary>
    public int CannonMaxLimit { get { return PlayerInfo.CannonMaxLimit; } }

    /// <summary>
    /// 当前可以生成炮次数
    /// </summary>
    public int CurCannonCount
    {
        get { return PlayerInfo.CurCannonCount; }
        private set {
            PlayerInfo.CurCannonCount = value;
            Tools.Notify<int>(OnCurCannonCountChangeNotify, value);
            // m_CannonCountTiming stops a second CannonCountTimeTick from being registered while
            // one is running; the check repeats on every write, including the refill in
            // CannonCountTimeTick.
            if (value < CannonMaxLimit && !m_CannonCountTiming) {
               Singleton<TimeMgr>.Instance.AddTask(1,true, CannonCountTimeTick);
                m_CannonCountTiming = true;
            }

        }
    }
    /// <summary>
    /// 广告可以生成炮次数
    /// </summary>
    public int CurCannonCountByAd
    {
        get { return PlayerInfo.CurCannonCountByAd; }
        private set
        {
            PlayerInfo.CurCannonCountByAd = value;
            Tools.Notify(OnCannonCountChangeByAdsNotify, value);
        }
    }

    /// <summary>
    /// 生成炮计时(秒) 
    /// </summary>
    const int CannonCountTotelTime = 30;
    /// <summary>
    /// True while CannonCountTimeTick is registered; set on registration and cleared when a
    /// countdown completes.
    /// </summary>
    private bool m_CannonCountTiming;
    private int m_CurCannonCountTime;
    private int m_CurCannonCountByAd;
    #endregion

    /// <summary>
    /// 最后一次登录时间
    /// </summary>
    public int LoginTime { get { return PlayerInfo.LoginTime; } }

    List<CannonDatas.CannonData> m_CannonDatas;
    List<CannonDatas.HbData> m_HbDatas;

    /// <summary>
    /// 玩家账户
    /// </summary>
    public string HeadUrl { get { return PlayerInfo.HeadPortrait; } }
    public string Guid { get { return PlayerInfo.Guid; } }

    private PlayerInfo m_PlayerInfo;

    public PlayerInfo PlayerInfo { get { return m_PlayerInfo; } }

    /// <summary>
    /// 构造函数获取玩家信息
    /// </summary>
    /// <param name="PlayerInfo"></param>
    public Player(PlayerInfo PlayerInfo)
    {
        // All property reads and writes go through this record, so whoever saves it sees every
        // change made here.
        m_PlayerInfo = PlayerInfo;
        m_CannonDatas = new List<CannonDatas.CannonData>();
        m_HbDatas = new List<CannonDatas.HbData>();
    }

    public void Init()
    {
        // Re-assigns the stored count through the setter so that listeners get the starting value
        // and the refill task starts when the count is below CannonMaxLimit.
        CurCannonCount = m_PlayerInfo.CurCannonCount;
        // A record with Days equal to 0 gets one cannon from GenerateCannon(1, 1, 0); otherwise
        // each saved descriptor is regenerated with its level, type and index.
        if (PlayerInfo.Days == 0) SingleDataMgr<WordManager>.Instance.GenerateCannon(1, 1, 0);
        else m_CannonDatas.ForEach(x => SingleDataMgr<WordManager>.Instance.GenerateCannon(x.Level, x.Type, x.Index));
        m_HbDatas.ForEach(x => SingleDataMgr<WordManager>.Instance.GenerateHbActor(x.Type, x.Index));
        Singleton<TimeMgr>.Instance.AddTask(10, true, TimeTick);
    }
    /// <summary>
    /// 时间计时器
    /// </summary>
    void TimeTick()
    {
        // Only day-of-month numbers are compared: a LoginTime of 5 differs from today on the 6th
        // and triggers the reset, but it matches on the 5th of any month. Equal days assign false,
        // which resets nothing.
        ReSetCurDayData = LoginTime != System.DateTime.Now.Day;
    }
    /// <summary>
    /// 生成计时
    /// </summary>
    void CannonCountTimeTick()
    {
        // Example: with CannonMaxLimit 5 and CurCannonCount 3, thirty calls reach 30. The task is
        // removed and the count becomes 4, and because 4 is still below 5 the setter registers a
        // fresh task before the time goes back to 0.
        CurCannonCountTime++;
        if (CurCannonCountTime >= CannonCountTotelTime)
        {
            Singleton<TimeMgr>.Instance.RemoveTask(CannonCountTimeTick);
            // Must be cleared before the increment below, otherwise the setter would not register
            // the task again for the next refill.
            m_CannonCountTiming = false;
            //计时时间到 CurCannonCount增加，
            CurCannonCount++;
            CurCannonCountTime = 0;
        }

    }

    #region 财富系统

    public void AddBalances(int money)
    {
        // The lifetime and same-day totals grow by the same amount and each raises its own
        // notification; the daily limit is not enforced here, only reflected in
        // OverCurDayRedMoneyMax.
        Balance += money;
        CurBalance += money;
    }

    public void AddAds(int ads)
    {
        Ads += ads;
        CurAds += ads;
    }

    public void AddCombines(int combines)
    {
        Combines += combines;
        CurCombines += combines;

    }
    #endregion

    #region 角色属性

    /// <summary>
    /// 增加可生成炮次数
    /// </summary>
    /// <param name="count"></param>
    public void AddCannonCount(int count)
    {
        // Because this goes through the setter, a count that is still below CannonMaxLimit can
        // start the refill task; counts are not capped at the limit.
        CurCannonCount += count;
    }

    /// <summary>
    /// 广告增加可生成炮次数
    /// </summary>
    /// <param name="count"></param>
    public void AddCannonCountByAd(int count)
    {
        // Separate from the refill task; this counter is zeroed by the daily reset.
        CurCannonCountByAd += count;
    }

    /// <summary>
    /// 增加玩家等级
    /// </summary>
    /// <param name="level"></param>
    public void AddPlayerLevel(int level)
    {
        // Assigns the given level outright and notifies; it does not add to the current level.
        Lv = level;
    }
    /// <summary>
    /// 增加玩家经验值
    /// </summary>
    /// <param name="exp"></param>
    public void AddPlayerExp(int exp)
    {
        // Only accumulates experience; no level-up check happens here.
        Exp += exp;
        
    }
    #endregion
}
