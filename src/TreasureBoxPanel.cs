/*
 * Runs a tap-to-fill chest minigame: each click adds once (0.3 by default) to the slider while
 * Update drains it every frame, and reaching 0.8 closes this panel and opens NextTreasureBoxPanel
 * with the chest count from InitData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>  
/// 宝箱页面
/// </summary>
[UIPath("Prefabs/UI/TreasureBoxPanel/TreasureBoxPanel")]
public class TreasureBoxPanel : UIBasePanel
{
    public float once = 0.3f;
    public float speed = 60;
    [SerializeField] UnityEngine.UI.Slider _slider;
    [SerializeField] private UIButton ClickBtn;

    //宝箱个数
    private int m_Count;
    #region 按钮事件

    #region 按钮事件

    private void RegisterEvents()
    {
        UIEvent.AddListener(ClickBtn.gameObject, EventTriggerType.PointerClick, OnclickBtn);

    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(ClickBtn.gameObject, EventTriggerType.PointerClick, OnclickBtn);

    }
    //开宝箱
    private void OnclickBtn(PointerEventData data)
    {
        _slider.value += once;

    }
    #endregion

    #endregion

    #region 使用前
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
    #endregion

    public override  void InitData(object objet)
    {
        int.TryParse(objet.ToString(), out m_Count);
    }

    protected override void InitPanel()
    {
        m_Mask = true;
    }

    private void Update()
    {
        if (_slider.value >= 0)
        {
            // With the defaults the drain is 0.3 / 60 = 0.005 per frame, not per second, so at 60
            // frames a second one click's worth drains away each second.
            _slider.value -=  once / speed;
        }
        if(_slider.value >= 0.8)
        {
            // The slider is reset before closing so the next open starts empty.
            _slider.value = 0;
            Close();
            var rewardPanel = Singleton<UIManager>.Instance.GetPanel<NextTreasureBoxPanel>();
            rewardPanel.InitData(m_Count);
            rewardPanel.Open();
        }
    }


}
