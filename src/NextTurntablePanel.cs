/*
 * Turntable result prompt whose single Yes button closes it and shows EndTipPanel with the amount
 * given to InitData. A banner ad shows while the panel is open, and the listener is added on open
 * and removed on close.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NextTurntablePanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_YesBtn;
    [SerializeField] private Text m_Text;
    private int m_Valuel;

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_YesBtn.gameObject, EventTriggerType.PointerDown, OnYesBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_YesBtn.gameObject, EventTriggerType.PointerDown, OnYesBtn);
    }

    private void OnYesBtn(PointerEventData data)
    {
        Close();
        var endTipPanel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
        endTipPanel.InitData(m_Valuel);
        endTipPanel.Open();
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
        // The cast requires a boxed int.
        m_Valuel = (int)objet;
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
