/*
 * Declares the serialized Spine row with Path and Loop, and a table whose Init appends every row
 * to DataArray.
 */
using System;
[Serializable]
public class SpineTable : BaseTable
{
    public string Path;

    public int Loop;

}
public class SpineTables : BaseTable
{
    public SpineTable[] SpineArray;

    //初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < SpineArray.Length; i++)
        {
            DataArray.Add(SpineArray[i]);
        }
    }
}
