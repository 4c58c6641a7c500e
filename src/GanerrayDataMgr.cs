/*
 * Builds the collection list by pairing each CollectTable row, in table order, with the player's
 * owned entries from the server. RandomCollectItem marks one random unowned item as owned in
 * memory only. SaveGanerrayData sends back just the owned items with their ranks. InitData must
 * finish first, because until then the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class GanerrayDataMgr : SingleDataMgr<GanerrayDataMgr>
{
    /// <summary>
    /// 整个物品图纸的列数
    /// </summary>
    public int itemColNum = 3;
    /// <summary>
    /// 整个物品图纸的行数
    /// </summary>
    public int itemRowNum = 3;

    public float showPanelTime = .5f;

    private List<GanerrayData> m_GanerrayList = new List<GanerrayData>();
    /// <summary>
    /// 物品图纸上物品的状态
    /// </summary>
    public List<GanerrayData> GanerrayList { get { return m_GanerrayList; } private set { m_GanerrayList = value; } }

    public void InitData(System.Action callBack)
    {
        
        Singleton<NetManager>.Instance.GetGanerray(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, (content) =>
        {
            OnInit(content);
            Tools.Notify(callBack);
        });
    }

    /// <summary>
    /// A row with no matching server entry stays unowned with rank -1. If ItemIds are duplicated,
    /// Find keeps the first match.
    /// </summary>
    private void OnInit(string initData)
    {
        Debug.Log("initData == " + initData);
        GanerrayList = new List<GanerrayData>();
        var netInfo = NetHelper.GetObject<GanerrayInfos>(initData);
        var itemDatas = Singleton<TableManager>.Instance.GetTables<CollectTable>();
        for (int i = 0; i < itemDatas.Count; i++)
        {
            var singleData = itemDatas[i];
            var have = netInfo.CurPlayeGanerrayInfos.Find((a) =>
           {
               return a.ItemId == singleData.Id;
           });

            var item = new GanerrayData(singleData, false, -1);
            if (have != null)
            {
                item = new GanerrayData(singleData, true, have.Rank);
            }
            GanerrayList.Add(item);
        }
    }

    /// <summary>
    /// 随机获得一个未获得的收集物品
    /// </summary>
    /// <returns></returns>
    public GanerrayData RandomCollectItem()
    {
        var NotHavelist = GanerrayList.FindAll(a => a.IsGot == false);
        if (NotHavelist.Count == 0)
            return null;
        var result = NotHavelist[UnityEngine.Random.Range(0, NotHavelist.Count)];
        if(result!=null)
        {
            result.SetGot();
            return result;
        }
        return null;
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveGanerrayData()
    {
        var info = new GanerrayInfos();
        info.Guid = SingleDataMgr<WordManager>.Instance.CurPlayer.Guid;
        info.CurPlayeGanerrayInfos = new List<GanerrayInfo>();
        for (int i=0;i< GanerrayList.Count;i++)
        {
            var data = GanerrayList[i];
            if (!data.IsGot)
                continue;
            var item = new GanerrayInfo(data.ID,data.Rank);
            info.CurPlayeGanerrayInfos.Add(item);
        }

        Singleton<NetManager>.Instance.SendGanerray(JsonUtility.ToJson(info));
    }
}
