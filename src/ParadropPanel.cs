/*
 * Single-button reward popup. InitData parses and shows the count, PreOpen shows a banner and
 * wires the confirm button, and PreClose removes both. Confirming opens EndTipPanel with the
 * unchanged count from the Close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ParadropPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_YesBtn;
 
    [SerializeField] private Text m_HbVaule;
    private int m_HbCount;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
    }

    private void OnYesBtn(PointerEventData data)
    {
        Close(()=>
        {
            var panel = Singleton<UIManager>.Instance.GetPanel<EndTipPanel>();
            // No doubling here, so a count of 7 reaches EndTipPanel as 7.
            panel.InitData(m_HbCount);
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
        // A non-numeric argument leaves m_HbCount at 0 while the label still shows the raw text.
        int.TryParse(objet.ToString(),out m_HbCount);
        m_HbVaule.text = objet.ToString();
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
