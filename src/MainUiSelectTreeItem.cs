/*
 * Manages one selection slot that holds a fruit, sends the fruit back when the slot is clicked,
 * and shows icons for fruit combinations made with the other slots. SetTreeItemToSelect records
 * the fruit, its home parent and its data without moving anything. A click first removes the
 * combination icons from this slot and its partners, then tweens the fruit home, and on arrival
 * clears the pot and fruit selection. RefeshMutateFurit rebuilds the icons by pairing this slot's
 * fruit type with every active slot under the same parent, looking the pair up in BattleManager
 * and GanerrayDataMgr.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainUiSelectTreeItem : MonoBehaviour
{
    //分配容器
    public Transform m_Cybernet;
    //单体
    public Transform m_CombItem;

    /// <summary>
    /// The fruit now held by this slot; while it is null a click on the slot does nothing.
    /// </summary>
    private Transform fruitTrans;
    /// <summary>
    /// Home parent that the fruit flies back to and is reparented under.
    /// </summary>
    private Transform fruitParentTrans;
    private Vector2 startFruitPos = Vector2.zero;
    
    //相对应的pot的上下文
    [HideInInspector]
    public MainUIFruitsData curFruitdata;
    
    [HideInInspector]
    public MainUiPotData m_data;
    
    void Start()
    {
        // Both data fields are cleared at start, so the slot begins empty whatever was serialized.
        m_data = null;
        curFruitdata = null;

        UIEvent.AddListener(gameObject, EventTriggerType.PointerClick, CallOffSelectTree);
    }
    
    /// <summary>
    /// 取消当前水果的选择
    /// </summary>
    /// <param name="data"></param>
    private void CallOffSelectTree(PointerEventData data)
    {
        // Only a slot that holds a fruit reacts to the click.
        if (fruitTrans)
        {
            // The click handler is removed for the flight, so a second click cannot send the
            // same fruit back twice; the arrival restores it.
            UIEvent.RemoveListener(gameObject, EventTriggerType.PointerClick, CallOffSelectTree);
            // Runs while curFruitdata is still set, because DestroySelectItem needs it to work out
            // which combination icons to remove.
            DestroySelectItem();
            // Tweens the fruit's world position to the home parent's x and y with z 0, over
            // curFruitdata.moveTime seconds.
            fruitTrans.DOMove(new Vector3(fruitParentTrans.position.x, fruitParentTrans.position.y ,0),
                    curFruitdata.moveTime, false).OnUpdate(() =>
                {
                    // Once the fruit's world y reaches 5 during the flight, it is reparented
                    // early; the parent check keeps this to one SetParent call.
                    if (fruitTrans.position.y >= 5 && fruitTrans.parent != fruitParentTrans)
                    {
                        fruitTrans.SetParent(fruitParentTrans);
                    }
                }).SetEase(Ease.OutQuint)
                .OnComplete(() =>
                {
                    UIEvent.AddListener(gameObject, EventTriggerType.PointerClick, CallOffSelectTree);
                    // Reparents again on arrival, because the OnUpdate check may never have been
                    // met.
                    fruitTrans.SetParent(fruitParentTrans);
                    // Snaps the fruit onto its parent's anchor and turns its button and raycasts
                    // back on, so it can be picked again.
                    fruitTrans.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    fruitTrans.GetComponent<Button>().enabled = true;
                    fruitTrans.GetComponent<Image>().raycastTarget = true;   
                    
                    //放在Cybernet的第一个位置
                    fruitTrans.transform.SetAsFirstSibling();
                    
                    //找到相对应的盆子
                    MainUiPotData data = SingleDataMgr<SelectTreeDataMgr>.Instance.potDataList.Find(a => a.potIndex == curFruitdata.selectedIndex);
                    
                    // If no pot matches selectedIndex, the fields below keep their values, so the
                    // slot still counts as holding this fruit.
                    if (data == null)
                    {
                        return;
                    }
                    // -1 marks both the fruit and the pot as unselected.
                    curFruitdata.SetSelectIndex(-1);
                    data.SetPotTableId(-1, -1);
                    
                    SingleDataMgr<SelectTreeDataMgr>.Instance.RemoveSelectTree(curFruitdata.treeType);
                    
                    curFruitdata = null;
                    m_data = null;
                    // With fruitTrans null, later clicks do nothing until SetTreeItemToSelect
                    // fills the slot again.
                    fruitTrans = null;
                });
        }
    }

    public void SetTreeItemToSelect(Transform trans, Transform transParent, Vector2 startPos, MainUIFruitsData _curFruitdata, MainUiPotData _potData)
    {
        fruitTrans = trans;
        fruitParentTrans = transParent;
        startFruitPos = startPos;
        curFruitdata = _curFruitdata;
        m_data = _potData;
    }


    /// <summary>
    /// Child objects whose name differs from the template's are destroyed. Object.Destroy is
    /// deferred, so removing them inside this index loop does not shift the children still being
    /// read.
    /// </summary>
    public void RefeshMutateFurit()
    {
        for (var i = 0; i < m_Cybernet.childCount; i++)
        {
            var child = m_Cybernet.GetChild(i);
            if (!child.name.Equals(m_CombItem.name))
            {
                Object.Destroy(child.gameObject);
            }
        }

        var curParent = transform.parent;
        // The search from the parent also finds this slot itself, so the fruit is paired with its
        // own type as well as with every other active slot.
        var selectCells = curParent.GetComponentsInChildren<MainUiSelectTreeItem>();
        //遍历每一个片段
        //找出自身不为空的，对比
        foreach (var item in selectCells)
        {
            if (item.curFruitdata == null || curFruitdata == null)
            {
                continue;
            }

            int combType = Singleton<BattleManager>.Instance.GetMutantFruitType(curFruitdata.treeType,
                item.curFruitdata.treeType);

            // A combination type of zero or less means the pair makes no mutant.
            if (combType <= 0)
            {
                continue;
            }
            
            //合成线表
            var gData = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList.Find(a => a.Type == combType);
            
            if (gData == null)
                continue;

            var targetCell = GameObject.Instantiate(m_CombItem.gameObject, m_Cybernet).transform;
            // The clone is named after the combination ID, so DestroySelectItem can find it again
            // with Find.
            targetCell.transform.name = gData.ID + "";

            var icon = targetCell.GetComponent<Image>();
            icon.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(gData.ItemPath, AssetType.Atlas);
            targetCell.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 销毁合成的水果
    /// </summary>
    private void DestroySelectItem()
    {
        // Repeats RefeshMutateFurit's pairing and deletes the icon with the same ID from both this
        // slot and the partner slot. DestroyImmediate removes it at once, so a later Find for the
        // same ID in this loop no longer returns it.
        var curParent = transform.parent;
        var selectCells = curParent.GetComponentsInChildren<MainUiSelectTreeItem>();
        //遍历每一个片段
        //找出自身不为空的，对比
        foreach (var item in selectCells)
        {
            if (item.curFruitdata == null || curFruitdata == null)
            {
                continue;
            }

            int combType = Singleton<BattleManager>.Instance.GetMutantFruitType(curFruitdata.treeType,
                item.curFruitdata.treeType);

            if (combType <= 0)
            {
                continue;
            }
            //合成线表
            var gData = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList.Find(a => a.Type == combType);
            
            if (gData == null)
                continue;
            
            var thisObj = m_Cybernet.Find(gData.ID + "");
            if (thisObj != null)
            {
                GameObject.DestroyImmediate(thisObj.gameObject);
            }
        
            var itemObj = item.m_Cybernet.Find(gData.ID + "");
            if (itemObj != null)
            {
                GameObject.DestroyImmediate(itemObj.gameObject);
            }
        }
    }
}
