/*
 * Works out how long the player was offline when InitData runs and converts that span into gold
 * through the OnLineTable and TimeTable rows for the player's SencenLv.
 */
using UnityEngine;

public class OfflineDataMgr : SingleDataMgr<OfflineDataMgr> {
    
    private float m_OfflineDuration;
    public float OfflineDuration {
        get {
            return m_OfflineDuration;
        }
    }
	
    public void InitData () {
        // A zero LastOfflineTime leaves the span at its previous value, 0 before any span is set.
        if(SingleDataMgr<WordManager>.Instance.CurPlayer.LastOfflineTime == 0){
            return;
        }
        m_OfflineDuration = SingleDataMgr<WordManager>.Instance.CurPlayer.CurOnlineTime - SingleDataMgr<WordManager>.Instance.CurPlayer.LastOfflineTime;
    }
    /// <summary>
    /// 获取离线的金币
    /// </summary>
    public int GetOfflineGold() {
        if (SingleDataMgr<WordManager>.Instance.CurPlayer == null || SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv == 0)
            return 0;
        OnLineTable onlineTable = Singleton<TableManager>.Instance.GetTableById<OnLineTable>(SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv);
        if (onlineTable != null)
        {
            TimeTable timeTable = Singleton<TableManager>.Instance.GetTableById<TimeTable>(onlineTable.TimeId);
            if (timeTable != null)
            {
                // Span divided by period times gold: span 3600, Time 6000 (60) and OffLineGold 5
                // give 60 × 5 = 300, truncated to int.
                return (int)(m_OfflineDuration / (timeTable.Time * 0.01f) * onlineTable.OffLineGold);
            }
            return 0;
        }
        return 0;
    }
}
