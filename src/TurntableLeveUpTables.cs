/*
 * Declares the level-up turntable row, whose Vlaue array holds numbers for its type, and a table
 * that appends every row to DataArray on Init.
 */
using System;

[Serializable]
public class TurntableLeveUpTable : BaseTable
{
    public int Type;//类型 1钻石 2加速 3清理 4等级礼包
    public int probability;//概率
    public int[] Vlaue;//类型对应的数值
}

public class TurntableLeveUpTables : BaseTable
{
    public TurntableLeveUpTable[] TurntableLeveUpArray;

    // 初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TurntableLeveUpArray.Length; i++)
        {
            DataArray.Add(TurntableLeveUpArray[i]);
        }
    }

}
