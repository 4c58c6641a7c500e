/*
 * Builds a paged grid of gallery cells and slides between pages. On the first InitData it works
 * out the page count from the data manager's column and row counts, creates one page per group of
 * cells, and fills the cells in order from GanerrayList. The next and last buttons move the pages'
 * parent by one cell width plus spacing, wrap around at either end, and then fade every cell out
 * and back in. Button listeners are added in PreOpen and removed in PreClose, so the buttons only
 * respond while the panel is open.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GanerrayPanel : UIBasePanel
{
    /// <summary>
    /// Holds every cell created, across all pages, so RefreshPanel can fade each one.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();
    private int panelIndex = 1;
    [SerializeField] private Transform panelItemParnetTrans;
    [SerializeField] private Transform panelItemTrans;
    [SerializeField] private Transform itemTrans;
    [SerializeField] private UIButton nextBtn;
    [SerializeField] private UIButton lastBtn;
    [SerializeField] private UIButton closeBtn;
    [SerializeField] private Transform InfoPanel;
    [SerializeField] private GridLayoutGroup group;
    /// <summary>
    /// Holds the same cells' transforms in page-then-slot order, so data index i maps to cell i.
    /// Once it is non-empty, later InitData calls skip the build.
    /// </summary>
    private List<Transform> gridTransList =new List<Transform>();
    private int panelCount;
    public void RegisterEvents()
    {
        UIEvent.AddListener(nextBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.NextPanel);
        UIEvent.AddListener(lastBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.LastPanel);
        UIEvent.AddListener(closeBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.ClosePanel);
    }
    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(nextBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.NextPanel);
        UIEvent.RemoveListener(lastBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.LastPanel);
        UIEvent.RemoveListener(closeBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, this.ClosePanel);
    }
    public override void InitData(object objet)
    {
        /// 只是为了只会渲染一次
        if(gridTransList.Count <= 0)
        {
            // Cells per page. It is used as a divisor just below, so the column and row counts
            // must both be positive.
            int itemMaxNum = SingleDataMgr<GanerrayDataMgr>.Instance.itemColNum * SingleDataMgr<GanerrayDataMgr>.Instance.itemRowNum;
            int yushu =SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList.Count % itemMaxNum;
            // This is a ceiling division. For example, 23 entries at 10 per page gives 23/10 = 2
            // with a remainder of 3, so the next line raises the count to 3 pages.
            panelCount = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList.Count / itemMaxNum;
            panelCount = yushu > 0 ? panelCount + 1 : panelCount;
            for (int i = 0; i < panelCount; i++)
            {
                GameObject go = GameObject.Instantiate(panelItemTrans.gameObject, panelItemParnetTrans);
                go.transform.localScale = Vector3.one;
                go.name = "panel_" + i;
                go.gameObject.SetActive(true);
                // Every page gets the full number of cells, even the last one. Cells with no data
                // entry keep whatever active state the template has.
                for (int j = 0; j < itemMaxNum; j++)
                {
                    GameObject itemGo = GameObject.Instantiate(itemTrans.gameObject, go.transform);
                    itemGo.transform.localScale = Vector3.one;
                    itemGo.name = "Item_" + i + "_" + j;
                    gridTransList.Add(itemGo.transform);
                    itemList.Add(itemGo);
                }

            }
            for (int i = 0; i < SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList.Count; i++)
            {
                GanerrayData ganerray = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList[i];
                // Guards against indexing past the cells that were built.
                if (i < gridTransList.Count)
                {
                    GanerrayItem item = gridTransList[i].GetComponent<GanerrayItem>();
                    item.InitItem(ganerray);
                    item.gameObject.SetActive(true);
                }
            }

        }
       
    }
    protected override void InitPanel()
    {
    }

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
    private void NextPanel(PointerEventData data)
    {
        // One step is a cell width plus the horizontal spacing. For example, a 300-wide cell with
        // 20 spacing moves the pages 320 per click.
        float moveDis = group.cellSize.x + group.spacing.x;
        // panelItem父节点往左侧移动canvas搞一屏
        RectTransform r = this.panelItemParnetTrans.GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2(r.anchoredPosition.x - moveDis, r.anchoredPosition.y);
        // Once the parent has shifted left by its own full width, it jumps back to 0 and shows the
        // first position again.
        if (r.anchoredPosition.x <= -r.rect.width)
        {
            r.anchoredPosition = new Vector2( 0, r.anchoredPosition.y );
        }
        // 处理表现刷新item
        RefreshPanel();
    }
    private void LastPanel(PointerEventData data)
    {
        float moveDis = group.cellSize.x + group.spacing.x;
        RectTransform r = this.panelItemParnetTrans.GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2( r.anchoredPosition.x + moveDis, r.anchoredPosition.y);
        // Stepping back past the start wraps to the last step position. For example, a width of
        // 960 with a 320 step lands at -640.
        if (r.anchoredPosition.x > 0)
        {
            r.anchoredPosition = new Vector2(moveDis - r.rect.width, r.anchoredPosition.y);
        }
        RefreshPanel();
    }
    // 刷新item
    private void RefreshPanel()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            Image im = itemList[i].GetComponent<Image>();
            // Each cell gets its own sequence that fades alpha to 0.2 over half a second and back
            // to 1 over another half second. The sequence is killed automatically when it
            // finishes.
            Sequence s = DOTween.Sequence();
            s.SetAutoKill(true);
            s.Append(im.DOFade(0.2f, 0.5f));
            s.Append(im.DOFade(1, 0.5f));
            s.Play();
        }
    }
    // 关闭面板
    private void ClosePanel(PointerEventData data)
    {
        this.Close();
    }
}
