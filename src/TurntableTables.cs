using System;

/// <summary>
/// 转盘表
/// </summary>
[Serializable]
public class TurntableTable : BaseTable
{
    public int Type;//转盘类型 1基础体力 2钻石 3燃料 4随机钻石 5随机燃料 6随机喷灌产量 7果实品种 8随机病虫害感染气球 9随机喷灌流量减少 10幸运转盘
    public int Value;//对应类型的数值
    /// <summary>
    /// One chance per entry rather than a single value, unlike Value.
    /// </summary>
    public int[] probability;//类型对应的概率
}

/// <summary>
/// Holds the wheel rows; Init copies every row into DataArray.
/// </summary>
public class TurntableTables : BaseTable
{
    public TurntableTable[] TurntableArray;
    //初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TurntableArray.Length; i++)
        {
            DataArray.Add(TurntableArray[i]);
        }
    }
}
