/*
 * Popup that shows a newly unlocked fruit. InitData takes a tree id, looks up its TreeTable and
 * loads the fruit sprite from the atlas path. The close button only closes the popup. The OK
 * button closes it along with the level-select and coin panels and opens the tree selection panel.
 * During the guide it also reopens the mask and guide panels and moves the guide to step 16.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnlockFruitPanel : CenterScaleOpenPanel
{
    [SerializeField] private Image m_FruitImage;
    [SerializeField] private UIButton m_OkBtn;
    [SerializeField] private UIButton m_CloseBtn;

    public override void InitData(object objet)
    {
        // The argument must be a boxed int tree id; any other type throws on this cast.
        int treeId = (int)objet;
        TreeTable treeTable = Singleton<TableManager>.Instance.GetTableById<TreeTable>(treeId);
        m_FruitImage.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(treeTable.FruitPath, AssetType.Atlas);
    }

    /// <summary>
    /// Overridden empty, so the base InitPanel isn't run for this panel.
    /// </summary>
    protected override void InitPanel()
    {
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        Debug.Log("UnlockFruitPanel--------------PreOpen----------->" + name);
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }

    public void RegisterEvents()
    {
        UIEvent.AddListener(m_CloseBtn.gameObject, EventTriggerType.PointerDown, ClosePanel);
        UIEvent.AddListener(m_OkBtn.gameObject, EventTriggerType.PointerDown, OpenSelectTreePanel);
    }

    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_CloseBtn.gameObject, EventTriggerType.PointerDown, ClosePanel);
        UIEvent.RemoveListener(m_OkBtn.gameObject, EventTriggerType.PointerDown, OpenSelectTreePanel);
    }

    private void ClosePanel(PointerEventData data)
    {
        Close();
    }

    private void OpenSelectTreePanel(PointerEventData data)
    {
        // During the guide, the guide panel is closed here and opened again in the callback once
        // the tree panel opens.
        if (BattleManager.Instance.m_NeedGuide)
        {
            var guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
            guidePanel.ClosePanel();
        }
        Close();
        var levelPanel = Singleton<UIManager>.Instance.GetPanel<SelectLevelPanel>();
        if (levelPanel != null)
        {
            levelPanel.Close();
        }

        var coinpanel = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
        if (coinpanel != null)
        {
            coinpanel.Close();
        }
        var panel = Singleton<UIManager>.Instance.GetPanel<SelectTreePanel>();
        panel.Open(()=>
        {
            if (BattleManager.Instance.m_NeedGuide)
            {
                var maskPanel = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
                // The mask panel is then handed to the guide panel as its data.
                maskPanel.InitData("");
                maskPanel.Open();
                var guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
                guidePanel.InitData(maskPanel);
                guidePanel.Open(() =>
                {
                    GuideMgr.Instance.GuideStep(16);
                });
            }
        });
    }
}
