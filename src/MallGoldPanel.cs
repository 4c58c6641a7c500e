/*
 * Offers a gold amount that the player receives by watching a rewarded ad; the cancel and close
 * buttons only close the panel. InitData must run first with the amount. Listeners are added in
 * PreOpen and removed in PreClose.
 */
using EventFrameWork;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class MallGoldPanel : UIBasePanel
{
    [SerializeField]
    private UIButton m_AdBtn;
    [SerializeField]
    private UIButton m_CancelBtn;
    [SerializeField]
    private UIButton m_CloseBtn;
    [SerializeField]
    private TextMeshProUGUI m_GoldText;
    int goldNum;
    public override void InitData(object objet)
    {
        m_GoldText.text = objet.ToString();
        // The argument is unboxed directly, so it must be a boxed int; the label uses its string
        // form.
        goldNum = (int)objet;
    }

    protected override void InitPanel()
    {
        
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

    public void RegisterEvents()
    {
        UIEvent.AddListener(m_AdBtn.gameObject, EventTriggerType.PointerClick, AdReward);
        UIEvent.AddListener(m_CancelBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
        UIEvent.AddListener(m_CloseBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
    }

    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AdBtn.gameObject, EventTriggerType.PointerClick, AdReward);
        UIEvent.RemoveListener(m_CancelBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
        UIEvent.RemoveListener(m_CloseBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
    }

    void AdReward(UnityEngine.EventSystems.PointerEventData data)
    {
        // This call is made with true before the ad and with false once the ad reports, whatever
        // its result; when the ad fails, the panel stays open.
        Singleton<UIManager>.Instance.ActiveEvent(true);
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward3, state =>
        {
            Singleton<UIManager>.Instance.ActiveEvent(false);
            if (state)
            {
                // The amount stored by InitData goes to SelectTreeDataMgr before the panel closes.
                SingleDataMgr<SelectTreeDataMgr>.Instance.AddCoin(goldNum);
                ClosePanel(data);
            }
        });
    }

    /// <summary>
    /// Shared by the cancel and close buttons; the pointer data is ignored.
    /// </summary>
    void ClosePanel(UnityEngine.EventSystems.PointerEventData data)
    {
        Close(null);
    }
}
