/*
 * Declares the tree resource row with atlas path, sprite names, fruit bone names and Spine path,
 * and a table whose Init appends each row to DataArray.
 */
using System;

[Serializable]
public class TreeResTable : BaseTable
{
    public string AtlasPath;//图集路径
    public string[] SpriteArray;//树木sprite string名称数组
    public string[] FruitBone;//果实节点名
    public string Path;//spine路径
}

public class TreeResTables : BaseTable
{
    public TreeResTable[] TreeResArray;

    // 初始化数据源
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < TreeResArray.Length; i++)
        {
            DataArray.Add(TreeResArray[i]);
        }
    }

}
