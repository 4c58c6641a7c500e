/*
 * Provides the in-scene HUD with a settings button and a ripe-fruit button. Their listeners are
 * added in Open and removed in Close. Settings opens SettingPanel and sets Time.timeScale to 0
 * once that panel has opened. Ripe-fruit forwards to BattleManager.RipeFruit. The gallery icon is
 * hidden on every open.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class SenceMainUiPanel : UIBasePanel
{
    [SerializeField] private UIButton setBtn;
    [SerializeField] private Image GanerrayIcon;
    [SerializeField] private UIButton m_RipeFruitBtn;

    public override void Open(System.Action callBack = null)
    {
        base.Open(callBack);
        RegisterEvents();
        //默认隐藏
        GanerrayIcon.gameObject.SetActive(false);
    }

    public override void Close(System.Action callBack = null)
    {
        base.Close(callBack);
        UnRegisterEvents();
    }


    #region Ui监听事件

    public void RegisterEvents()
    {
        UIEvent.AddListener(setBtn.gameObject, EventTriggerType.PointerClick, OpenSettingPanel);
        UIEvent.AddListener(m_RipeFruitBtn.gameObject, EventTriggerType.PointerClick, RipeFruit);
    }

    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(setBtn.gameObject, EventTriggerType.PointerClick, OpenSettingPanel);
        UIEvent.RemoveListener(m_RipeFruitBtn.gameObject, EventTriggerType.PointerClick, RipeFruit);
    }

    #endregion

    public override void InitData(object objet)
    {
        
    }

    protected override void InitPanel()
    {
        
    }

    protected override void PreOpen()
    {
        // Set before calling the base method, so the base PreOpen runs with the flag already
        // false.
        m_Mask = false;
        base.PreOpen();
    }

    private void OpenSettingPanel(PointerEventData data)
    {
        SettingPanel panel = Singleton<UIManager>.Instance.GetPanel<SettingPanel>();
        panel.InitData("");
        panel.Open(()=>
        {
            // Scaled time stops only after the settings panel finishes opening. Nothing in this
            // class sets the time scale back.
            Time.timeScale = 0f;
        });
    }

    private void RipeFruit(PointerEventData data)
    {
        Singleton<BattleManager>.Instance.RipeFruit();
    }
}
