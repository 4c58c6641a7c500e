/*
 * Shows a coin reward amount and grants it when the panel closes. The amount passed to InitData is
 * stored and displayed. The OK and close buttons share one handler, which closes the panel and
 * then opens a coin-flight animation. The animation runs from the origin to the tree panel's coin
 * position.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class GetCoinPanel: CenterScaleOpenPanel
{
    [SerializeField] private TextMeshProUGUI coinNum;
    [SerializeField] private UIButton closeBtn;
    [SerializeField] private UIButton okBtn;
    /// <summary>
    /// Reward waiting to be paid out; it is cleared after the grant in PreClose.
    /// </summary>
    private int coin;
    public void RegisterEvents()
    {
        UIEvent.AddListener(okBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.ClosePanel);
        UIEvent.AddListener(closeBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.ClosePanel);
    }
    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(okBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.ClosePanel);
        UIEvent.RemoveListener(closeBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.ClosePanel);
    }
    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        Debug.Log("GetCoinPanel--------------PreOpen----------->" + this.name);
      
    }
    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
        // Any close pays the reward (UnlockFruitPanel closes this panel too), once.
        SingleDataMgr<SelectTreeDataMgr>.Instance.AddCoin(coin);
        coin = 0;
    }
    public override void InitData(object objet)
    {
        // The argument must be a boxed int; any other type fails the unboxing cast.
        coin = (int)objet;
        coinNum.text = coin.ToString();
    }
    protected override void InitPanel()
    {
    }

    private CoinsTweenPanel GetCoinsTween()
    {
        CoinsTweenPanel c = Singleton<UIManager>.Instance.GetPanel<CoinsTweenPanel>();
        // Configures the shared tween panel: it starts at Vector3.zero, ends at
        // SelectTreePanel.CoinPos and lasts 1.6 seconds. The caller then only has to open it.
        c.InitData(new CoinsTweenPanel.TweenData(Vector3.zero, Singleton<UIManager>.Instance.GetPanel<SelectTreePanel>().CoinPos, 1.6f));
        return c;
    }

    // 关闭面板 
    private void ClosePanel(PointerEventData data)
    {
        // OK and close both lead here; closing grants the coins, then the coin animation starts.
        Close();
        GetCoinsTween().Open();
    }

}
