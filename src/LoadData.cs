/*
 * Bundles a PlayerInfo with CannonData and HbData lists that the constructor creates empty, so
 * neither list is null afterwards.
 */
using System.Collections.Generic;

public class LoadData
{
    public PlayerInfo PlayerInfo;

    public List<CannonDatas.CannonData> CannonDatas;

    public List<CannonDatas.HbData> HbDatas;

    public LoadData(PlayerInfo PlayerInfo)
    {
        this.PlayerInfo = PlayerInfo;
        this.CannonDatas = new List<CannonDatas.CannonData>();
        this.HbDatas = new List<CannonDatas.HbData>();
    }
}
