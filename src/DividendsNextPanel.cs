/*
 * Shows a simple two-button popup whose buttons both only close it. Opening the panel shows the
 * first banner ad and attaches the click handlers. Closing it disposes the banner and removes the
 * same handlers, so the register and unregister steps stay paired across each open and close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DividendsNextPanel : CenterScaleOpenPanel
{
    #region 按钮
    [SerializeField] private UIButton YesBtn;
    [SerializeField] private UIButton QuitBtn;
    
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
        UIEvent.AddListener(YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
        UIEvent.AddListener(QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(YesBtn.gameObject, EventTriggerType.PointerClick, OnYesBtn);
        UIEvent.RemoveListener(QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }
    #endregion

    /// <summary>
    /// The banner ad and the click handlers are set up on every open; PreClose undoes both in the
    /// same pairing.
    /// </summary>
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
        // The mask flag is set once when the panel is built, not on each open.
        m_Mask = true;
    }
}
