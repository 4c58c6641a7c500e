/*
 * Declares the Type and Time row that UpAttackDataMgr reads, and a table that appends every row to
 * DataArray.
 */
using System;


[Serializable]
public class TimeTable : BaseTable
{
    public int Type;
    public int Time;
}

public class TimeTables : BaseTable
{
    public TimeTable[] TimeArray;

    //初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TimeArray.Length; i++)
        {
            DataArray.Add(TimeArray[i]);
        }
    }

}
