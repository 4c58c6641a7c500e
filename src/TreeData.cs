/*
 * Builds one TreeActor per tree table entry at construction and passes each entry its list index,
 * so TreeActors matches the table list in order and count.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeData
{
    /// <summary>
    /// 当前缓存树的数据
    /// </summary>
    public List<TreeActor> TreeActors;

    /// <summary>
    /// 树靶配置信息
    /// </summary>
    private List<TreeTable> m_TreeTables;

    /// <summary>
    /// 构造函数
    /// </summary>
    public TreeData(List<TreeTable> treeTables)
    {
        m_TreeTables = treeTables;
        //生成TreeActors
        TreeActors = new List<TreeActor>();
        for (int i = 0; i < m_TreeTables.Count; i++)
        {
            TreeActors.Add(new TreeActor(m_TreeTables[i],i));
        }
    }
}
