/*
 * Keeps the player's sign-in counters and per-tier withdrawal records, loaded from the server and
 * paired with RestrainTable rows. InitData must complete before the other members are used,
 * because the table and records are assigned only in OnInit. Assigning DrawingsSingle recomputes
 * CurSignId, raises OnSignChangeNotify and writes the counters back to the server. Ondrawingsing
 * checks a tier's requirements locally before asking the server. OnCrash then applies the reply to
 * the records and the player's balance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawingsDataMgr : SingleDataMgr<DrawingsDataMgr>
{

    /// <summary>
    /// Raised with the whole record list after one tier's record changes; the two events below
    /// carry the new sign-in count and a tip message.
    /// </summary>
    public System.Action<List<DrawingsNetData.DrawingsNetDatas>> OnCrashDataChangeNotify;
    public System.Action<int> OnSignChangeNotify;
    public System.Action<string> OnCrashErroTipNotify;

    private DrawingsNetData m_DrawingsData;
    public DrawingsNetData DrawingsData { get { return m_DrawingsData; } }

    public List<RestrainTable> DrawingsTable;
    public System.Action<RestrainTable> OnRestrainChangeNotify;
    
    /// <summary>
    /// DrawingsPanel treats a value above zero as "already signed in today".
    /// </summary>
    public int DrawingsISSingle = 0;
    private int m_DrawingsSingle = 0;
    public int DrawingsSingle { 
        get
        {
            return m_DrawingsSingle;
        }
        // Every assignment also saves to the server, including the one made while loading in
        // OnInit.
        private set
        {
            m_DrawingsSingle = value;
            InitCurSignId();
            Tools.Notify(OnSignChangeNotify, value);
            SendData();

        }
    }
    private int Recordnumber;

    /// <summary>
    /// 当前要签到的档位
    /// </summary>
    private int m_CurSignId;
    public int CurSignId { get
        {
            return m_CurSignId;
        }
        private set
        {
            m_CurSignId = value;
        }
    }
    public void InitData(System.Action callBack)
    {

        Singleton<NetManager>.Instance.GetDrawingsdata(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, (content) =>
        {
            OnInit(content);
            Tools.Notify(callBack);
        });
    }
    
    private void OnInit(string initData)
    {
        m_DrawingsData = NetHelper.GetObject<DrawingsNetData>(initData);
        // This must happen before DrawingsSingle is assigned below, because that setter runs
        // InitCurSignId and Surplus, which both walk the table.
        DrawingsTable = Singleton<TableManager>.Instance.GetTables<RestrainTable>();

        //读取签到数据
        DrawingsISSingle = m_DrawingsData.IsSingle;
        DrawingsSingle = m_DrawingsData.Single;        
        InitCurSignId();

    }
    /// <summary>
    /// Finds the first tier whose Surplus is zero and selects the tier before it, or Id 1 when the
    /// very first tier is zero. If no tier is zero, CurSignId keeps its previous value. Example:
    /// SingIn 3, 5, 7 with count 4 gives 3, 1, 0, so the Id of the second row is selected.
    /// </summary>
    private void InitCurSignId()
    {
        for(int i=0;i< DrawingsTable.Count;i++)
        {
          
            if (Surplus(DrawingsTable[i].Id)==0)
            {
                
                if (i != 0)
                {
                    CurSignId = DrawingsTable[i-1].Id;
                }
                else
                {
                    CurSignId = 1;
                }
                return ;
            }
        }
    }


    /// <summary>
    /// 签到次数
    /// </summary>
    public void AddISsingle()
    {
        DrawingsISSingle++;
    }
    public void Addsingle()
    {
        DrawingsSingle++;
        
        
    }
    /// <summary>
    /// 剩余签到计算
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public int Surplus(int number)
    {
        List<int> DrawingsISSinglelist = new List<int>(); 
        int index = DrawingsSingle;
        for (int i=0;i< DrawingsTable.Count;i++)
        {
            if (index == 0)
            {
                DrawingsISSinglelist.Add(0);
            }
            else
            if (index > DrawingsTable[i].SingIn)
            {
                DrawingsISSinglelist.Add(DrawingsTable[i].SingIn);
                index -= DrawingsTable[i].SingIn;
                
            }
            else
            {
                DrawingsISSinglelist.Add(index);
                index = 0;
            }

        }


        return DrawingsISSinglelist[number-1];
    
    }
  
    /// <summary>
    /// Only the player id and the two counters are filled in; the tier record list is not set on
    /// this payload.
    /// </summary>
    public void SendData()
    {
        var data = new DrawingsNetData();
        data.Guid = SingleDataMgr<WordManager>.Instance.CurPlayer.Guid;
        data.IsSingle = DrawingsISSingle;
        data.Single = DrawingsSingle;
        Singleton<NetManager>.Instance.SendDrawingsdata(JsonUtility.ToJson(data));
    }


    /// <summary>
    /// 申请提现档位 ID
    /// </summary>
    public void Ondrawingsing(int ID)
    {
        
        bool state=true;
        int index = ID - 1;

        int IntSingIn = DrawingsTable[index].SingIn;
        int IntLevel = DrawingsTable[index].Level;
        int IntAds = DrawingsTable[index].Ads;
        if (DrawingsData.DrawingsList[index].Record!=(int)CrashState.None|| DrawingsSingle< IntSingIn)
        {
            state = false;
        }


        if(SingleDataMgr<WordManager>.Instance.CurPlayer.Lv < IntLevel)
        {
            state = false;
        }


        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Ads < IntAds)
        {
            state = false;
        }


        if (state)
        {
            Singleton<NetManager>.Instance.ApplyCrash(JsonUtility.ToJson(new CrashData(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, ID)),OnCrash);
        }
        else
        {
            Tools.Notify(OnCrashErroTipNotify, "您的贡献值不足！");
        }
    }


    /// <summary>
    /// 提现后返回
    /// </summary>
    /// <param name="content"></param>
    private void OnCrash(string content)
    {
        var data = NetHelper.GetObject<CrashData>(content);
        if (data == null)
        {
            Tools.Notify(OnCrashErroTipNotify, "提现失败！");
        }
        else if (data.State == (int)CrashState.None)
        {
            Tools.Notify(OnCrashErroTipNotify, "不符合提现条件！");
        }
        else if (data.State == (int)CrashState.Crashed)
        {
            Tools.Notify(OnCrashErroTipNotify, "提现成功!");
            DrawingsData.DrawingsList[data.Id - 1].Record = (int)CrashState.Crashed;
            Tools.Notify(OnCrashDataChangeNotify, DrawingsData.DrawingsList);
            SingleDataMgr<WordManager>.Instance.AddHbCount((-(DrawingsTable[data.Id - 1].RMB) * 100));

        }
        else if (data.State == (int)CrashState.Checking)
        {
            Tools.Notify(OnCrashErroTipNotify, "提现审核中！");
            DrawingsData.DrawingsList[data.Id - 1].Record = (int)CrashState.Checking;
            Tools.Notify(OnCrashDataChangeNotify, DrawingsData.DrawingsList);
            SingleDataMgr<WordManager>.Instance.AddHbCount((-(DrawingsTable[data.Id - 1].RMB) * 100));
           

        }


    }



}
