/*
 * Declares a row of Ads and Number values, and a table whose Init appends each row to DataArray in
 * array order.
 */
using System;

[Serializable]
public class TurntableTimesTable : BaseTable
{
    public int Ads;
    public int Number;
}

public class TurntableTimesTables : BaseTable
{
    public TurntableTimesTable[] TurntableTimesArray;
    //初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TurntableTimesArray.Length; i++)
        {
            DataArray.Add(TurntableTimesArray[i]);
        }
    }
}
