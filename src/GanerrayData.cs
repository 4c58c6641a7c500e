/*
 * Runtime record of one collectible. It copies the id, name, description, gold, path and type from
 * a CollectTable row and adds whether the player owns it and its discovery rank. The setters are
 * private, so after construction only SetGot can change the record.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GanerrayData
{

    #region 表格数据

    private int m_id;
    /// <summary>
    /// 排名
    /// </summary>
    private int m_Rank;
    /// <summary>
    /// 名字
    /// </summary>
    private string m_Name;
    /// <summary>
    /// 描述
    /// </summary>
    private string m_description;
    /// <summary>
    /// 价格
    /// </summary>
    private int m_gold;
    /// <summary>
    /// 预制路径
    /// </summary>
    private string m_itemPath;


    private bool m_isGot;
    /// <summary>
    /// 1为神秘
    /// 2为仿品
    /// 3为真品
    /// 4为绝世
    /// </summary>
    private int m_Type;

    public int ID { get { return m_id; } private set { m_id = value; } }
    public int Rank { get { return m_Rank; } private set { m_Rank = value; } }
    public string Name { get { return m_Name; } private set { m_Name = value; } }
    public string  Description { get { return m_description; } private set { m_description = value; } }
    public int Gold { get { return m_gold; } private set { m_gold = value; } }
    public string ItemPath { get { return m_itemPath; } private set { m_itemPath = value; } }
    public bool IsGot { get { return m_isGot; } private set { m_isGot = value; } }
    public int Type { get { return m_Type; } private set { m_Type = value; } }
    #endregion
    /// <summary>
    /// GanerrayDataMgr passes false and -1 for items the player does not own.
    /// </summary>
    public GanerrayData(CollectTable table, bool _IsGot, int _Rank
        )
    {
        ID = table.Id;
        Name = table.Name;
        Description = table.Info;
        Gold = table.Gold;
        ItemPath = table.Path;
        IsGot = _IsGot;
        Rank = _Rank;
        Type = table.Type;
    }

    /// <summary>
    /// 如果随机后获得该物品就调用该方法
    /// </summary>
    public void SetGot()
    {
        IsGot = true;
    }
}
