using System;
[Serializable]
public class TaskTable : BaseTable
{
    //类型 1点击宝箱 2升级玩家等级 3获得怪物材料 4激活 5吹气
    public int Type;

    //奖励钻石
    public int Times;

    //具体值
    public int Value;

    //奖励经验
    public int Exp;
}
/// <summary>
/// Holds the task rows; Init copies every row into DataArray.
/// </summary>
public class TaskTables : BaseTable
{
    public TaskTable[] TaskArray;

    //初始化数据源
    public override void Init()
    {
        base.Init();

        // Row order is kept, so DataArray matches TaskArray one for one.
        for (int i = 0; i < TaskArray.Length; i++)
        {
            DataArray.Add(TaskArray[i]);
        }
    }
}
