/*
 * End-of-round reward popup. InitData parses the reward amount and displays it. Both buttons
 * simply close the panel. Opening shows the second banner ad. Closing disposes the banner, credits
 * the amount through AddHbCount and plays the main UI's reward tween from the origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndTipPanel : CenterScaleOpenPanel
{
    #region 按钮
    [SerializeField] private UIButton m_YesBtn;
    [SerializeField] private UIButton m_QuitBtn;
    #endregion

    #region 数值
    [SerializeField] private Text m_Value;
    private int m_HbCount;
    #endregion

    #region 按钮响应事件
    private void OnYesBtn(PointerEventData data)
    {
        Close();
    }

    private void OnQuitBtn(PointerEventData data)
    {
        
        Close();
    }

    #endregion

    #region 事件监听管理
    private void RegisterEvents()
    {
        // Both buttons are bound to OnQuitBtn, so either one closes the panel in the same way.
        UIEvent.AddListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_YesBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }
    #endregion

    protected override void PreOpen()
    {
        base.PreOpen();
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayBanner(AD_CSJ_Manager.BannerType.Banner2);
        RegisterEvents();
    }

    protected override void PreClose()
    {
        base.PreClose();
        SingleDataMgr<AD_CSJ_Manager>.Instance.Do_DisposedBannerAD();
        UnRegisterEvents();
        // Crediting happens on close whichever button was pressed, so InitData must set the amount
        // before the panel closes.
        SingleDataMgr<WordManager>.Instance.AddHbCount(m_HbCount);
        Singleton<UIManager>.Instance.GetPanel<MainUIPanel>().PlayHbTween(UnityEngine.Vector3.zero);
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
        // Text that is not numeric leaves the amount at 0, and closing then credits nothing; for
        // example, "50" gives 50.
        int.TryParse(objet.ToString(),out m_HbCount);
        m_Value.text = m_HbCount.ToString();
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
