/*
 * Offers a reward that can be doubled by watching a rewarded ad. InitData shows the amount,
 * PreOpen attaches listeners, shows a banner ad and schedules the quit button, and PreClose undoes
 * each of these.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CompoundPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_QuitBtn;


    [SerializeField] private UIButton m_AD_stimulateBtn;

    [SerializeField] private Text m_Text;
    /// <summary>
    /// Amount from InitData; the cast there requires a boxed int, and any other type throws.
    /// </summary>
    private int m_Valuel;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }
    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, OnAD_stimulateBtn);
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }

    private void OnAD_stimulateBtn(PointerEventData data)
    {
        // The callback's flag tells whether the ad finished; either way the panel closes, and only
        // on success does the end tip open.
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, (bool state) =>
        {
            if (state)
            {
                Close(() =>
                {
                   EndTipPanel endTipPanel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
                    // EndTipPanel gets double the amount, so 50 becomes 100, and the watched ad is
                    // counted only on this path.
                    endTipPanel.InitData(m_Valuel * 2);
                    endTipPanel.Open() ;
                    SingleDataMgr<WordManager>.Instance.AddAds(1);
                });
            }
            else
            {
                Close();
            }

        });
    }
    private void OnQuitBtn(PointerEventData data)
    {
        Close();
    }
    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        // Quit button appears only after a 3 second delay; PreClose hides it again and drops a
        // pending delay so each opening waits again.
        Singleton<TimeMgr>.Instance.AddTask(3, false, ShowQuitBtn);
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);
    }

    private void ShowQuitBtn()
    {
        m_QuitBtn.gameObject.SetActive(true);
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
        // Disposes the banner that PreOpen started, so closing the panel removes it.
        SingleDataMgr<AD_CSJ_Manager>.Instance.Do_DisposedBannerAD();
        Singleton<TimeMgr>.Instance.RemoveTask(ShowQuitBtn);
        m_QuitBtn.gameObject.SetActive(false);
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
        m_Text.text = objet.ToString();
        m_Valuel = (int)objet;
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
