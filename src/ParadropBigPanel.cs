/*
 * Reward popup that offers double the count for a rewarded ad. A completed ad closes it, opens
 * EndTipPanel with twice the count and records one ad, while a failed ad only closes it; in either
 * case the action from SetCommitAction is then passed to Tools.Notify. The quit button appears
 * after a 3-second TimeMgr task set in PreOpen and is hidden again in PreClose. Quitting closes
 * the panel without touching the commit action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ParadropBigPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_AD_stimulateBtn;
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private Text m_HbVaule;
    private int m_HbCount;
    //提交按钮动作，播放完广告播放
    private Action m_CommitAction;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }

    private void OnAD_stimulateBtn(PointerEventData data)
    {
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, (state) =>
        {
            if (state)
            {
                Close();

                // Opened right after Close rather than from a Close callback; a count of 4 reaches
                // EndTipPanel as 8.
                EndTipPanel panel= Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                panel.InitData(m_HbCount*2);
                panel.Open();

                SingleDataMgr<WordManager>.Instance.AddAds(1); 
            }
            else
            {
                Close();
            }
            // Runs after both branches, so the caller's action fires whether or not the ad
            // completed.
            Tools.Notify(m_CommitAction);
        });
    }


    private void OnQuitBtn(PointerEventData data)
    {
        Close();
    }



    protected override void PreOpen()
    {
        base.PreOpen();

        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);

        Singleton<TimeMgr>.Instance.AddTask(3f, false, () => { m_QuitBtn.gameObject.SetActive(true); });

        RegisterEvents();
    }

    protected override void PreClose()
    {
        base.PreClose();
        SingleDataMgr<AD_CSJ_Manager>.Instance.Do_DisposedBannerAD();
        UnRegisterEvents();
        m_QuitBtn.gameObject.SetActive(false);
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
        int.TryParse(objet.ToString(), out m_HbCount);
        m_HbVaule.text = objet.ToString();
    }

    /// <summary>
    /// The field is read when the ad callback runs, so the action must be set before the ad
    /// finishes; a later call replaces the earlier action.
    /// </summary>
    public void SetCommitAction(Action action)
    {
        m_CommitAction = action;
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
