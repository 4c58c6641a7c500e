/*
 * Offline-earnings popup. InitData parses the coin count, PreOpen prints it, and the three buttons
 * are wired in OnEnable/OnDisable rather than in PreOpen/PreClose. Taking the coins, or getting
 * any result from the rewarded ad, closes this panel and opens GetCoinPanel with the amount,
 * doubled for a completed ad and unchanged otherwise; the close button just closes. While the ad
 * plays, the ad and take buttons stop receiving raycasts, and both the ad callback and Close turn
 * them back on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class OfflinePanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_CloseBtn;

    [SerializeField] private UIButton m_AdBtn;

    [SerializeField] private UIButton m_TakeCoinBtn;

    [SerializeField] private TextMeshProUGUI m_TakeCoinTxt;

    /// <summary>
    /// Stays 0 if the InitData text is not a valid int, because TryParse writes 0 on failure.
    /// </summary>
    private int m_OfflineCoins;

    private void OnEnable()
    {
        RegisterEvents();
    }

    private void OnDisable()
    {
        UnRegisterEvents();
    }

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_CloseBtn.gameObject, EventTriggerType.PointerClick, OnClickCloseBtn);
        UIEvent.AddListener(m_AdBtn.gameObject, EventTriggerType.PointerClick, OnClickAdBtn);
        UIEvent.AddListener(m_TakeCoinBtn.gameObject, EventTriggerType.PointerClick, OnTakeCoinBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_CloseBtn.gameObject, EventTriggerType.PointerClick, OnClickCloseBtn);
        UIEvent.RemoveListener(m_AdBtn.gameObject, EventTriggerType.PointerClick, OnClickAdBtn);
        UIEvent.RemoveListener(m_TakeCoinBtn.gameObject, EventTriggerType.PointerClick, OnTakeCoinBtn);
    }

    #region 继承接口
    protected override void PreOpen()
    {
        base.PreOpen();
        // Reads the value InitData stored, so InitData must run before Open for the label to
        // match.
        m_TakeCoinTxt.text = m_OfflineCoins.ToString();
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
        int.TryParse(objet.ToString(), out m_OfflineCoins);
    }
    #endregion

    private void ActiveBtnEvent(bool active)
    {
        // Turning raycastTarget off on the button images keeps taps from reaching them, so a
        // second ad or a coin take cannot start while an ad is playing.
        m_AdBtn.image.raycastTarget = active;
        m_TakeCoinBtn.image.raycastTarget = active;
    }

    #region 按钮事件
    private void OnTakeCoinBtn(PointerEventData obj)
    {
        // Here GetCoinPanel is opened before this panel is closed, while the ad path opens it from
        // the Close callback instead.
        var panel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
        panel.InitData(m_OfflineCoins);
        panel.Open();

        Close();
    }

    private void OnClickAdBtn(PointerEventData obj)
    {
        ActiveBtnEvent(false);
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward5, RewardFinish);

        void RewardFinish(bool state)
        {
            ActiveBtnEvent(true);
            if (state) //激励完成
            {
                Close(() =>
                {
                    var panel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
                    // A completed ad doubles the payout; for example, 150 offline coins become 300
                    // here.
                    panel.InitData(m_OfflineCoins * 2);
                    panel.Open();
                });
            }
            else
            {
                // An ad that reports false still pays the base amount, so the player does not lose
                // the coins.
                Close(() =>
                {
                    var panel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
                    panel.InitData(m_OfflineCoins);
                    panel.Open();
                });
            }
        }
    }

    public override void Close(Action callBack = null)
    {
        base.Close(callBack);
        // Re-enables both buttons after any close, which also covers the take and close buttons,
        // since those paths never reach RewardFinish.
        ActiveBtnEvent(true);
    }

    private void OnClickCloseBtn(PointerEventData obj)
    {
        Close();
    }
    #endregion
}
