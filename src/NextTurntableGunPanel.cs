/*
 * Turntable cannon prompt that shows the amount passed to InitData. Yes closes the panel and
 * grants that many cannons through WordManager.AddCannonCountByAd, while Quit only closes. A
 * banner ad plays while the panel is open and is disposed on close, together with the button
 * listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NextTurntableGunPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_YesBtn;
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private Text m_Text;
    private int m_Valuel;

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_YesBtn.gameObject, EventTriggerType.PointerDown, OnYesBtn);
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_YesBtn.gameObject, EventTriggerType.PointerDown, OnYesBtn);
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
    }

    private void OnYesBtn(PointerEventData data)
    {
        Close();
        // The grant runs after Close has been called, using the amount stored by InitData.
        SingleDataMgr<WordManager>.Instance.AddCannonCountByAd(m_Valuel);
    }

    private void OnQuitBtn(PointerEventData data)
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
        m_Text.text = objet.ToString();
        // objet must be a boxed int, or the cast fails.
        m_Valuel = (int)objet;
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
