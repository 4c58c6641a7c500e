/*
 * Singleton store for the tree selection screen. InitData fetches the player's saved trees from
 * the server. OnInit then builds a card for every first-level tree row, putting regular trees in
 * AllTreeDataList with consecutive grid indices and combine types in MutantTreeDataList. It
 * overlays the saved rows, creates the pot slots and restores energy earned while offline. The
 * store also tracks chosen trees and coins, and runs a one-second energy countdown through TimeMgr
 * whose RemainTime setter refills energy and raises notifications. SaveTreeData sends the
 * AllTreeDataList state back. The lists are only filled after InitData's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectTreeDataMgr:SingleDataMgr<SelectTreeDataMgr>
{
    #region 系统相关
    
    /// <summary>
    /// Receives the remaining seconds on each tick that doesn't refill energy.
    /// </summary>
    public Action<int> OnEnergyTimerNotify;
    public Action<bool> OnEnergyFullNotify; //通知界面更新 是否是能量回满

    #endregion

    #region 静态数据

    private int m_MaxEnergy=10;

    private const int m_MallGoldNumTableId = 2;
    private int  m_MallGoldNum ;
    
    private const int m_MaxEnergyTableId = 1;

    public int MallGoldNum
    {
        get => m_MallGoldNum;
        private set => m_MallGoldNum = value;
    }
    public int MaxEnergy
    
    {
        get => m_MaxEnergy;
        private  set => m_MaxEnergy = value;
    }
    
    /// <summary>
    /// 商店栏数量
    /// </summary>
    public int Col=3;
    public int maxCol=3;

    #endregion
    
    #region 数据存储
    //个人数据 已经选中数据 
    private const int maxEmptyGridCount = 2;//最大空余格子数 为5-已选中树数量
    private const int maxSelectCount = 4;  //最多已选种数量
    private const int defaultOpenTreeType = 1; //默认开放树
    private const int defaultOpenTreeType1 = 5; //默认开放树
    
    private bool m_ShowCountDown;
    private int countDown;
    private int m_RemainTime;
    private List<TreeTable> m_SelectTreeDataList = new List<TreeTable>();
    private List<MainUiPotData> m_potDataList = new List<MainUiPotData>();
    private List<MainUIFruitsData> m_MutantTreeDataList;
    private List<MainUIFruitsData> m_AllTreeDataList;
    public bool ShowCountDown
    {
        get => m_ShowCountDown;
        set => m_ShowCountDown = value;
    }

    public int RemainTime
    {
        get => m_RemainTime; 
        // When a tick drops below zero, the countdown restarts at countDown and one energy is
        // added. If that reaches 10, the timer is removed and full is notified as true; otherwise
        // false is notified. Values of zero or more only report the remaining time.
        private  set
        {
            m_RemainTime = value;
            if (m_RemainTime<0)
            {
                m_RemainTime = countDown;
                if (AddEnergy(false))
                {
                    Tools.Notify(OnEnergyFullNotify, false);
                }
                else
                {
                    Singleton<TimeMgr>.Instance.RemoveTask(Timer);
                    Tools.Notify(OnEnergyFullNotify, true);//回满
                }
            }
            else
            {
                Tools.Notify(OnEnergyTimerNotify, value);
            }
        }
    }
    #endregion

    public List<MainUIFruitsData> MutantTreeDataList
    {
        get => m_MutantTreeDataList;
        private  set => m_MutantTreeDataList = value;
    }

    public List<MainUIFruitsData> AllTreeDataList
    {
        get => m_AllTreeDataList;
        private  set => m_AllTreeDataList = value;
    }

    public List<TreeTable> SelectTreeDataList
    {
        get => m_SelectTreeDataList;
        private set => m_SelectTreeDataList = value;
    }

    public List<MainUiPotData> potDataList
    {
        get => m_potDataList;
        private set => m_potDataList = value;
    }

    public void InitData(Action callBack)
    {
        // The request is asynchronous: OnInit and then callBack run in the server's response.
        Singleton<NetManager>.Instance.GetTreeInfos(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, (content) =>
        {
            OnInit(content);
            Tools.Notify(callBack);
        });
        
    }

    private void OnInit(string initData)
    {
        Debug.Log("Tree initData == "+initData);
      
        //刷新界面数据
        m_MutantTreeDataList = new List<MainUIFruitsData>();
        MutantTreeDataList = new List<MainUIFruitsData>();
        m_AllTreeDataList = new List<MainUIFruitsData>();
        AllTreeDataList = new List<MainUIFruitsData>();
        
        //循环出格子数 拿到数据 刷新界面 存储curPlayerTreeData、curplayerTree
        //当前玩家保存了的树数据
        //当前进度里有 按ID查询 1位都为0
        for (int i = 0; i < 4; i++)
        {
            // Each pot starts with no tree and table id -1, so notHasFruit is true.
            potDataList.Add(new MainUiPotData(i,-1,-1));
        }
        //解析玩家保存的树的数据
        TreeInfos curTreeInfos = NetHelper.GetObject<TreeInfos>(initData);
        
        var cannonsTables= Singleton<TableManager>.Instance.GetTables<CannonTable>();
        List<TreeTable> tempTable = Singleton<TableManager>.Instance.GetTables<TreeTable>();
        int gridIndex = 0;
        for (int i = 0; i < tempTable.Count; i++)
        {
            TreeTable treeTable = tempTable[i];
            string id = treeTable.Id.ToString();
            // Only rows whose id ends in the digit 1 become cards, giving one card per tree type
            // at its first row; for example, 101 is kept and 102 is skipped.
            if (id[id.Length-1].ToString().Equals("1"))
            {
                int lockState = (int)GlobalEnum.TreeState.Locked;
                // Types 1 and 5 start as bought.
                if (treeTable.Type==defaultOpenTreeType||treeTable.Type==defaultOpenTreeType1)
                {
                    lockState = (int)GlobalEnum.TreeState.HaveToBuy;
                }
                // Formula and target come from the CannonTable row with the same type and level.
                // Such a row must exist, or the next line throws on the null result.
                CannonTable ca = cannonsTables.Find(a=>a.Type==treeTable.Type&&a.Level==treeTable.Level);
                MainUIFruitsData tempData = new MainUIFruitsData(treeTable,gridIndex, lockState,-1,ca.Formula,ca.Target);
                if (tempData.isCombineTree)
                {
                    MutantTreeDataList.Add(tempData);
                }
                else
                {
                    AllTreeDataList.Add(tempData);
                    // The grid index grows only for regular trees, so each card's GridIndex equals
                    // its position in AllTreeDataList. The indexing further down relies on this.
                    gridIndex++;
                }
            }
        }

        if (curTreeInfos.CurPlayeTreeInfos.Count>0)
        {
            for (int i = 0; i < curTreeInfos.CurPlayeTreeInfos.Count; i++)
            {
                TreeInfo tempInfo = curTreeInfos.CurPlayeTreeInfos[i];
                TreeTable savedTable = Singleton<TableManager>.Instance.GetTableById<TreeTable>(tempInfo.TreeId);
                // A saved tree is matched to its card by type and rebuilt with the saved row
                // (possibly a higher level), the saved lock state and the saved pot index, keeping
                // the formula and target of the first-level card. Saved types with no card in
                // AllTreeDataList are skipped.
                MainUIFruitsData tempFruitsData = AllTreeDataList.Find(a=>a.treeType== savedTable.Type);
                if (tempFruitsData!=null)
                {
                    MainUIFruitsData savedData = new MainUIFruitsData(savedTable,tempFruitsData.GridIndex, tempInfo.LockState, tempInfo.SelectState,tempFruitsData.TreeFormula.ToArray(),tempFruitsData.TreeTarget.ToArray());
                    AllTreeDataList[tempFruitsData.GridIndex]= savedData;
                }
            }
        }

        //power
        PlayerTable powerTable = Singleton<TableManager>.Instance.GetTableById<PlayerTable>(m_MaxEnergyTableId);
        MaxEnergy = powerTable.Value;
        PlayerTable mallGoldTable = Singleton<TableManager>.Instance.GetTableById<PlayerTable>(m_MallGoldNumTableId);
        MallGoldNum = mallGoldTable.Value;
        //timer
        TimeTable t = Singleton<TableManager>.Instance.GetTableById<TimeTable>(1);
        // The table time is in hundredths of a second; for example, 30000 becomes 300 seconds.
        countDown = (int) (t.Time * 0.01f);
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Energy<MaxEnergy)
        {
            //当前时间减最后下线时间 减余数
            int changeTime = SingleDataMgr<WordManager>.Instance.CurPlayer.CurOnlineTime-SingleDataMgr<WordManager>.Instance.CurPlayer.LastOfflineTime;
            // Offline time is split into whole refills and the remainder; for example 700 s with a
            // 300 s interval gives 2 energy and a remaining time of 200.
            RemainTime= countDown - changeTime% countDown;
            int addEnergy =changeTime/countDown;
            // Energy is capped at 10 here, independent of MaxEnergy.
            int energy = Mathf.Min(10,SingleDataMgr<WordManager>.Instance.CurPlayer.Energy+addEnergy);
            SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeEnegy(energy);
            // The countdown runs only while energy stays below MaxEnergy.
            if (energy<MaxEnergy)
            {
                AddTimer();
                ShowCountDown = true;//显示倒计时界面
            }else
            {
                ShowCountDown = false;//隐藏倒计时界面
            }
        }
        else
        {
            RemainTime = countDown;
            ShowCountDown = false;
        }
    }
    public void SetSelectTree(int treeType,int treeId,int index=-1)
    {
        // At four selected trees no more is added.
        if (SelectTreeDataList.Count>=maxSelectCount)
        {
            return;
        }
        if (index!=-1)
        {
            SelectTreeDataList.Insert(index,Singleton<TableManager>.Instance.GetTableById<TreeTable>(treeId));
        }
        else
        {
            TreeTable tempFruits = SelectTreeDataList.Find(a => a.Type==treeType);
            if (tempFruits != null)
            {
                SelectTreeDataList.Remove(tempFruits);
            }
            tempFruits = Singleton<TableManager>.Instance.GetTableById<TreeTable>(treeId);
            SelectTreeDataList.Add(tempFruits);
        }
    }

    public void RemoveSelectTree(int treeType)
    {
        TreeTable tempFruits = SelectTreeDataList.Find(a => a.Type==treeType);
        if (tempFruits != null)
        {
            SelectTreeDataList.Remove(tempFruits);
        }
    }
    public bool SubEnergy()
    {
        // Fails and changes nothing at zero energy.
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Energy<=0)
        {
            return false;
        }
        int curEnergy = SingleDataMgr<WordManager>.Instance.CurPlayer.Energy - 1;
        SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeEnegy(curEnergy);
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Energy<MaxEnergy)
        {
            // AddTimer restarts the ticking but leaves RemainTime where it was.
            AddTimer();
        }
        return true;
    }
    public bool AddEnergy(bool isFull)
    {
        // A full refill sets energy to 10, stops the timer and notifies full.
        if (isFull)
        {
            SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeEnegy(10);
            Singleton<TimeMgr>.Instance.RemoveTask(Timer);
            Tools.Notify(OnEnergyFullNotify, true);
        }
        else
        {
            int curEnergy = SingleDataMgr<WordManager>.Instance.CurPlayer.Energy + 1;
            SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeEnegy(curEnergy);
        }

        // Returns true while energy is still below 10 after the change, and false once it has
        // reached 10.
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Energy >= 10)
        {
            return false;
        }

        return true;
    }
    void Timer()
    {
        RemainTime--;
    }

    public void AddTimer()
    {
        // The task is removed before it is added, so at most one repeating Timer is registered.
        Singleton<TimeMgr>.Instance.RemoveTask(Timer);
        Singleton<TimeMgr>.Instance.AddTask(1f,true,Timer);
    }

    public bool BuyAndUpTree(int BuyUpnum)
    {
        // Coins are deducted only if the player has at least that many; spending exactly the full
        // balance is allowed.
        if (BuyUpnum>SingleDataMgr<WordManager>.Instance.CurPlayer.Coins)
        {
            return false;
        }
        SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeCoin(-BuyUpnum);
        return true;
    }

    public bool  AddCoin(int coinNum)
    {
        // A zero or negative amount is rejected without changing coins.
        if (coinNum<=0)
        {
            return false;
        }
        SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeCoin(coinNum);
        return true;
    }

    public void SaveTreeData()
    {
        TreeInfos treeInfos = new TreeInfos();
        treeInfos.Guid = SingleDataMgr<WordManager>.Instance.CurPlayer.Guid;
        treeInfos.CurPlayeTreeInfos = new List<TreeInfo>();
        // Only regular tree cards are saved: their id, level, state and pot index. Combine-tree
        // cards are not sent.
        for (int i = 0; i < AllTreeDataList.Count; i++)
        {
            MainUIFruitsData data = AllTreeDataList[i];
            TreeInfo info = new TreeInfo(data.treeId,data.TreeLevel);
            info.LockState = data.TreeState;
            info.SelectState = data.selectedIndex;
            treeInfos.CurPlayeTreeInfos.Add(info);
        }
        // The list is serialized with Unity's JsonUtility and sent to the server.
        Singleton<NetManager>.Instance.SendTreeInfos(JsonUtility.ToJson(treeInfos));
    }
}
