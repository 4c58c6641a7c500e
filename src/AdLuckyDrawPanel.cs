/*
 * Panel that offers a rewarded ad against the turntable countdown: it shows a time passed in at
 * init, follows the TurntableDataMgr countdown while open, and after a successful ad closes itself
 * and stops that countdown.
 */
using UnityEngine;
using TMPro;

public class AdLuckyDrawPanel : CenterScaleOpenPanel
{

	[SerializeField]
	UIButton m_CloseBtn;
	[SerializeField]
	UIButton m_OkBtn;
	[SerializeField]
	UIButton m_NoBtn;
	[SerializeField]
	TextMeshProUGUI m_CountDownText;
    int m_Timer;

    public override void InitData(object objet)
    {
        base.InitData(objet);
        // The parse result is ignored, so input that is not a whole number leaves m_Timer at 0;
        // objet must not be null.
        int.TryParse(objet.ToString(),out m_Timer);
    }
    protected override void PreOpen()
    {
        base.PreOpen();
        m_CountDownText.text=Tools.GetTime(m_Timer);
        // Each subscription made here is undone in PreClose; without that pairing, reopening the
        // panel would stack handlers on the shared TurntableDataMgr event.
        RegisterEvents();
    }

     protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }

    void RegisterEvents()
    {
        UIEvent.AddListener(m_OkBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, AdReverd);
        UIEvent.AddListener(m_NoBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, ClosePanel);
        UIEvent.AddListener(m_CloseBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, ClosePanel);
        SingleDataMgr<TurntableDataMgr>.Instance.OnCountDownNoyity += UpdataTmerText;
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_OkBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, AdReverd);
        UIEvent.RemoveListener(m_NoBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, ClosePanel);
        UIEvent.RemoveListener(m_CloseBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, ClosePanel);
        SingleDataMgr<TurntableDataMgr>.Instance.OnCountDownNoyity -= UpdataTmerText;
    }

    void ClosePanel(UnityEngine.EventSystems.PointerEventData data)
    {
        Close(null);
    }

    void AdReverd(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.ActiveEvent(true);
        // ActiveEvent is called with true before the ad and with false in the callback whatever
        // the outcome; only a true state closes the panel and stops the countdown, so a failed or
        // unrewarded ad leaves it open.
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward( AD_CSJ_Manager.RewardADType.Reward4,
            delegate (bool state)
                    {
                        Singleton<UIManager>.Instance.ActiveEvent(false);
                        if (state) { Close(null);SingleDataMgr<TurntableDataMgr>.Instance.StopCountDown(); }
                    });
    }

    void UpdataTmerText(int timer)
    {
        m_CountDownText.text=Tools.GetTime(timer);
    }
}
