/*
 * Declares the turntable reward row with type, value and probability, and a table whose Init
 * appends every row to DataArray after base.Init.
 */
using System;

[Serializable]
public class TurntablelHBTable : BaseTable
{
    public int Type;//转盘奖励 1钻石 
    public int Value;//数值
    public int probability;//随机概率
}

public class TurntablelHBTables : BaseTable
{
    public TurntablelHBTable[] TurntablelHBArray;

    // 初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TurntablelHBArray.Length; i++)
        {
            DataArray.Add(TurntablelHBArray[i]);
        }
    }

}
