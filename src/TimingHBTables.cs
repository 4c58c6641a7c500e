/*
 * Declares the timed reward row with type, value and interval, and a table whose Init copies each
 * row into DataArray in order.
 */
using System;

[Serializable]
public class TimingHBTable : BaseTable
{
    public int Type;//定时奖励 1钻石 2加速
    public int Value;//数值
    public int TimeInterval;//时间间隔
}
public class TimingHBTables : BaseTable
{
    public TimingHBTable[] TimingHBArray;

    // 初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TimingHBArray.Length; i++)
        {
            DataArray.Add(TimingHBArray[i]);
        }
    }

}
