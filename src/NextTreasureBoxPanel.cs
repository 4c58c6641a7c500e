/*
 * Treasure box reward prompt showing the passed amount, with a plain take button and a rewarded ad
 * for double. Unlike the sign-in prompt, it opens EndTipPanel from a callback passed to Close. It
 * also hides the take button on close, so every opening waits three seconds before the button
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NextTreasureBoxPanel : UIBasePanel
{
    [SerializeField] private UIButton m_AD_stimulateBtn;
    [SerializeField] private UIButton m_getBtn;
    [SerializeField] private Text m_Text;
    private int m_Valuel;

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
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1,
        state =>
        {
            if (state)
            {
                // EndTipPanel is opened and the ad view counted from the Close callback, rather
                // than before Close is called.
                Close(() =>
                {
                    var endTipPanel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                    endTipPanel.InitData(m_Valuel * 2);
                    endTipPanel.Open();
                    SingleDataMgr<WordManager>.Instance.AddAds(1);
                });
            }
            else
            {
                Close();
            }
        });
    }

    private void OngetBtn(PointerEventData data)
    {
        Close(() =>
        {
            var endTipPanel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
            endTipPanel.InitData(m_Valuel);
            endTipPanel.Open();
        });
    }

    private void OnEnable()
    {
        Singleton<TimeMgr>.Instance.AddTask(3f, false, () =>
        {
            m_getBtn.gameObject.SetActive(true);
        });
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();

        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);
        Singleton<TimeMgr>.Instance.AddTask(3f, false, () =>
        {
            m_getBtn.gameObject.SetActive(true);
        });
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();

        SingleDataMgr<AD_CSJ_Manager>.Instance.Do_DisposedBannerAD();

        // Hidden so the next opening starts without the take button until the timer fires.
        m_getBtn.gameObject.SetActive(false);
    }

    public override void InitData(object objet)
    {
        m_Text.text = objet.ToString();
        // This is an unboxing cast, so objet must be a boxed int; a boxed long or a string throws
        // InvalidCastException.
        m_Valuel = (int)objet;
    }

    protected override void InitPanel()
    {
        m_Mask = true;
    }
}
