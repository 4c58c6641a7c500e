/*
 * Serializable payloads exchanged with the server: sign-in counters with per-tier records, and a
 * withdrawal request whose reply carries a CrashState as State.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 签到档位的本地数据转成服务器上的数据标记档位状态
/// </summary>
[Serializable]
public class DrawingsNetData
{
    public string Guid;
    public int Single;
    public int IsSingle;
    
    public List<DrawingsNetDatas>  DrawingsList;
    [Serializable]
    public class DrawingsNetDatas
    {
        public int ID;
        /// <summary>
        /// Holds a CrashState value stored as an int.
        /// </summary>
        public int Record;
    }
   
}




[Serializable]
public class CrashData
{
    public string Guid;
    public int Id;
    public int State;


    public CrashData()
    {
    }

    public CrashData(string Guid ,int Id)
    {
        this.Guid = Guid;
        this.Id = Id;
    }
}
