/*
 * Pops up floating text tips, reusing TipItem copies through a queue: InitData stores the text and
 * Open shows it on an idle item. Each item rejoins the queue only when its tween finishes, so
 * overlapping tips each get their own copy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数值提示
/// </summary>
[UIPath("Prefabs/UI/TipPanel/TipPanel")]
public class TipPanel : UIBasePanel
{
    /// <summary>
    /// 显示物体
    /// </summary>
    [SerializeField] private TipItem m_TipItem;

    /// <summary>
    /// 要隐藏(显示)的物品集合
    /// </summary>
    private Queue<TipItem> m_Items;

    /// <summary>
    ///内容
    /// </summary>
    private string info;

    protected override void Awake()
    {
        base.Awake();
        m_Items = new Queue<TipItem>();
        m_TipItem.gameObject.SetActive(false);
    }

    public override void InitData(object objet)
    {
        info = objet.ToString(); 
    }

    protected override void InitPanel()
    {
        m_Mask = false;
    }

    public override void Open(Action callBack = null)
    {
        base.Open(callBack);
        ShowTip(info);
    }

    /// <param name="info">弹出提示</param>
    private void ShowTip(string info)
    {
        // The hidden template m_TipItem is never shown itself; a new copy is placed under the
        // template's parent so it shares the same layout.
        if (m_Items.Count > 0)
        {
            TipItem item = m_Items.Dequeue();
            item.Show(info,()=> {
                m_Items.Enqueue(item);
            });
        }
        else
        {
            //没有隐藏的 新建一个
            var item = Instantiate(m_TipItem);
            Tools.SetParent(item.transform, m_TipItem.transform.parent);
            item.Show(info, () => {
                m_Items.Enqueue(item);
            });
        }
    }
}
