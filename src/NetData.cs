/*
 * Serializable data shapes sent to and from the server as JSON: saved cannons and Hb entries, item
 * ranks, tree states and player info. Each has public fields and a parameterless constructor for
 * JsonUtility, and the list holders create their lists empty.
 */
using System;
using System.Collections.Generic;

public class NetData {
    public NetData() {

    }
}

[Serializable]
public class CannonDatas {
    public string Guid;
    public List<CannonData> Cannons;
    public List<HbData> HbDatas;

    /// <summary>
    /// Nested, so other code names it CannonDatas.CannonData, as LoadData does.
    /// </summary>
    [Serializable]
    public class CannonData {
        public int Level;
        public int Type;
        public int Index;

        public CannonData() {

        }

        /// <summary>
        /// The parameter Type hides the field, so this. is needed to set the field.
        /// </summary>
        public CannonData(int level, int Type ,int index) {
            Level = level;
            this.Type = Type;
            Index = index;
        }
    }
    [Serializable]
    public class HbData {
        public int Type;
        public int Index;
        public HbData() {

        }
        public HbData(int Type, int Index) {
            this.Type = Type;
            this.Index = Index;
        }
    }

}

[Serializable]
public class GanerrayInfo
{
    public int ItemId;
    public int Rank;

    public GanerrayInfo()
    {

    }

    public GanerrayInfo(int itemId, int rank)
    {
        ItemId = itemId;
        Rank = rank;
    }
}

[Serializable]
public  class GanerrayInfos
{
    public string Guid;
    public List<GanerrayInfo> CurPlayeGanerrayInfos;

    public GanerrayInfos() {
        // Starts empty rather than null for a newly built holder.
        CurPlayeGanerrayInfos = new List<GanerrayInfo>();
    }
}

[Serializable]
public class TreeInfo {
    public int TreeId;
    public int Level;
    public int SelectState;
    public int LockState;

    public TreeInfo()
    {

    }

    public TreeInfo(int TreeId,int Level)
    {
        this.TreeId =TreeId;
        this.Level=Level;
    }
}

[Serializable]
public   class TreeInfos
{
    public string Guid;
    public List<TreeInfo> CurPlayeTreeInfos;

    public TreeInfos()
    {
        CurPlayeTreeInfos = new List<TreeInfo>();
    }
}

[Serializable]
public class PlayerInfo
{
    public int Balance;
    public int CurBalance;
    public int Exp;
    public int Ads;
    public int CurAds;
    public int Combines;
    public int CurCombines;
    public int CurCannonCountByAd;
    public int SignDays;
    public int Level;
    public int LoginTime;
    public int CannonMaxLimit;
    public int CurCannonCount;
    public int Days;
    public string HeadPortrait;
    public string Name;
    public string Guid;
    public int Coins;
    public int Energy;
    public int GuideState;
    /// <summary>
    /// OfflineDataMgr subtracts this from CurOnlineTime to get the offline span, and a value of 0
    /// skips that.
    /// </summary>
    public int LastOfflineTime;
    /// <summary>
    /// 当前在线时间
    /// </summary>
    public int CurOnlineTime;

    /// <summary>
    /// 场景等级
    /// </summary>
    public int SceneLevel;

    public PlayerInfo() {

    }

    /// <summary>
    /// Sets only Guid; the rest keep defaults.
    /// </summary>
    public PlayerInfo(string guid) {
        Guid = guid;
    }

    /// <summary>
    /// Defaults to 1, while the other ints start at 0.
    /// </summary>
    public int CannonMax = 1;

    public int OnlineCoins;

}
