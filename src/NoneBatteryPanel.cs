/*
 * Popup that offers a rewarded ad in exchange for cannon count. InitData receives the amount,
 * shows it and stores it. PreOpen shows a banner and wires the two buttons, and PreClose disposes
 * the banner and unwires them. A completed ad closes the panel, passes the stored amount to
 * WordManager.AddCannonCountByAd and records one ad; any other result only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NoneBatteryPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private UIButton m_AD_stimulateBtn;
    [SerializeField] private Text m_Text;
    /// <summary>
    /// Amount stored by InitData and granted only after a completed ad; it stays 0 if InitData was
    /// never called.
    /// </summary>
    private int m_Value;

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, On_AD_stimulateBtn);
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }

    void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_AD_stimulateBtn.gameObject, EventTriggerType.PointerClick, On_AD_stimulateBtn);
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
    }
    #region 按鈕事件

    /// <summary>
    /// The grant happens inside PlayReward's callback, so nothing is added until the ad reports a
    /// result.
    /// </summary>
    private void On_AD_stimulateBtn(PointerEventData data)
    {
        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, (state) =>
        {
            if (state)
            {
                Close();
                SingleDataMgr<WordManager>.Instance.AddCannonCountByAd(m_Value);

                SingleDataMgr<WordManager>.Instance.AddAds(1);
            }
            else
            {
                Close();
                return;
            }
        });
    }

    private void OnQuitBtn(PointerEventData data)
    {
        Close();
    }
    #endregion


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
        // objet must be a boxed int, because this unboxing cast throws InvalidCastException for
        // any other type, such as a string or long, and it runs after the label text has already
        // been set.
        m_Value = (int)objet;
    }
    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }
}
