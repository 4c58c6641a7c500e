/*
 * Fills its serialized tree items from a TreeData passed to InitData, giving actor i to item i;
 * any other argument is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreePanel : UIBasePanel
{
    [SerializeField] private List<TreeItem> m_TreeItems;

    public override void InitData(object objet)
    {
        if (objet is TreeData data)
        {
            for (int i = 0; i < data.TreeActors.Count; i++)
            {
                // m_TreeItems must have at least as many entries as data.TreeActors.
                m_TreeItems[i].SetData(data.TreeActors[i], i);
            }
        }
    }

    protected override void InitPanel()
    {
        m_Mask = false;
        m_IsClose = false;
    }
}
