/*
 * Detail popup for one collectible. InitData loads the icon from the item's atlas path and fills
 * in the description and discovery-rank text. The close button is bound on open and unbound on
 * close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GanerrayInfoPanel : UIBasePanel
{
    [SerializeField] private UIButton closeBtn;

    [SerializeField] private Image Icon;

    /// <summary>
    /// 简介
    /// </summary>
    [SerializeField] private TextMeshProUGUI infoText;
    /// <summary>
    /// 这是几个被发现的
    /// </summary>
    [SerializeField] private TextMeshProUGUI RankText;
    GanerrayData m_data;
    protected override void PreOpen()
    {
        base.PreOpen();
        // The mask is cleared on each open, not in InitPanel.
        m_Mask = false;
        UIEvent.AddListener(closeBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
    }
    protected override void PreClose()
    {
        base.PreClose();
        UIEvent.RemoveListener(closeBtn.gameObject, EventTriggerType.PointerClick, ClosePanel);
    }
    public override void InitData(object objet)
    {

        // An argument that is not a GanerrayData leaves the previous content on screen.
        var data = objet as GanerrayData;
        if (data != null)
        {
            m_data = data;
            Icon.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(m_data.ItemPath, AssetType.Atlas);
            infoText.text = m_data.Description;
            // Rank 12 gives "您是全世界", a line break, then "第12个发现的人！".
            RankText.text = "您是全世界\n第" + m_data.Rank + "个发现的人！" ;
        }
    }

    protected override void InitPanel()
    {

    }
    private void ClosePanel(PointerEventData data)
    {
        Close();
    }
}
