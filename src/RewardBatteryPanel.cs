/*
 * Confirmation popup whose two buttons both just close it. Apart from that, it shows a banner ad
 * in PreOpen and disposes of it in PreClose, adding and removing the button listeners in the same
 * two steps. InitData only forwards to the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RewardBatteryPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private UIButton m_YesBtn;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.AddListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.RemoveListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
    }
    /// <summary>
    /// Quit and confirm behave the same, and neither one grants anything in this class.
    /// </summary>
    private void OnQuitBtn(PointerEventData data)
    {
        Close();
    }

    private void OnYesBtn(PointerEventData data)
    {
        Close();
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner1);

        RegisterEvents();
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
    }
    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
