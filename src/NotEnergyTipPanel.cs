/*
 * Dialog shown when energy runs out, with close, watch-ad and decline buttons whose listeners are
 * added in PreOpen and removed in PreClose. Watching the ad toggles UIManager.ActiveEvent around
 * playback, and a completed ad closes the dialog and calls SelectTreeDataMgr.AddEnergy(true).
 * Closing and declining both just close it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NotEnergyTipPanel : UIBasePanel
{
    [SerializeField] private UIButton closeBtn;
    [SerializeField] private UIButton adBtn;
    [SerializeField] private UIButton notAdBtn;
    public void RegisterEvents()
    {
        UIEvent.AddListener(closeBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
        UIEvent.AddListener(adBtn.gameObject, EventTriggerType.PointerClick, LookAd);
        UIEvent.AddListener(notAdBtn.gameObject, EventTriggerType.PointerClick, NotAd);
    }
    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(closeBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
        UIEvent.RemoveListener(adBtn.gameObject, EventTriggerType.PointerClick, LookAd);
        UIEvent.RemoveListener(notAdBtn.gameObject, EventTriggerType.PointerClick, NotAd);
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }

    /// <summary>
    /// Empty override, so the argument passed when opening the dialog is ignored.
    /// </summary>
    public override void InitData(object objet)
    {

    }

    protected override void InitPanel()
    {
    }

    private void ClosePanel(PointerEventData data)
    {
        Close();
    }

    private void LookAd(PointerEventData data)
    {
        // Set to true before the ad starts and set back to false in the callback, so these two
        // calls must stay paired.
        Singleton<UIManager>.Instance.ActiveEvent(true);
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward7, (state) =>
        {
            // Input is switched back on for either result; a failed ad leaves the dialog open.
            Singleton<UIManager>.Instance.ActiveEvent(false);
            if (state)
            {
                Close();
                // Energy is granted after Close is requested and only on a completed ad.
                SingleDataMgr<SelectTreeDataMgr>.Instance.AddEnergy(true);
            }
        });
    }

    private void NotAd(PointerEventData data)
    {
        Close();
    }
}
