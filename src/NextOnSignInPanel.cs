/*
 * Sign-in reward prompt offering the amount passed to InitData, or double it after a rewarded ad.
 * Opening shows a banner ad and registers both buttons, and the plain collect button appears after
 * three seconds. Closing removes the banner and the listeners. Either choice ends with EndTipPanel
 * showing the amount, unless the ad reports false, which only closes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NextOnSignInPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_AD_stimulateBtn;
    [SerializeField] private UIButton m_getBtn;
    [SerializeField] private Text m_HbCount;
    private int m_HbCountVaule;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerDown, OnAD_stimulateBtn);
        UIEvent.AddListener(m_getBtn.gameObject, EventTriggerType.PointerDown, OngetBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerDown, OnAD_stimulateBtn);
        UIEvent.RemoveListener(m_getBtn.gameObject, EventTriggerType.PointerDown, OngetBtn);
    }

    private void OnAD_stimulateBtn(PointerEventData data)
    {
        // On success the doubled amount goes to EndTipPanel and one ad view is counted, and only
        // then does this panel close.
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1,
        state =>
        {
            if (state)
            {
                var endTipPanel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                endTipPanel.InitData(m_HbCountVaule * 2);
                endTipPanel.Open();
                SingleDataMgr<WordManager>.Instance.AddAds(1);
                Close();
            }
            else
            {
                Close();
            }
        });
    }

    private void OngetBtn(PointerEventData data)
    {
        // Here the panel closes first, and EndTipPanel then shows the single amount.
        Close();
        var endTipPanel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
        endTipPanel.InitData(m_HbCountVaule);
        endTipPanel.Open();
    }


    private void OnEnable()
    {
        // PreOpen schedules the same reveal as well.
        Singleton<TimeMgr>.Instance.AddTask(3f, false, () =>
        {
            m_getBtn.gameObject.SetActive(true);
        });
    }

    protected override void PreOpen()
    {
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);
        base.PreOpen();
        RegisterEvents();
        Singleton<TimeMgr>.Instance.AddTask(3f, false, () =>
        {
            m_getBtn.gameObject.SetActive(true);
        });
    }

    protected override void PreClose()
    {
        base.PreClose();
        SingleDataMgr<AD_CSJ_Manager>.Instance.Do_DisposedBannerAD();
        UnRegisterEvents();
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
        // A value that is not an integer string leaves the amount at 0 while the label still shows
        // it: "12.5" is displayed but pays 0.
        int.TryParse(objet.ToString(), out m_HbCountVaule);
        m_HbCount.text = objet.ToString();
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
