/*
 * Turns each GuidanceTable row into a GuideStepData and keeps one as the current step. InitData
 * must run before GuideStep, which jumps to the first step on id 1 and otherwise only moves
 * forward while BattleManager needs the guide. Each assignment to the current step announces the
 * new step, or the end of the guide when it is null. A step times itself: type 1 fires its finish
 * after a delay, type 2 counts up in 0.1 second ticks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideMgr : SingleDataMgr<GuideMgr>
{
    /// <summary>
    /// 转变到哪一步时的事件
    /// </summary>
    public Action<GuideStepData> OnChangeGuideNotify = null;
    public Action OnGuideFinishFNotify = null;

       /// <summary>
       /// Kept in table order, and GuideStep(1) takes index 0 as the first step.
       /// </summary>
       List<GuideStepData> GuideDataList;



    GuideStepData _mCurGuideStepData;
    /// <summary>
    /// 当前引导
    /// </summary>
    public GuideStepData CurGuideStepData
    {
        get { return _mCurGuideStepData; }
        // Announces on every assignment, including the same step again.
        private set
        {
            _mCurGuideStepData = value;
            if(_mCurGuideStepData == null)
            {

                Tools.Notify(OnGuideFinishFNotify);
            }
            else
            {
                Tools.Notify(OnChangeGuideNotify, value);
            }
        }
    }

    public void InitData()
    {
        // Each call replaces the list with fresh steps.
        GuideDataList = new List<GuideStepData>();
        var TabList = Singleton<TableManager>.Instance.GetTables<GuidanceTable>();
        for(int i =0;i <TabList.Count;i++)
        {
            GuideStepData stepData = new GuideStepData(TabList[i]);

            stepData.OnGuideStepFnishNotify += OnStepFinished;

            GuideDataList.Add(stepData);
        }

    }


    void OnStepFinished(GuideStepData stepData)
    {
        // Only detaches this handler, so a second FinishGuide on the step no longer reaches the
        // manager; the current step is not changed here.
        stepData.OnGuideStepFnishNotify -= OnStepFinished;
    }

    public void GuideStep(int stepid)
    {
        if(stepid == 1)
        {
            CurGuideStepData = GuideDataList[0];
        }
        if (GuideDataList == null || CurGuideStepData == null)return;

        // Steps only advance: with current id 3, GuideStep(5) moves to 5 and GuideStep(2) is
        // ignored. An id with no row makes Find return null, which ends the guide.
        if (Singleton<BattleManager>.Instance.m_NeedGuide && stepid > CurGuideStepData.Id)
        {
            CurGuideStepData = GuideDataList.Find(a => a.Id == stepid);
        }
    }
}

/// <summary>
///引导
/// </summary>
[Serializable]
public class GuideStepData {
    GuidanceTable GuideTable;

    public Action<GuideStepData> OnGuideStepFnishNotify;

    public int Id {
        get {
            return GuideTable.Id;
        }
    }

    public int GuideType {
        get {
            return GuideTable.Type;
        }
    }

    public string GuideInfo {
        get {
            return GuideTable.Info;
        }
    }

    public string HandPath {
        get {
            return GuideTable.Path;
        }
    }

    public string HandAnimName {
        get {
            return GuideTable.AnimationName;
        }
    }

    public string MaskPath {
        get {
            return GuideTable.MaskPath;
        }
    }

    public int IsGuideUi {
        get {
            return GuideTable.UiorGame;
        }
    }

    public float GuideSpaceTime {
        get {
            // WaitTime is in hundredths: 250 gives 2.5 seconds.
            return GuideTable.WaitTime * 0.01f;
        }
    }

    public float StrtGuideTime {
        get {
            return m_StrtGuideTime;
        }
        private set {
            m_StrtGuideTime = value;
        }
    }

    float m_StrtGuideTime;
    /// <summary>
    /// 引导
    /// </summary>
    public GuideStepData(GuidanceTable _table) {
        GuideTable = _table;
    }

    /// <summary>
    /// 启动引导
    /// </summary>
    public void StartPlayGuide() {
        // Types other than 1 and 2 start no timer.
        if(GuideType == 1) {
            WaitTime();
        }
        else if(GuideType == 2) {
            // The counter starts at zero and the timer stops once it reaches the wait.
            StrtGuideTime = 0;
            Singleton<TimeMgr>.Instance.AddTask(0.1f, true, ClickTimer);
        }
    }

    public void FinishGuide() {
        Tools.Notify(OnGuideStepFnishNotify, this);
    }

    void WaitTime() {
        Singleton<TimeMgr>.Instance.AddTask(GuideSpaceTime, false, FinishGuide);
    }

    void ClickTimer() {
        StrtGuideTime += 0.1f;
        // With a 1 second wait this stops after about ten ticks; float sums of 0.1 can need one
        // more.
        if(ClickIfOutWaitTime()) {
            Singleton<TimeMgr>.Instance.RemoveTask(ClickTimer);
        }
    }

    /// <summary>
    /// 检测是否超时
    /// </summary>
    /// <returns> false 正常</returns>
    public bool ClickIfOutWaitTime() {
        return StrtGuideTime >= GuideSpaceTime;
    }
}
