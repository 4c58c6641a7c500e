/*
 * Declares an empty serializable user row with a parameterless constructor, and a table whose Init
 * copies every UserArray entry into DataArray.
 */
using System;

/// <summary>
/// 玩家信息表
/// </summary>
[Serializable]
public class UserTable : BaseTable
{
    public UserTable() { }

}
public class UserTables : BaseTable
{

    public UserTable[] UserArray;
    //初始化数据源
    public override void Init()
    {
        base.Init();
        for (int i = 0; i < UserArray.Length; i++)
        {
            DataArray.Add(UserArray[i]);
        }

    }
}
