/*
 * Runs the screen where the player picks fruit trees before a game. On open it fills the coin,
 * energy and timer texts from the player and tree data managers, subscribes to their change
 * events, and starts the tip-dialog loop and the online-reward and speed-up animations. On close
 * it stops that loop through the preClose flag, unsubscribes and resets the animations. InitData
 * rebuilds the tree grid by destroying old row clones, instantiating row templates and binding
 * each MainUiTreeItem to tree data in order. The online-reward button plays a click animation, a
 * full-screen coin burst and timed sounds before taking the coins, and the speed-up button starts
 * its boost only after a rewarded ad succeeds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 选择果树界面
/// </summary>
public class SelectTreePanel : UIBasePanel
{
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextMeshProUGUI energyText;
    [SerializeField] private Transform treeParent;
    [SerializeField] private Transform treeItemTrans;
    [SerializeField] private Transform potParentTrans;
    [SerializeField] private TextMeshProUGUI CoinText;
    [SerializeField] private Button startBtn;
    [SerializeField] private Button openGanerrayPanelBtn;
    [SerializeField] private Button GetEnergyBtn;
    [SerializeField] private Button OpenTurntableBtn;
    [SerializeField] private SkeletonGraphic m_TipDialog;
    /// <summary>
    /// Built by InitData with one entry per MainUiTreeItem found in the instantiated rows. Entry i
    /// shows AllTreeDataList[i], and entries beyond the data count are hidden.
    /// </summary>
    private List<MainUiTreeItem> treeItemList;

    /// <summary>
    /// Set false in PreOpen and true in PreClose. PlayTip checks it so its self-rescheduling
    /// Idle/Fly loop stops after the panel closes.
    /// </summary>
    private bool preClose;

    #region 在线奖励

    [SerializeField] private UIButton m_OnlineBtn;
    private TextMeshProUGUI m_OnlineTime;
    private TextMeshProUGUI m_OnlineCoins;
    private SkeletonGraphic m_OnlineAnim;
    /// <summary>
    /// Holds the last amount passed to OnOnlineCoinsChange. OnlineBtnClick refuses to collect while
    /// it is zero or less.
    /// </summary>
    private int m_CurOnlineCoins;
    /// <summary>
    /// SpineTable id of the full-screen coin burst played when online coins are collected.
    /// </summary>
    private const int FullScreenCoinRes = 5;
    /// <summary>
    /// Subtracted from the coin text's world y to get the coin burst's local y. The burst's x and z
    /// stay at 0.
    /// </summary>
    private const float m_CoinsAnimOffsetY = 8.9f;

    #endregion

    #region 限时加速

    [SerializeField] private UIButton m_UpAttackBtn;
    private SkeletonGraphic m_UpAttackAnim;
    private TextMeshProUGUI m_UpAttackTime;

    #endregion
    [SerializeField] private Image m_CoinImage;
    public Vector3 CoinPos => m_CoinImage.transform.position;

    protected override void Awake()
    {
        base.Awake();
        // The online button's first child must hold the time text and its second child the coin
        // text, and the button itself must carry the SkeletonGraphic. The speed-up button needs
        // its timer text as its first child. Reordering these prefab children breaks the lookups.
        m_OnlineTime = m_OnlineBtn.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        m_OnlineCoins = m_OnlineBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        m_OnlineAnim = m_OnlineBtn.transform.GetComponent<SkeletonGraphic>();

        m_UpAttackAnim = m_UpAttackBtn.transform.GetComponent<SkeletonGraphic>();
        m_UpAttackTime = m_UpAttackBtn.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        // Listeners are added on every open and removed in PreClose, so opens and closes must stay
        // paired or each handler would run twice.
        RegisterEvents();
        
        CoinText.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Coins.ToString();
        energyText.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Energy + "/" + SingleDataMgr<SelectTreeDataMgr>.Instance.MaxEnergy;
        timerText.text = Tools.GetTime(SingleDataMgr<SelectTreeDataMgr>.Instance.RemainTime);
        // The timer starts hidden unless a countdown is running. ShowEnergyTmerText and
        // DisEnergyEnergyText toggle it afterwards.
        timerText.gameObject.SetActive(SingleDataMgr<SelectTreeDataMgr>.Instance.ShowCountDown);
        m_TipDialog.gameObject.SetActive(true);
        // Cleared before PlayTip so the loop can run again after an earlier close stopped it.
        preClose = false;
        PlayTip();
        InitOnlineReward();
        InitUpAtk();
    }

    /// <summary>
    /// Plays Idle once, waits 0.1 s, plays Fly once, waits 0.5 s and then calls itself, forming an
    /// endless cycle. Because the check sits at the top, a cycle already under way when the panel
    /// closes still runs its remaining steps, but it schedules no new cycle.
    /// </summary>
    private void PlayTip()
    {
        if (preClose)
            return;
        PLayAnim(GlobalEnum.AniState.Idle, () =>
        {
            Singleton<TimeMgr>.Instance.AddTask(0.1f, false, () =>
            {
                PLayAnim(GlobalEnum.AniState.Fly, () =>
                {
                    Singleton<TimeMgr>.Instance.AddTask(0.5f, false, PlayTip);
                });
            });
        });
    }

    protected override void PreClose()
    {
        base.PreClose();
        preClose = true;
        if (m_TipDialog)
        {
            // Restores the dialog's setup pose before hiding it, so the next open does not start
            // from a mid-animation pose.
            m_TipDialog.Skeleton.SetSlotsToSetupPose();
            m_TipDialog.gameObject.SetActive(false);
        }

        UnRegisterEvents();
        
        // 停止spine动画并设置到初始状态
        ResetAnim(m_OnlineAnim);
        ResetAnim(m_UpAttackAnim);
    }


    /// <summary>
    /// The row count comes from integer division. For example, with Col 3 and maxCol 4, 7 trees
    /// give row 2 and col 1; since 2 &lt; 4, four rows are created and the surplus items are
    /// hidden. 14 trees give row 4 and col 2, so four full rows plus one extra row are created.
    /// </summary>
    public override void InitData(object objet)
    {
        List<Transform> removeList = new List<Transform>();
        for (int i = 0; i < treeParent.childCount; i++)
        {
            Transform child = treeParent.GetChild(i);
            // The template row is recognised by its name and kept. Every other child is treated as
            // an earlier clone and destroyed.
            if (!child.name.Equals(treeItemTrans.name))
            {
                removeList.Add(child);
            }
        }

        foreach (var item in removeList)
        {
            // Destroy is deferred to the end of the frame, so the old rows remain children of
            // treeParent for the rest of this call.
            GameObject.Destroy(item.gameObject);
        }

        int count = SingleDataMgr<SelectTreeDataMgr>.Instance.AllTreeDataList.Count;
        int col = count % SingleDataMgr<SelectTreeDataMgr>.Instance.Col;
        int row = count / SingleDataMgr<SelectTreeDataMgr>.Instance.Col;
        treeItemList = new List<MainUiTreeItem>();
        //实时创建新add的果树
        if (row < SingleDataMgr<SelectTreeDataMgr>.Instance.maxCol)
        {
            // Fewer than maxCol full rows still produce maxCol rows, so the grid never shows fewer
            // than maxCol rows.
            for (int i = 0; i < SingleDataMgr<SelectTreeDataMgr>.Instance.maxCol; i++)
            {
                var item = GameObject.Instantiate(treeItemTrans.gameObject, treeParent).transform;
                item.localScale = Vector3.one;
                item.name = "Item_" + i;
                item.gameObject.SetActive(true);

                // A row template may hold several tree items. They are appended in hierarchy
                // order, which fixes the order in which data is bound.
                var mus = item.GetComponentsInChildren<MainUiTreeItem>();
                for (int j = 0; j < mus.Length; j++)
                {
                    treeItemList.Add(mus[j]);
                }
            }
        }
        else
        {
            for (int i = 0; i < row; i++)
            {
                var item = GameObject.Instantiate(treeItemTrans.gameObject, treeParent).transform;
                item.localScale = Vector3.one;
                item.name = "Item_" + i;
                item.gameObject.SetActive(true);

                var mus = item.GetComponentsInChildren<MainUiTreeItem>();
                for (int j = 0; j < mus.Length; j++)
                {
                    treeItemList.Add(mus[j]);
                }
            }

            // Adds one more row for the leftover trees when the count is not a multiple of Col.
            if (col > 0)
            {
                var item = GameObject.Instantiate(treeItemTrans.gameObject, treeParent).transform;
                item.localScale = Vector3.one;
                item.name = "Item_" + (row + 1);
                item.gameObject.SetActive(true);
                var mus = item.GetComponentsInChildren<MainUiTreeItem>();
                for (int j = 0; j < mus.Length; j++)
                {
                    treeItemList.Add(mus[j]);
                }
            }
        }

        // Binds the data by index. Any item past the end of AllTreeDataList is deactivated rather
        // than destroyed.
        for (int i = 0; i < treeItemList.Count; i++)
        {
            if (i < SingleDataMgr<SelectTreeDataMgr>.Instance.AllTreeDataList.Count)
            {
                MainUIFruitsData data = SingleDataMgr<SelectTreeDataMgr>.Instance.AllTreeDataList[i];
                treeItemList[i].InitData(data);
            }
            else
            {
                treeItemList[i].gameObject.SetActive(false);
            }
        }

        // Applies the player's current scene level to every item, after the data binding above.
        UpdateTreeItemState(SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv);
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.GuideState == 0)
        {
            // When the guide has not started, the tree of type 2 is forced back to Locked if its
            // state is above Locked. Find returns null when no item has treeType 2, so this step
            // relies on such a tree being present.
            MainUiTreeItem guideItem = treeItemList.Find(a => a.m_data.treeType == 2);
            if (guideItem.m_data.TreeState > (int)GlobalEnum.TreeState.Locked)
            {
                guideItem.m_data.SetTreeState(GlobalEnum.TreeState.Locked);
                guideItem.RefreshItem();
            }
        }
        // Removed before it is added, so repeated InitData calls keep one subscription.
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnPlayerSencenLvChangeOntify -= UpdateTreeItemState;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnPlayerSencenLvChangeOntify += UpdateTreeItemState;
    }


    protected override void InitPanel()
    {
    }


    #region Ui监听事件

    /// <summary>
    /// Every subscription here has a matching removal in UnRegisterEvents, so any new listener must
    /// be added to both methods.
    /// </summary>
    public void RegisterEvents()
    {
        UIEvent.AddListener(GetEnergyBtn.gameObject, EventTriggerType.PointerClick, OpenEnergyPanel);
        UIEvent.AddListener(startBtn.gameObject, EventTriggerType.PointerClick, StartGame);
        UIEvent.AddListener(openGanerrayPanelBtn.gameObject, EventTriggerType.PointerClick, OpenGanerrayPanel);
        UIEvent.AddListener(OpenTurntableBtn.gameObject, EventTriggerType.PointerClick, OpenTurntablePanel);
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnEnergyChangeNorify += ShowEnergyText;
        //倒计时
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyTimerNotify += ShowEnergyTmerText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyFullNotify += DisEnergyEnergyText;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCoinsChangeNorify += UpdateCoinText;

        UIEvent.AddListener(m_OnlineBtn.gameObject, EventTriggerType.PointerClick, OnlineBtnClick);
        SingleDataMgr<OnlineDataMgr>.Instance.OnlineCoinsNotify += OnOnlineCoinsChange;
        SingleDataMgr<OnlineDataMgr>.Instance.OnlineRemainTimeNotify += OnLineTimeChange;

        UIEvent.AddListener(m_UpAttackBtn.gameObject, EventTriggerType.PointerClick, OnUpAttackBtnClick);
        Singleton<UpAttackDataMgr>.Instance.OnUpAttackRemainTimeNotify += OnUpAttackTimeChange;
        Singleton<UpAttackDataMgr>.Instance.OnUpAttackStateNotify += UpdateUpAtkAnim;
    }


    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(GetEnergyBtn.gameObject, EventTriggerType.PointerClick, OpenEnergyPanel);
        UIEvent.RemoveListener(startBtn.gameObject, EventTriggerType.PointerClick, StartGame);
        UIEvent.RemoveListener(openGanerrayPanelBtn.gameObject, EventTriggerType.PointerClick, OpenGanerrayPanel);
        UIEvent.RemoveListener(OpenTurntableBtn.gameObject, EventTriggerType.PointerClick, OpenTurntablePanel);
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnEnergyChangeNorify -= ShowEnergyText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyTimerNotify -= ShowEnergyTmerText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyFullNotify -= DisEnergyEnergyText;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCoinsChangeNorify -= UpdateCoinText;

        UIEvent.RemoveListener(m_OnlineBtn.gameObject, EventTriggerType.PointerClick, OnlineBtnClick);
        SingleDataMgr<OnlineDataMgr>.Instance.OnlineCoinsNotify -= OnOnlineCoinsChange;
        SingleDataMgr<OnlineDataMgr>.Instance.OnlineRemainTimeNotify -= OnLineTimeChange;

        UIEvent.RemoveListener(m_UpAttackBtn.gameObject, EventTriggerType.PointerClick, OnUpAttackBtnClick);
        Singleton<UpAttackDataMgr>.Instance.OnUpAttackRemainTimeNotify -= OnUpAttackTimeChange;
        Singleton<UpAttackDataMgr>.Instance.OnUpAttackStateNotify -= UpdateUpAtkAnim;
    }

    /// <summary>
    /// If no tree is selected, the player gets a tip and the panel stays open. Otherwise the guide
    /// panel closes if the guide is needed, this panel closes, section data is re-initialised and
    /// SectionPanel opens. Once SectionPanel has opened, the mask and guide panels are reopened
    /// over it and the guide is advanced.
    /// </summary>
    private void StartGame(PointerEventData data)
    {
        if (SingleDataMgr<SelectTreeDataMgr>.Instance.SelectTreeDataList.Count <= 0)
        {
            TipPanel panel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
            panel.InitData("请先配置果树");
            panel.Open();
        }
        else
        {
            if (Singleton<BattleManager>.Instance.m_NeedGuide)
                Singleton<UIManager>.Instance.GetPanel<GuidePanel>().ClosePanel();
            Close();
            SingleDataMgr<SectionDataMgr>.Instance.InitData();
            SectionPanel panel = Singleton<UIManager>.Instance.GetPanel<SectionPanel>();
            panel.InitData("");
            panel.Open(() =>
            {
                if (Singleton<BattleManager>.Instance.m_NeedGuide)
                {
                    MaskPanel maskPanel = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
                    maskPanel.InitData("");
                    maskPanel.Open();
                    GuidePanel guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
                    guidePanel.InitData(maskPanel);
                    guidePanel.Open();
                    SingleDataMgr<GuideMgr>.Instance.GuideStep(8);
                }
            });
        }
    }

    #endregion

    private void UpdateCoinText(int num)
    {
        CoinText.text = num.ToString();
    }

    /// <summary>
    /// 体力满
    /// </summary>
    /// <param name="isFull"></param>
    private void DisEnergyEnergyText(bool isFull)
    {
        // A full energy bar hides the countdown text.
        timerText.gameObject.SetActive(!isFull);
    }

    private void ShowEnergyText(int energy)
    {
        energyText.text = energy + "/" + SingleDataMgr<SelectTreeDataMgr>.Instance.MaxEnergy;
    }

    private void ShowEnergyTmerText(int timer)
    {
        // Each timer tick shows the text again, undoing an earlier hide by DisEnergyEnergyText.
        timerText.gameObject.SetActive(true);
        timerText.text = Tools.GetTime(timer);
    }

    private void OpenGanerrayPanel(PointerEventData data)
    {
        GanerrayPanel panel = Singleton<UIManager>.Instance.GetPanel<GanerrayPanel>();
        panel.InitData("");
        panel.Open();
    }

    private void OpenEnergyPanel(PointerEventData data)
    {
        // The refill panel opens only when energy is zero or below. A click while energy remains
        // does nothing.
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Energy <= 0)
        {
            NotEnergyTipPanel panel = Singleton<UIManager>.Instance.GetPanel<NotEnergyTipPanel>();
            panel.InitData("");
            panel.Open();
        }
    }

    /// <summary>
    /// Plays the state's enum name as a non-looping animation on track 0 of the tip dialog, so the
    /// enum names must match the Spine animation names. The callback is passed to Tools.Notify when
    /// the animation completes.
    /// </summary>
    private void PLayAnim(GlobalEnum.AniState state, Action callBack = null)
    {
        m_TipDialog.Skeleton.SetSlotsToSetupPose();
        m_TipDialog.AnimationState.SetAnimation(0, state.ToString(), false).Complete += e =>
        {
            Tools.Notify(callBack);
        };
    }

    /// <summary>
    /// Called from InitData and also subscribed to the player's scene-level change event, so it
    /// needs treeItemList to be built first.
    /// </summary>
    private void UpdateTreeItemState(int level)
    {
        for (int i = 0; i < treeItemList.Count; i++)
        {
            treeItemList[i].UpdateItemState(level);
        }
    }

    private void OpenTurntablePanel(PointerEventData data)
    {
        TurntablePanel panel = Singleton<UIManager>.Instance.GetPanel<TurntablePanel>();
        panel.InitData("");
        panel.Open();
    }


    #region 在线奖励

    /// <summary>
    /// Pulls the current remaining time and coin amount through the same handlers the events use,
    /// then loops Idle.
    /// </summary>
    private void InitOnlineReward()
    {
        OnLineTimeChange(SingleDataMgr<OnlineDataMgr>.Instance.CurOnlineRemainTime);
        OnOnlineCoinsChange(SingleDataMgr<OnlineDataMgr>.Instance.HaveOnLineCoins);
        PlayAnim(m_OnlineAnim, GlobalEnum.AniState.Idle,true);
    }

    private void OnlineBtnClick(PointerEventData obj)
    {
        // m_CurOnlineCoins is only refreshed while the button is interactable, so this check uses
        // the last value seen before any collection began.
        if (m_CurOnlineCoins <= 0)
        {
            TipPanel panel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
            panel.InitData("还没有足够的在线奖励哦！");
            panel.Open();
            return;
        }

        // ActiveEvent(true) here is paired with ActiveEvent(false) in the final callback. Making
        // the button non-interactable stops repeat clicks, and it also makes OnLineTimeChange and
        // OnOnlineCoinsChange ignore updates, so the hidden texts stay hidden during the
        // animation.
        Singleton<UIManager>.Instance.ActiveEvent(true);
        m_OnlineBtn.interactable = false;
        ActiveObj(m_OnlineTime.gameObject, false);
        ActiveObj(m_OnlineCoins.gameObject, false);
        // 果树播放点击动画 同时隐藏ui
        PlayAnim(m_OnlineAnim, GlobalEnum.AniState.Click, false, () =>
        {
            // 果树播放动画
            SpineTable spineData = Singleton<TableManager>.Instance.GetTableById<SpineTable>(FullScreenCoinRes);
            if (spineData != null)
            {
                var anim = Singleton<PoolManager>.Instance.GetEntity<SceneSpineEntity>(spineData.Path);
                anim.InitData(spineData.Path, null, false, GlobalEnum.Layer.UI2D);
                anim.SortingLayer = SortingLayer.NameToID(GlobalEnum.EntityLayer.UI.ToString());
                // Sorted one order above this panel's canvas so the burst draws over the panel.
                anim.OrderInlayer = m_Canvas.sortingOrder + 1;
                // 播放音效
                for (int i = 0; i < 10; i++)
                {
                    // Schedules ten coin sounds at 1.6, 1.7, and so on up to 2.5 seconds after the
                    // click animation ends.
                    Singleton<TimeMgr>.Instance.AddTask(1.6f + 0.1f * i, false, () =>
                    {
                        Singleton<AudioMgr>.Instance.Play("Audios/gold4");
                    });
                }
                var pos = CoinText.transform.position;
                anim.LocalPosition = new Vector3(0, pos.y - m_CoinsAnimOffsetY, 0);
                // 动画播放完调回
                anim.PlayAnim(GlobalEnum.AniState.Idle, spineData.Loop, () =>
                {
                    Singleton<PoolManager>.Instance.DisposeEntity(anim);
                    Singleton<UIManager>.Instance.ActiveEvent(false);
                    // The button is re-enabled before TakeCoins so that any coin or time
                    // notifications it raises are no longer ignored and refresh the texts.
                    m_OnlineBtn.interactable = true;
                    // 发奖励
                    SingleDataMgr<OnlineDataMgr>.Instance.TakeCoins();
                    PlayAnim(m_OnlineAnim, GlobalEnum.AniState.Idle,true);
                });
            }
        });
    }

    private void ActiveObj(GameObject obj, bool active)
    {
        obj.SetActive(active);
    }

    private void OnLineTimeChange(int time)
    {
        // Updates are dropped while a collection animation is running.
        if (!m_OnlineBtn.interactable)
            return;
        m_OnlineTime.text = Tools.GetTime(time);
        ActiveObj(m_OnlineTime.gameObject, time>0);
    }

    private void OnOnlineCoinsChange(int coins)
    {
        if (!m_OnlineBtn.interactable)
            return;
        m_CurOnlineCoins = coins;
        m_OnlineCoins.text = "+" + coins;
        ActiveObj(m_OnlineCoins.gameObject, coins>0);
    }

    private void ResetAnim(SkeletonGraphic sg)
    {
        // Accepts a missing skeleton, for example when the lookup in Awake found none.
        if (sg == null)
            return;
        sg.AnimationState.ClearTracks();
        sg.Skeleton.SetToSetupPose();
    }

    /// <summary>
    /// Clears track 0 and resets the skeleton pose before starting, so the new animation begins
    /// from the setup pose. The finish callback is only attached for non-looping playback and is
    /// ignored when loop is true. TrackTime 0 starts the animation from its first frame.
    /// </summary>
    private void PlayAnim(SkeletonGraphic sg, GlobalEnum.AniState state, bool loop = false, Action finish = null)
    {
        if (sg == null)
            return;
        sg.AnimationState.ClearTracks();
        sg.Skeleton.SetToSetupPose();
        if (loop)
        {
            var entry = sg.AnimationState.SetAnimation(0, state.ToString(), true);
            entry.TrackTime = 0f;
        }
        else
        {
            var entry = sg.AnimationState.SetAnimation(0, state.ToString(), false);
            entry.Complete += _ =>
            {
                Tools.Notify(finish);
            };
            entry.TrackTime = 0f;
        }
    }

    #endregion

    #region 快速收获

    private void InitUpAtk()
    {
        OnUpAttackTimeChange(Singleton<UpAttackDataMgr>.Instance.CurUpAtkRemainTime);
        UpdateUpAtkAnim(Singleton<UpAttackDataMgr>.Instance.UPAtkState);
        PlayAnim(m_UpAttackAnim, GlobalEnum.AniState.Idle,true);
    }

    private void OnUpAttackBtnClick(PointerEventData obj)
    {
        // The boost starts only when the ad callback reports success. A failed or skipped ad
        // leaves the state unchanged.
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward2,state =>
        {
            if (state)
            {
                Singleton<UpAttackDataMgr>.Instance.StartUpAtk();
            }
        });
    }

    private void UpdateUpAtkAnim(bool state)
    {
        // Loops OpenLimitEffect while the boost is active and Idle otherwise.
        PlayAnim(m_UpAttackAnim, state ? GlobalEnum.AniState.OpenLimitEffect : GlobalEnum.AniState.Idle,true);
    }

    private void OnUpAttackTimeChange(int time)
    {
        m_UpAttackTime.text = Tools.GetTime(time);
        // The timer text hides once the remaining time reaches zero.
        m_UpAttackTime.gameObject.SetActive(time>0);
    }

    #endregion
}
