/*
 * Shows a confirmation popup with an integer value and a yes button. Pressing yes closes the popup
 * and, once closing ends, opens EndTipPanel with the same value. A banner ad plays while the popup
 * is open and is disposed on close, together with the button listener.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class SellGunlePanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_YesBtn;

    [SerializeField] private Text m_Text;
    
    private int m_Valuel;

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
    }

    private void OnYesBtn(PointerEventData data)
    {
        Close(() =>
        {
            EndTipPanel panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
            panel.InitData(m_Valuel);
            panel.Open();
        });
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
        // The argument must be a boxed int. The text is set first, and the unboxing cast throws
        // InvalidCastException for any other type.
        m_Valuel = (int)objet;
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
