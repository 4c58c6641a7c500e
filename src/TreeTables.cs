using System;

[Serializable]
public class TreeTable : BaseTable
{
    public int Type;    // 类型 1种子 2绿苗 3 春秋树 4肥铜树
    public string Name;
    public int Level;// 解锁等级
    public int CD;//生成所需时间
    public int TakeFruitsId;
    public int TakeFruits;//收获果实的个数 并不是瞬间收获所有
    public int Gold;//获得金币
    /// <summary>
    /// These Info strings are kept raw here; whatever reads them must parse them.
    /// </summary>
    public string DamageInfo;//一击所得果实概率
    public string AtkInternaInfo;//果实爆炸间隔
    public string RangeInfo;//摇一摇产出间隔时间范围
    public string Info;//改成介绍
    public string FruitPath;//果实的路径 没有就不写
    public int LockLevel;//达成条件
}

/// <summary>
/// Holds the tree rows; WordManager.GenerateTreeActors builds one actor per row.
/// </summary>
public class TreeTables : BaseTable
{
    public TreeTable[] TreeArray;

    // 初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TreeArray.Length; i++)
        {
            // Row order matters: GenerateTreeActors passes each row's list position to its actor.
            DataArray.Add(TreeArray[i]);
        }
    }

}
