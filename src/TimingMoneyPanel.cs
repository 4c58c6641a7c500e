/*
 * Shows a timed red-packet amount and offers two ways out: watch a reward ad and get a tip panel
 * with double the amount, or, once a three second delay reveals it, use the get button for the
 * plain amount. InitData must run before opening so m_HbCount and the label are set. PreOpen
 * starts a banner ad, hooks both buttons and schedules the reveal, and PreClose undoes all three.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>  
/// 定时红包
/// </summary>  
[UIPath("Prefabs/UI/TimingMoneyPanel/TimingMoneyPanel")]
public class TimingMoneyPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_AD_stimulateBtn;//次日推广按钮
    [SerializeField] private UIButton m_getBtn;//提现按钮
    [SerializeField] private Text m_Value;//文字

    //红包数量
    private int m_HbCount;
    #region 按钮事件
    
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_AD_stimulateBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.AddListener(m_getBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OngetBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AD_stimulateBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.RemoveListener(m_getBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OngetBtn);
    }

   
    //视频面板关闭
    private void OnAD_stimulateBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        // Both branches close the panel; the tip opens in the close callback, so it appears only
        // after this panel has finished closing, and a failed ad closes with no tip at all.
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, state =>
        {
            if (state)
            {
                Close(() =>
                {
                    var Panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                    // The tip shows twice the packet, e.g. 50 becomes 100; EndTipPanel adds it to
                    // the balance when it closes.
                    Panel.InitData(m_HbCount * 2);
                    Panel.Open();
                    SingleDataMgr<WordManager>.Instance.AddAds(1);
                });
            }
            else
            {
                Close();
            }
        });
    }

    //面板关闭
    private void OngetBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        // The plain claim shows the undoubled amount and, unlike the ad path, counts no ad.
        Close(() =>
        {
            var Panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
            Panel.InitData(m_HbCount);
            Panel.Open();
        });

    }
    #endregion

    //启动时
    private void OnEnable()
    {
    }


    /// <summary>
    /// 开始使用 
    /// </summary> 
    protected override void PreOpen()
    {
        base.PreOpen();
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);
        RegisterEvents();

        // The get button appears three seconds after opening, through a one-shot TimeMgr task.
        Singleton<TimeMgr>.Instance.AddTask(3f, false, ShowGetBtn);
    }

    private void ShowGetBtn()
    {
        m_getBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭时使用
    /// </summary>
    protected override void PreClose()
    {
        base.PreClose();
        SingleDataMgr<AD_CSJ_Manager>.Instance.Do_DisposedBannerAD();
        UnRegisterEvents();

        // Hiding the button here and dropping a timer still pending from a quick close restarts
        // the three second delay on the next open.
        Singleton<TimeMgr>.Instance.RemoveTask(ShowGetBtn);
        m_getBtn.gameObject.SetActive(false);
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);

        // A value whose text is not an integer leaves m_HbCount at 0, so the label and both tips
        // show 0.
        int.TryParse(objet.ToString(), out m_HbCount);
        m_Value.text = m_HbCount.ToString();
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
