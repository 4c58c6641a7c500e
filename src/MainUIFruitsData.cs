/*
 * Wraps one TreeTable row together with a player's UI state for a tree card: its grid slot, the
 * pot it sits in, its lock or buy state, and its formula and target id lists. Most public
 * properties read straight through to the current table row. Swapping that row in LevelUp
 * therefore changes the name, CD, gold, level and sprite path together. The pot index drives
 * isSelected, and TreeState is set only by the constructor and SetTreeState. TreeUpGold and
 * LevelUp both find the next row by looking up id + 1 through TableManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class MainUIFruitsData
{
    public TreeTable table;//树表数据
    public int treeId//树ID
    {
        get => table.Id;
        private set {}
    }
    public int treeType//树类型
    {
        get => table.Type;
        private set  {}
    }

    public string treeName//树名称
    {
        get => table.Name;
        private set {}
    }

    public float treeCd//树cd
    {
        // The table stores CD in hundredths, so a value of 150 becomes 1.5.
        get => table.CD*0.01f;
        private set {}
    }

    public int treeTakeFruits//树结果数
    {
        get => table.TakeFruits;
        private set {}
    }

    public int TreeUpGold//树升级花费的金币
    {
        get
        {
            // The next row's id is the current id + 1, and its last decimal digit is compared with
            // MaxLevel. For example, id 103 gives 104; the digit 4 is not above 5, so row 104's
            // Gold is returned. A digit above MaxLevel returns -1 without any table lookup.
            int curTreeId = table.Id + 1;
            string id = curTreeId.ToString();
            int lastNum = int.Parse(id.Substring( id.Length - 1, 1));
            if (lastNum>MaxLevel)
            {
                return -1;
            }
            TreeTable curTable = Singleton<TableManager>.Instance.GetTableById<TreeTable>(curTreeId);
            return curTable.Gold;
        }
        private set {}
    }

    public int TreeBuyGold
    {
        get => table.Gold;
        private set {}
    }
    public string DamageInfo//树伤害
    {
        get => table.DamageInfo;
        private set {}
    }
    public string AtkInternaInfo//树攻击间隔
    {
        get => table.AtkInternaInfo;
        private set {}
    }
    public string RangeInfo//树攻击范围
    {
        get => table.RangeInfo;
        private set {}
    }
    public string treeInfo//树描述
    {
        get => table.Info;
        private set {}
    }
    public string FruitPath//果素材路径
    {
        get => table.FruitPath;
        private set {}
    }
    public int TreeLevel//树等级
    {
        get => table.Level;
        private set {}
    }
        
    private bool m_isSelected;//是否被选中

    private int m_SelectedIndex;//选中坑位
    private int m_gridIndex;//在列表中的index
    /// <summary>
    /// The setter of MaxLevel is empty, so this value stays 5.
    /// </summary>
    private int m_MaxLevel=5;
    private int m_TreeState;
    private List<int> m_TreeFormula=new List<int>();
    private List<int> m_TreeTarget = new List<int>();
    public bool isSelected
    {
        get => m_isSelected;
        private set => m_isSelected = value;
    }

    
    public int selectedIndex  //选中坑位
    {
        get => m_SelectedIndex;
        private set
        {
            m_SelectedIndex = value;
            // Only -1 means no pot. Any other value, in range or not, marks the tree as selected.
            if (value==-1)
            {
                isSelected = false;
            }
            else
            {
                isSelected = true;
            }
        }
    }

    public int GridIndex
    {
        get => m_gridIndex;
        private set  => m_gridIndex = value;
    }

    public float moveTime
    {
        get => 0.5f;
        private set {}
    }

    public int TreeState//0-未解锁 1-已解锁 2-已购买
    {
        get => m_TreeState;
        private set => m_TreeState = value;
    }

    public int MaxLevel
    {
        get => m_MaxLevel;
        private set {}
    }

    public int UnlockLevel
    {
        get => table.LockLevel;
        private set {}
    }
    public List<int> TreeFormula
    {
        get => m_TreeFormula;
        private set => m_TreeFormula = value;
    }

    public List<int> TreeTarget
    {
        get => m_TreeTarget;
        private set => m_TreeTarget = value;
    }

    public bool isCombineTree
    {
        // Types 11 to 15 and 17 to 21 count as combine trees; type 16 and all others do not.
        get => treeType==11|| treeType==12|| treeType==13|| treeType==14|| treeType==15|| treeType==17|| treeType==18|| treeType==19|| treeType==20|| treeType==21;
        private set {}
    }

    public MainUIFruitsData(TreeTable _table,int _GridIndex, int _LockState,int _selectedIndex,int[] _TreeFormula,int[] _TreeTarget)
    {
        table = _table;
        GridIndex = _GridIndex;
        // Types 1 and 5 always start as HaveToBuy, whatever lock state is passed in.
        TreeState = (_table.Type==1||_table.Type==5)?(int)GlobalEnum.TreeState.HaveToBuy:_LockState;
        selectedIndex = _selectedIndex;
        // The array elements are copied into this instance's own lists, so later changes to the
        // caller's arrays don't reach it. A null array throws at Length.
        m_TreeFormula.Clear();
        for (int i = 0; i < _TreeFormula.Length; i++)
        {
            m_TreeFormula.Add(_TreeFormula[i]);
        }
        
        m_TreeTarget.Clear();
        for (int i = 0; i < _TreeTarget.Length; i++)
        {
            m_TreeTarget.Add(_TreeTarget[i]);
        }
    }

    public void LevelUp()
    {
        // If no row exists for id + 1, the table stays unchanged. MaxLevel is not checked here.
        TreeTable tempTable = Singleton<TableManager>.Instance.GetTableById<TreeTable>(treeId+1);
        if (tempTable!=null)
        {
            table = tempTable;
        }
    }

    public void SetSelectIndex(int index)
    {
        selectedIndex = index;
    }

    /// <summary>
    /// 设置树状态Locked,UnlockNoBuy,HaveToBuy
    /// </summary>
    /// <param name="state"></param>
    public void SetTreeState(GlobalEnum.TreeState state)
    {
        // Maps the enum onto the 0/1/2 values that TreeState stores. Any other enum value leaves
        // the state as it was.
        switch (state)
        {
            case GlobalEnum.TreeState.Locked:
                TreeState = 0;
                break;
            case GlobalEnum.TreeState.UnlockNoBuy:
                TreeState = 1;
                break;
            case GlobalEnum.TreeState.HaveToBuy:
                TreeState = 2;
                break;
        }
    }
}
