/*
 * Draws one tree card in the main UI. RefreshItem picks the locked, not-bought or owned view from
 * the data's TreeState and wires the button listeners for that view. Tapping an owned tree flies
 * its icon into the first empty pot under potParent and records the choice in the card data, the
 * pot list and SelectTreeDataMgr's selection list. The buy button opens BuyAndUpTreePanel; when
 * guidance is on, it also moves guide step 2 to 3 and 16 to 17 once the panel opens.
 * UpdateItemState recomputes the lock state from a level and redraws.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;


public class MainUiTreeItem:MonoBehaviour
{
    [SerializeField] private Button fruitBtn;
    [SerializeField] private Button buyBtn;
    [SerializeField] private TextMeshProUGUI itemName;
    public Image loackIcon;
    [HideInInspector]public MainUIFruitsData m_data;
    private int curPotIndex;
    [SerializeField] private Transform potParent;
    [SerializeField] private Material m_Gray;
    public void InitData(MainUIFruitsData data)
    {
        m_data = data;
        RefreshItem();
    }

    public void RefreshItem()
    {
        // With no data the locked view is shown, without the unlock level.
        if (m_data==null)
        {
            ItemLocked();
            return;
        }
        // Old listeners are removed first so that repeated refreshes don't add a second copy of
        // the same handler to a button.
        UnRegisterEvents();
        // The fruit button is named after the tree id.
        fruitBtn.name = m_data.treeId.ToString();
        switch (m_data.TreeState)
        {
            case (int) GlobalEnum.TreeState.Locked:
                ItemLocked();
                break;
            case (int) GlobalEnum.TreeState.UnlockNoBuy:
                ItemNotBuy();
                break;
            case (int) GlobalEnum.TreeState.HaveToBuy:
                ItemHaveToBuy();
                break;
            default:
                break;
        }
    }

    private void ItemLocked()
    {
        fruitBtn.gameObject.SetActive(false);
        loackIcon.gameObject.SetActive(true);
        // On a locked card the buy button only shows the unlock tip.
        buyBtn.onClick.AddListener(ItemTipsPanel);
        if (m_data != null)
            itemName.text = m_data.UnlockLevel + "关解锁";
    }
    
    private void ItemNotBuy()
    {
        fruitBtn.gameObject.SetActive(true);
        loackIcon.gameObject.SetActive(false);
        fruitBtn.GetComponent<Image>().sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(m_data.FruitPath, AssetType.Atlas);
        itemName.text = "购买";
        // The grey material marks a tree not yet bought. Only the buy button gets a handler, so
        // tapping the fruit does nothing.
        fruitBtn.GetComponent<Image>().material = m_Gray;
        buyBtn.onClick.AddListener(BuyTree);
    }

    private void ItemHaveToBuy()
    {
        fruitBtn.gameObject.SetActive(true);
        loackIcon.gameObject.SetActive(false);
        fruitBtn.GetComponent<Image>().sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(m_data.FruitPath, AssetType.Atlas);
        // Strips "树LV" plus the level from the name; for example, a name ending in "树LV1" at level
        // 1 loses that suffix.
        itemName.text = m_data.treeName.Replace("树LV" + m_data.TreeLevel, "");
        // Clearing the material restores the default look and undoes the grey set by ItemNotBuy.
        fruitBtn.GetComponent<Image>().material = null;
        RegisterEvents();
    }

    public void RegisterEvents()
    {
        fruitBtn.onClick.AddListener(SelectTree);
        buyBtn.onClick.AddListener(BuyTree);
    }
    public void UnRegisterEvents()
    {
        fruitBtn.onClick.RemoveListener(SelectTree);
        buyBtn.onClick.RemoveListener(BuyTree);
        buyBtn.onClick.RemoveListener(ItemTipsPanel);
    }

    private void OnDestroy()
    {
        m_data = null;
    }

    private void BuyTree()
    {
        //判断是否处于引导过程中
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
        {
            Singleton<UIManager>.Instance.GetPanel<GuidePanel>().ClosePanel();
        }
        BuyAndUpTreePanel panel = Singleton<UIManager>.Instance.GetPanel<BuyAndUpTreePanel>();
        panel.InitData(this);
        // This callback runs after the panel opens. It rebuilds the mask and guide panels that
        // were closed above, then advances the guide from step 2 or step 16.
        panel.Open(() =>
        {
            if (Singleton<BattleManager>.Instance.m_NeedGuide)
            {
                MaskPanel mask = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
                mask.InitData("");
                mask.Open(null);
                GuidePanel guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
                guidePanel.InitData(mask);
                guidePanel.Open(null);
                if (SingleDataMgr<GuideMgr>.Instance.CurGuideStepData.Id == 2)
                {
                    SingleDataMgr<GuideMgr>.Instance.GuideStep(3);
                }

                if (SingleDataMgr<GuideMgr>.Instance.CurGuideStepData.Id == 16)
                {
                    SingleDataMgr<GuideMgr>.Instance.GuideStep(17);
                }
            }
        });
    }
    

    private void SelectTree()
    {
        //判断是否处于引导过程中
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
        {
            if (m_data.treeType==1)
            {
                SingleDataMgr<GuideMgr>.Instance.GuideStep(6);
            }
            if (m_data.treeType==5)
            {
                SingleDataMgr<GuideMgr>.Instance.GuideStep(7);
            }
        }
        // Takes the first pot whose notHasFruit is true. If every pot is filled, the tap does
        // nothing.
        MainUiPotData tempPotData = SingleDataMgr<SelectTreeDataMgr>.Instance.potDataList.Find(a => a.notHasFruit);
        if (tempPotData==null)
        {
            return;
        }

        Transform pot = potParent.GetChild(tempPotData.potIndex);

        if (pot == null)
        {
            return;
        }
        //把树移动到树坑
        Vector3 pos = fruitBtn.transform.position;
        fruitBtn.transform.SetParent(pot);
        
        // The flying icon can't be clicked or hit by raycasts, so it can't be selected a second
        // time.
        fruitBtn.enabled = false;
        fruitBtn.GetComponent<Image>().raycastTarget = false;
        fruitBtn.transform.DOMove(pot.position, m_data.moveTime, false).SetEase(Ease.OutQuad).OnComplete(
            () =>
            {
                // Snaps to the exact pot position when the tween ends.
                fruitBtn.transform.position = pot.position;
            });
        m_data.SetSelectIndex(tempPotData.potIndex);
        
        
        // Passing index -1 makes SetSelectTree replace any entry of the same type and append this
        // one.
        SingleDataMgr<SelectTreeDataMgr>.Instance.SetSelectTree(m_data.treeType, m_data.treeId, -1);
        
        // Marks the pot as occupied with this card's grid index and tree id.
        tempPotData.SetPotTableId(m_data.GridIndex, m_data.treeId);
        pot.GetComponent<MainUiSelectTreeItem>().SetTreeItemToSelect(fruitBtn.transform, transform, pos, m_data,tempPotData);
        RefeshCombItem();
    }
    //刷新合成树状态
    public void RefeshCombItem()
    {
        // GetComponentsInChildren without arguments returns only active children, so pots whose
        // item is inactive are not refreshed.
        MainUiSelectTreeItem[] tempList = potParent.GetComponentsInChildren<MainUiSelectTreeItem>();
        foreach (var tempItem in tempList)
        {
            tempItem.RefeshMutateFurit();
        }
    }
    

    private void ItemTipsPanel()
    {
        string tips = "达到指定关卡解锁";
        TipPanel tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
        tipPanel.InitData(tips);
        tipPanel.Open(null);
    }

    public void UpdateItemState(int level)
    {
        //无表或资料问题
        if (null == m_data.table || string.IsNullOrEmpty(m_data.FruitPath))
        {
            return;
        }
        // Level 0 only redraws the current state.
        if (level == 0)
        {
            RefreshItem();
        }
        //第一关，且为初始卡牌
        else if (level == 1 && m_data.UnlockLevel == 1)
        {
            // A tree below HaveToBuy becomes UnlockNoBuy, and an owned tree stays HaveToBuy. This
            // branch exists because the strict comparison below would lock a level-1 tree at level
            // 1.
            if (m_data.TreeState < (int)GlobalEnum.TreeState.HaveToBuy) //若未解锁，则解锁；已解锁则无需处理
            {
                m_data.SetTreeState(GlobalEnum.TreeState.UnlockNoBuy);
            }
            else
            {
                m_data.SetTreeState(GlobalEnum.TreeState.HaveToBuy);
            }
            RefreshItem();
        }
        else
        {
            // The comparison is strict: with UnlockLevel 3, level 4 unlocks the tree but level 3
            // keeps it locked.
            if (m_data.UnlockLevel<level)
            {
                if (m_data.TreeState < (int)GlobalEnum.TreeState.HaveToBuy) //若未解锁，则解锁；已解锁则无需处理
                {
                    m_data.SetTreeState(GlobalEnum.TreeState.UnlockNoBuy);
                }
                else
                {
                    m_data.SetTreeState(GlobalEnum.TreeState.HaveToBuy);
                }
            }
            else
            {
                // The card is set to Locked even if it was bought before.
                m_data.SetTreeState(GlobalEnum.TreeState.Locked);
            }
            RefreshItem();
        }
    }
}
