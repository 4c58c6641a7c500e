/*
 * Records which tree sits in a pot, by its 0-based index: the tree's grid index and table id, with
 * -1 meaning empty. Setting treeTableId keeps notHasFruit in step, so SetPotTableId(-1, -1) frees
 * a pot.
 */
using System;
[Serializable]
public class MainUiPotData
{
    //放到几号坑 放到哪颗树上 植物表的ID 是否已经种了
    private int m_treeTableID;
    public int potIndex { get;private set; }
    public int treeIndex { get;private set; }
    // 是否没有果实
    public bool notHasFruit { get; private set; }

    public int treeTableId
    {
        get => m_treeTableID;
        private set
        {
            m_treeTableID = value;
            // MainUiTreeItem.SelectTree searches on this flag to find the first free pot.
            notHasFruit = value == -1;
        }
    }

    public MainUiPotData(int _index, int _treeIndex=-1, int _treeTableID=-1)
    {
        potIndex = _index;
        SetPotTableId(_treeIndex,_treeTableID);
    }

    public void SetPotTableId(int _treeIndex, int _treeTableID)
    {
        treeIndex = _treeIndex;
        treeTableId = _treeTableID;
    }
}
