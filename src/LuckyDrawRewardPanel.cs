/*
 * Shows an offline coin amount and lets the player take it or watch a rewarded ad to receive
 * double. Either path ends by passing an amount to GetCoinPanel and closing this panel. InitData
 * must run before PreOpen so the label shows the parsed amount. Click listeners exist only between
 * PreOpen and PreClose.
 */
using DG.Tweening;
using EventFrameWork;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LuckyDrawRewardPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_CloseBtn;
    [SerializeField] private UIButton m_AdBtn;
    [SerializeField] private UIButton m_TakeCoinBtn;
    [SerializeField] private TextMeshProUGUI m_TakeCoinTxt;

    private int m_OfflineCoins;
    private int m_RewardADCoins;


    public override void InitData(object objet)
    {
        base.InitData(objet);

        // The argument is parsed from its string form, so a boxed int or a numeric string both
        // work; anything unparsable leaves the amount at 0.
        int.TryParse(objet.ToString(), out m_OfflineCoins);

        // The ad path pays double, e.g. 150 offline coins gives 300.
        m_RewardADCoins =  m_OfflineCoins * 2;

    }

    protected override void PreOpen()
    {
        base.PreOpen();

        m_TakeCoinTxt.text = m_OfflineCoins.ToString();

        RegisterEvents();
    }

    protected override void PreClose()
    {
        base.PreClose();

        UnRegisterEvents();

        // Turns raycasts back on in case the panel closes while an ad had them switched off.
        ActiveBtnEvent(true);
    }

    void RegisterEvents()
    {
        // The close button shares the take handler, so closing this way still passes the base
        // coins to GetCoinPanel.
        UIEvent.AddListener(m_CloseBtn.gameObject, EventTriggerType.PointerClick, OnTakeCoinBtn);
        UIEvent.AddListener(m_AdBtn.gameObject, EventTriggerType.PointerClick, OnClickAdBtn);
        UIEvent.AddListener(m_TakeCoinBtn.gameObject, EventTriggerType.PointerClick, OnTakeCoinBtn);
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_CloseBtn.gameObject, EventTriggerType.PointerClick, OnTakeCoinBtn);
        UIEvent.RemoveListener(m_AdBtn.gameObject, EventTriggerType.PointerClick, OnClickAdBtn);
        UIEvent.RemoveListener(m_TakeCoinBtn.gameObject, EventTriggerType.PointerClick, OnTakeCoinBtn);
    }

    void ActiveBtnEvent(bool active)
    {
        m_AdBtn.image.raycastTarget = active;
        m_TakeCoinBtn.image.raycastTarget = active;
    }

    void OnTakeCoinBtn(PointerEventData obj)
    {
        var panel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
        panel.InitData(m_OfflineCoins);
        panel.Open(null);

        Close(null);
    }

    void OnClickAdBtn(PointerEventData obj)
    {
        // Stops repeat taps on the ad and take buttons until the ad reports back.
        ActiveBtnEvent(false);

        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward4, state => {

            ActiveBtnEvent(true);

            // Success opens GetCoinPanel with the doubled amount and failure with the base amount;
            // both wait until this panel has finished closing.
            if (state)
            {
                Close(() =>
                {
                    var panel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
                    panel.InitData(m_RewardADCoins);
                    panel.Open(null);
                });
            }
            else
            {
                Close(()=>
                {
                    var panel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
                    panel.InitData(m_OfflineCoins);
                    panel.Open(null);
                });
            }
        });
    }

    void OnClickCloseBtn(PointerEventData obj)
    {
        Close(null);
    }


}
