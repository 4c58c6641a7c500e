/*
 * Reward popup that shows a count and hands it on to EndTipPanel. The get button pays the count as
 * is, a completed rewarded ad pays double and records one ad, and a failed ad just closes. The get
 * button is revealed only by a three-second TimeMgr task, which is scheduled in both OnEnable and
 * PreOpen, and PreClose hides it again for the next opening. The banner and the listeners follow
 * the PreOpen/PreClose pair.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class OnLinePanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_AD_stimulateBtn;
    [SerializeField] private UIButton m_getBtn;
    [SerializeField] private Text m_HbCount;
    /// <summary>
    /// Parsed from the InitData argument and left at 0 if parsing fails.
    /// </summary>
    private int m_Count;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.AddListener(m_getBtn.gameObject, EventTriggerType.PointerClick, OngetBtn);
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.RemoveListener(m_getBtn.gameObject, EventTriggerType.PointerClick, OngetBtn);
    }
    private void OnAD_stimulateBtn(PointerEventData data)
    {
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward6, (state) =>
        {
            if (state)
            {
                // EndTipPanel is opened, and the ad counted, from the Close callback rather than
                // directly; a count of 5 reaches it as 10.
                Close(()=>
                {
                    var panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                    panel.InitData(m_Count*2);
                    panel.Open();
                    SingleDataMgr<WordManager>.Instance.AddAds(1);
                });
            }
            else
            {
                Close();
                return;
            }
        });
    }

    private void OngetBtn(PointerEventData data)
    {
        Close(() =>
        {
            var panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
            panel.InitData(m_Count);
            panel.Open();
        });    
    }

    private void OnEnable()
    {
        // Reveals the get button 3 seconds later; PreOpen adds the same task.
        Singleton<TimeMgr>.Instance.AddTask(3f, false, () =>
        {
            m_getBtn.gameObject.SetActive(true);
        });
    }

    protected override void PreOpen()
    {
        base.PreOpen();

        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);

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
        // Hidden on close so the delay applies again the next time the panel opens.
        m_getBtn.gameObject.SetActive(false);
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
        int.TryParse(objet.ToString(), out m_Count);
        // The raw argument text is shown even when parsing failed and m_Count is 0.
        m_HbCount.text = objet.ToString();
    }
    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
