/*
 * One tile in the collection grid. InitItem fills in the icon, number and name. Unowned items are
 * drawn half-transparent and ignore clicks, while owned items open GanerrayInfoPanel with their
 * data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GanerrayItem : MonoBehaviour
{
    [SerializeField] private Image icon;
    /// <summary>
    /// 序列号
    /// </summary>
    [SerializeField] private TextMeshProUGUI id;
    /// <summary>
    /// 名字
    /// </summary>
    [SerializeField] private TextMeshProUGUI name;

    GanerrayData m_data;
    void Start()
    {
        
    }

    public void InitItem(GanerrayData data)
    {
        icon.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(data.ItemPath, AssetType.Atlas);
        id.text ="编号："+ data.ID;
        name.text = "名字：" + data.Name;
        if (!data.IsGot)
        {
            // Half alpha marks an item as not yet collected; no click handler is added.
            icon.color = new Color(1, 1, 1, .5f);
        }
        else
        {
            icon.color = new Color(1, 1, 1, 1);
            UIEvent.AddListener(gameObject, EventTriggerType.PointerClick, ShowInfoPanel);
        }
        m_data = data;
    }

    /// <summary>
    /// Runs even when no handler was ever added, as happens for unowned items.
    /// </summary>
    private void OnDestroy()
    {
        UIEvent.RemoveListener(gameObject, EventTriggerType.PointerClick, ShowInfoPanel);
    }

    private void ShowInfoPanel(PointerEventData data)
    {
        var panel = Singleton<UIManager>.Instance.GetPanel<GanerrayInfoPanel>();
        panel.InitData(m_data);
        panel.Open();
    }
}
