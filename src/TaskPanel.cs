/*
 * Drives the three-tab task window (daily tasks, achievements and a bonus tab), each drawn from
 * table lists held by TaskDataMgr. Game events are forwarded into TaskDataMgr by handlers attached
 * in InitPanel and detached in OnDestroy rather than per open, so they stay attached while the
 * panel is closed but not destroyed. The close button and toggle listeners live only between
 * PreOpen and PreClose. Daily and achievement rows are cloned from the first child of their
 * container and cleared by DeleteEmpty before each redraw, while bonus rows are existing children
 * looked up by table id. Claiming a daily or achievement reward plays a reward ad first and grants
 * the reward only when the ad reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>  
/// 任务面板
/// </summary>  
[UIPath("Prefabs/UI/TaskGo/TaskPanel")]
public class TaskPanel : CenterScaleOpenPanel
{

    /// <summary>
    /// Tab toggles: Toggle1 shows daily tasks, Toggle2 achievements and Toggle3 the bonus tab; each
    /// listener redraws only when its own toggle turns on, so the toggle turning off does nothing.
    /// </summary>
    [SerializeField] private Toggle Toggle1;
    [SerializeField] private Toggle Toggle2;
    [SerializeField] private Toggle Toggle3;

    [SerializeField] private UIButton QuitBtn;
    /// <summary>
    /// The first child of the daily and achievement containers is the template cloned for every
    /// row, while the bonus container's children are named by table id and reused as they are.
    /// </summary>
    [SerializeField] private Transform dayTaskPanelTrans;
    [SerializeField] private Transform dayAchievementPanelTrans;
    [SerializeField] private Transform dayAbonusPanelTrans;


    /// <summary>
    /// Reward icons by index: 0 for daily and achievement rows, 1 for the bonus row with id 1 and 2
    /// for the other bonus rows, so the list needs at least three sprites before the bonus tab is
    /// shown.
    /// </summary>
    public List<Sprite> rewardIconList = new List<Sprite>();


    //分享次数
    private int shareTimes;
    //领取红包2次以上次数
    private int redPacketTimes;
    //观看视频
    private int videoTimes;
    //每日合成1W个炮台
    private int combinesTimes;
    //每日抽奖3次
    private int turntableTimes;
    //每日看广告
    private int adsTimes;
    //累计抽奖
    private int allTurntableTimes;
    //累计合成炮台
    private int allCombineTimes;
    //累计看广告
    private int allAdsTimes;
    //累计分享
    private int allshareTimes;
    //炮王次数
    private int cannonMaxLevel;
    //幸运挑战次数
    private int balanceTimes;

    #region 关闭


    private void OnQuitBtn(PointerEventData data)
    {
        Close();
    }

    #endregion

    #region 注册事件


    private void RegisterEvents()
    {
        UIEvent.AddListener(QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        // The bool argument is ignored and isOn is read directly; these lambdas cannot be removed
        // one by one, which is why UnRegisterEvents clears every runtime listener on the toggles.
        Toggle1.onValueChanged.AddListener((a) =>
        {
            if(Toggle1.isOn)
            {
                ShowDayTaskPanel();
            }
        });
        Toggle2.onValueChanged.AddListener((a) =>
        {
            if(Toggle2.isOn)
            {
                ShowAchievementPanel();
            }
        });
        Toggle3.onValueChanged.AddListener((a) =>
        {
            if(Toggle3.isOn)
            {
                ShowAbonusPanel();
            }
        });
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        Toggle1.onValueChanged.RemoveAllListeners();
        Toggle2.onValueChanged.RemoveAllListeners();
        Toggle3.onValueChanged.RemoveAllListeners();
    }


    #endregion

    #region 任务通知 
    //通知 初始化，天任务UI更新
    private void OnTaskAllAction()
    {
        // Each counter goes to one slot: daily slots 1 to 4 and 6 get share, red packet, video,
        // combines and ads; achievement slots 2 to 4 get combines, ads and share; bonus slots 1
        // and 2 get cannon max level and balance.
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnResetNotify += DayTaskReset;

        SingleDataMgr<MentoringSystemDataMgr>.Instance.OnCurShareTimes += UpdateCurShareTimes;//分享

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurBalanceNotify += UpadtedCurRedPacketTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCannonCountChangeByAdsNotify += UpdateCurVideoTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurCombinesNotify += UpdateCurCombinesTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurAdsNotify += UpdateCurAdsTime;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnAdsNotify += UpdateAllAdsTimes;

        SingleDataMgr<MentoringSystemDataMgr>.Instance.OnShareTimes += UpdateAllShareTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCombinesNotify += UpdateAllCombineTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify += UpdateBalanceTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCannonMaxChangeNorify += UpdateCannonMax;
    }

    /// <summary>
    /// Must detach exactly the handlers OnTaskAllAction attaches; a handler left attached would
    /// keep writing into TaskDataMgr after the panel is destroyed.
    /// </summary>
    private void RemoveTaskAllAction()
    {
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnResetNotify -= DayTaskReset;

        SingleDataMgr<MentoringSystemDataMgr>.Instance.OnCurShareTimes -= UpdateCurShareTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurBalanceNotify -= UpadtedCurRedPacketTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCannonCountChangeByAdsNotify -= UpdateCurVideoTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurCombinesNotify -= UpdateCurCombinesTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurAdsNotify -= UpdateCurAdsTime;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnAdsNotify -= UpdateAllAdsTimes;

        SingleDataMgr<MentoringSystemDataMgr>.Instance.OnShareTimes -= UpdateAllShareTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCombinesNotify -= UpdateAllCombineTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify -= UpdateBalanceTimes;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCannonMaxChangeNorify -= UpdateCannonMax;
    }


    #endregion

    #region 每日任务
    /// <summary>
    /// 每日任务UI样式
    /// </summary>
    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();

        // Called directly because setting isOn raises onValueChanged only when the value changes,
        // so if Toggle1 is already on nothing else would build the list; if it was off, the next
        // line fires its listener and the list is built a second time.
        ShowDayTaskPanel();
        //UI更新
        Toggle1.isOn = true;
        Toggle2.isOn = false;
        Toggle3.isOn = false;
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
        //把所有任务类通知注册
        OnTaskAllAction();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveTaskAllAction();
    }

    /// <summary>
    /// 更新当前分享次数
    /// </summary>
    /// <param name="times"></param>
    private void UpdateCurShareTimes(int times)
    {
        shareTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetDayTaskNum(1, times);
    }

    /// <summary>
    /// 更新领取红包次数
    /// </summary> 
    private void UpadtedCurRedPacketTimes(int times)
    {
        redPacketTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetDayTaskNum(2, times);
    }

    /// <summary>
    /// 更新看视频次数
    /// </summary>
    /// <param name="times"></param>
    private void UpdateCurVideoTimes(int times)
    {
        videoTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetDayTaskNum(3, times);
    }

    /// <summary>
    /// 更新合并炮头个数
    /// </summary>
    /// <param name="times"></param>
    private void UpdateCurCombinesTimes(int times)
    {
        Debug.Log("times == " + times);
        combinesTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetDayTaskNum(4, times);
    }

    /// <summary>
    /// 转盘次数
    /// </summary>
    /// <param name="table"></param>
    private void UpdateCurTurnTimes(TurntableTimesTable table)
    {
        turntableTimes = table.Id - 1;
        SingleDataMgr<TaskDataMgr>.Instance.SetDayTaskNum(5, turntableTimes);
    }

    /// <summary>
    /// 更新看广告次数
    /// </summary>
    /// <param name="times"></param>
    private void UpdateCurAdsTime(int times)
    {
        adsTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetDayTaskNum(6, times);
    }

    /// <summary>
    /// 重置每日任务
    /// </summary>
    private void DayTaskReset()
    {
        // Zeroes the local counters and every daily table's progress and claim flag, so each daily
        // row next draws at 0 with UnBtn showing; achievement and bonus tables are left untouched
        // and an open list is not redrawn here.
        shareTimes = 0;
        redPacketTimes = 0;
        videoTimes = 0;
        combinesTimes = 0;
        turntableTimes = 0;
        adsTimes = 0;

        foreach (var item in SingleDataMgr<TaskDataMgr>.Instance.dayTaskTables)
        {
            item.nowTimes = 0;
            item.Received = 0;
        }
    }

    /// <summary>
    /// 显示每日任务UI
    /// </summary>
    private void ShowDayTaskPanel()
    {
        // The template is read before DeleteEmpty, which keeps children named "temp"; each clone
        // gets its own fresh click listener.
        var itemObj = dayTaskPanelTrans.GetChild(0);

        DeleteEmpty();
        foreach (var table in SingleDataMgr<TaskDataMgr>.Instance.dayTaskTables)
        {
            var temp = GameObject.Instantiate(itemObj.gameObject);

            // SetParent keeps the world transform by default, so the local scale is reset to one
            // afterwards.
            temp.transform.SetParent(dayTaskPanelTrans);
            temp.transform.localScale = Vector3.one;
            temp.transform.Find("TitleTxet").GetComponent<Text>().text = table.titleStr;
            temp.transform.Find("RewardText").GetComponent<Text>().text = table._value.ToString();
            temp.transform.Find("RewardIcon").GetComponent<Image>().sprite = rewardIconList[0];
            temp.transform.Find("TaskNum").GetComponent<Text>().text = table.nowTimes.ToString();
            temp.transform.Find("ProgressNum").GetComponent<Text>().text = table._times.ToString();
            // Float division of progress by target: 3 of 5 gives 0.6, filling the bar to 60% and
            // showing UnBtn; 5 of 5 gives 1, hiding UnBtn and showing ReceiveBtn unless Received
            // is already 1 or more.
            var progress = (float)table.nowTimes / table._times;
            temp.transform.Find("Progress/Progress").GetComponent<Image>().fillAmount = progress;
            temp.transform.Find("UnBtn").gameObject.SetActive(progress < 1);
            temp.transform.Find("ReceivedBtn").gameObject.SetActive(table.Received >= 1);
            temp.transform.Find("ReceiveBtn").gameObject.SetActive(progress >= 1 && table.Received < 1);
            // The click swaps ReceiveBtn for ReceivedBtn at once, so the row reads as claimed
            // while the ad plays.
            temp.transform.Find("ReceiveBtn").GetComponent<UIButton>().onClick.AddListener(() =>
            {
                //领取
                temp.transform.Find("ReceiveBtn").gameObject.SetActive(false);
                temp.transform.Find("ReceivedBtn").gameObject.SetActive(true);
                // The row is marked received only when the ad pays; a failed or skipped ad gives
                // the claim back.
                SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, state =>
                {
                    if (state)
                    {
                        // Received = 1 is what later redraws and DayTaskReset read; the remaining
                        // calls grant _value cannons, show _value in EndTipPanel, count one ad and
                        // add _exp experience.
                        table.Received = 1;
                        SingleDataMgr<WordManager>.Instance.CurPlayer.AddCannonCount(table._value);
                        var Panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                        Panel.InitData(table._value);
                        Panel.Open();
                        SingleDataMgr<WordManager>.Instance.AddAds(1);
                        SingleDataMgr<WordManager>.Instance.CurPlayer.AddPlayerExp(table._exp);
                        SingleDataMgr<TaskDataMgr>.Instance.SetPlayLevel();
                    }
                    else
                    {
                        temp.transform.Find("ReceiveBtn").gameObject.SetActive(true);
                        temp.transform.Find("ReceivedBtn").gameObject.SetActive(false);
                    }
                });
            });
            // Each clone is switched on only once it is filled in; the template itself is left as
            // it is.
            temp.gameObject.SetActive(true);
        }
    }

    #endregion

    #region 成就任务
    /// <summary>
    /// 共享次数
    /// </summary>
    /// <param name="times"></param>
    private void UpdateAllShareTimes(int times)
    {
        allshareTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetAchievementNum(4, times);
    }

    /// <summary>
    /// 共合成次数
    /// </summary>
    private void UpdateAllCombineTimes(int times)
    {
        allCombineTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetAchievementNum(2, times);
    }

    /// <summary>
    /// 总广告次数
    /// </summary> 
    private void UpdateAllAdsTimes(int times)
    {
        allAdsTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetAchievementNum(3, times);
    }

    /// <summary>
    /// 总幸运抽奖次数
    /// </summary>
    private void UpdateAllTurntableTimes(int tims)
    {
        allTurntableTimes = tims;
        SingleDataMgr<TaskDataMgr>.Instance.SetAchievementNum(1, tims);
    }

    /// <summary>
    /// 显示成就任务UI样式
    /// </summary>
    private void ShowAchievementPanel()
    {
        // Same pattern as the daily list but over achievementTables, with a claim limit: a row
        // counts as fully claimed once received reaches 100.
        var itemObj = dayAchievementPanelTrans.GetChild(0);
        DeleteEmpty();

        foreach (var table in SingleDataMgr<TaskDataMgr>.Instance.achievementTables)
        {
            var temp = GameObject.Instantiate(itemObj.gameObject);
            temp.transform.SetParent(dayAchievementPanelTrans);
            temp.transform.localScale = Vector3.one;
            temp.transform.Find("TitleTxet").GetComponent<Text>().text = table.titleStr;
            temp.transform.Find("RewardText").GetComponent<Text>().text = table.values.ToString();
            temp.transform.Find("RewardIcon").GetComponent<Image>().sprite = rewardIconList[0];
            temp.transform.Find("TaskNum").GetComponent<Text>().text = table.nowTimes.ToString();
            temp.transform.Find("ProgressNum").GetComponent<Text>().text = table.times.ToString();
            // progress is captured by the click handler below and recomputed there after a claim.
            float progress = (float)table.nowTimes / table.times;
            temp.transform.Find("Progress/Progress").GetComponent<Image>().fillAmount = progress;
            temp.transform.Find("UnBtn").gameObject.SetActive(progress < 1);
            temp.transform.Find("ReceivedBtn").gameObject.SetActive(table.received >= 100);
            temp.transform.Find("ReceiveBtn").gameObject.SetActive(progress >= 1 && table.received < 100);
            temp.transform.Find("ReceiveBtn").GetComponent<UIButton>().onClick.AddListener(() =>
            {
                //领取
                // The button hides while the ad plays; the level is claimed only when the ad pays,
                // and a failed or skipped ad gives the claim back.
                temp.transform.Find("ReceiveBtn").gameObject.SetActive(false);
                SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, state =>
                {
                    if (state)
                    {
                        // Each successful claim raises received by one and calls UpLevelTimes,
                        // then redraws this row in place from the table's title, target and
                        // nowTimes instead of rebuilding the list; for example received 99 becomes
                        // 100, which shows ReceivedBtn and keeps ReceiveBtn hidden from then on.
                        table.received += 1;
                        table.UpLevelTimes();
                        SingleDataMgr<WordManager>.Instance.CurPlayer.AddCannonCount(table.values);
                        var Panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                        Panel.InitData(table.values);
                        Panel.Open();
                        SingleDataMgr<WordManager>.Instance.AddAds(1);
                        temp.transform.Find("TitleTxet").GetComponent<Text>().text = table.titleStr;
                        temp.transform.Find("ProgressNum").GetComponent<Text>().text = table.times.ToString();
                        Debug.Log("TaskPanel  table.nowTimes ==" + table.nowTimes);
                        progress = (float)table.nowTimes / table.times;
                        temp.transform.Find("Progress/Progress").GetComponent<Image>().fillAmount = progress;
                        temp.transform.Find("UnBtn").gameObject.SetActive(progress < 1);
                        temp.transform.Find("ReceivedBtn").gameObject.SetActive(table.received >= 100);
                        temp.transform.Find("ReceiveBtn").gameObject.SetActive(progress >= 1 && table.received < 100);
                    }
                    else
                    {
                        temp.transform.Find("ReceiveBtn").gameObject.SetActive(true);
                    }
                });
            });
            temp.gameObject.SetActive(true);
        }
    }

    #endregion

    #region 赠送

    /// <summary>
    /// 炮王次数通知
    /// </summary>
    /// <param name="cannonLevel"></param>
    private void UpdateCannonMax(int cannonLevel)
    {
        cannonMaxLevel = cannonLevel;
        SingleDataMgr<TaskDataMgr>.Instance.SetAboundNum(1, cannonLevel);
    }

    /// <summary>
    /// 幸运挑战次数通知
    /// </summary>
    /// <param name="times"></param>
    private void UpdateBalanceTimes(int times)
    {
        balanceTimes = times;
        SingleDataMgr<TaskDataMgr>.Instance.SetAboundNum(2, times);
    }

    /// <summary>
    /// 显示
    /// </summary>
    private void ShowAbonusPanel()
    {
        // DeleteEmpty here only clears the rows built for the other two tabs; bonus rows are fixed
        // children found by id, e.g. id 2 finds the child named "2", and are refilled on every
        // visit.
        DeleteEmpty();
        foreach (var table in SingleDataMgr<TaskDataMgr>.Instance.aboundTables)
        {
            var temp = dayAbonusPanelTrans.Find(table.id.ToString());
            temp.transform.Find("TitleTxet").GetComponent<Text>().text = table.titleStr;
            temp.transform.Find("RewardText").GetComponent<Text>().text = table.id == 1 ? "炮王抽奖+1" : "炮王+1";
            temp.transform.Find("RewardIcon").GetComponent<Image>().sprite = table.id == 1 ? rewardIconList[1] : rewardIconList[2];
            // Progress depends on the id: id 3 is always drawn at 20 with a "100%" label and a
            // fixed 0.2 fill, so it never becomes claimable; id 2 divides nowTimes by 10000 with
            // integer division, so 25000 shows 2 and against a target of 5 fills 0.4; id 1 uses
            // nowTimes as it is.
            int nowTime = 0;
            if (table.id == 3)
                nowTime = 20;
            else if (table.id == 2)
                nowTime = table.nowTimes / 10000;
            else
                nowTime = table.nowTimes;
            temp.transform.Find("TaskNum").GetComponent<Text>().text = nowTime.ToString();
            temp.transform.Find("ProgressNum").GetComponent<Text>().text = table.id == 3 ? "100%" : table.times.ToString();
            var progress = table.id == 3 ? 0.2f : (float)nowTime / table.times;
            temp.transform.Find("Progress/Progress").GetComponent<Image>().fillAmount = progress;
            temp.transform.Find("UnBtn").gameObject.SetActive(progress < 1);
            // Only id 1 can show as claimed, once its received count exceeds 71; every other row
            // starts unclaimed on each redraw.
            var received = table.id == 1 ? table.received > 71 : false;
            temp.transform.Find("ReceivedBtn").gameObject.SetActive(received);
            temp.transform.Find("ReceiveBtn").gameObject.SetActive(progress >= 1 && !received);
            // The rows are reused across visits, so old listeners are removed first; otherwise
            // each visit would add one more handler to the same button.
            temp.transform.Find("ReceiveBtn").GetComponent<UIButton>().onClick.RemoveAllListeners();
            temp.transform.Find("ReceiveBtn").GetComponent<UIButton>().onClick.AddListener(() =>
            {
                //领取
                if (table.id == 1)
                {
                    // The id 1 claim opens CannonKingPanel without an ad, calls UpLevelTimes and
                    // redraws the row from the table; the bar divides the raw nowTimes, matching
                    // how id 1 was first drawn.
                    Singleton<UIManager>.Instance.GetPanel<CannonKingPanel>().Open();
                    table.UpLevelTimes();
                    temp.transform.Find("TitleTxet").GetComponent<Text>().text = table.titleStr;
                    temp.transform.Find("ProgressNum").GetComponent<Text>().text = table.times.ToString();
                    progress = (float)table.nowTimes / table.times;
                    temp.transform.Find("Progress/Progress").GetComponent<Image>().fillAmount = progress;
                    received = table.received > 71;
                    temp.transform.Find("ReceivedBtn").gameObject.SetActive(received);
                    temp.transform.Find("ReceiveBtn").gameObject.SetActive(progress >= 1 && !received);
                }
                else
                {
                    // Other ids only swap the buttons and change no table value, so the next
                    // redraw shows the row unclaimed again.
                    temp.transform.Find("ReceiveBtn").gameObject.SetActive(false);
                    temp.transform.Find("ReceivedBtn").gameObject.SetActive(true);
                }
            });
        }
    }

    #endregion

    /// <summary>
    /// Clears the daily and achievement containers of every child except those named "temp" or
    /// named like the container itself. Destroy takes effect at the end of the frame, so childCount
    /// and the indices stay fixed through each loop.
    /// </summary>
    private void DeleteEmpty()
    {
        var itemObj = dayAchievementPanelTrans.GetChild(0);
        var obj = dayAchievementPanelTrans.GetComponent<Transform>();
        for (int i = 0; i < obj.childCount; i++)
        {
            var childObj = obj.GetChild(i);
            if (!childObj.name.Equals("temp") && !childObj.name.Equals(dayAchievementPanelTrans.name))
            {
                Destroy(childObj.gameObject);
            }
        }

        itemObj = dayTaskPanelTrans.GetChild(0);
        obj = dayTaskPanelTrans.GetComponent<Transform>();
        for (int i = 0; i < obj.childCount; i++)
        {
            var childObj = obj.GetChild(i);
            if (!childObj.name.Equals("temp") && !childObj.name.Equals(dayTaskPanelTrans.name))
            {
                Destroy(childObj.gameObject);
            }
        }
    }
}
