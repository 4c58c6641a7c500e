using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the player's daily task, achievement and limited-time lists built from one server payload.
/// Gameplay code pushes progress into them by id, and the claim counters are serialized back for
/// the server.
/// </summary>
public class TaskDataMgr : SingleDataMgr<TaskDataMgr>
{
    /// <summary>
    /// All three lists stay null until OnInit runs. Each OnInit call replaces them with new lists
    /// rather than clearing them, so a caller holding an earlier list keeps the old one.
    /// </summary>
    List<DayTaskTable> m_dayTaskTables;//每日任务
    List<AchievementGetTable> m_achievementTables;//成就任务
    List<AboundGetTable> m_aboundTables;//限时丰饶

    public List<DayTaskTable> dayTaskTables { get { return m_dayTaskTables; } }
    public List<AchievementGetTable> achievementTables { get { return m_achievementTables; } }
    public List<AboundGetTable> aboundTables { get { return m_aboundTables; } }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="callBack"></param>
    public void InitData(System.Action callBack)
    {
        // The guid comes from the current WordManager player. The callback goes to Tools.Notify
        // only after OnInit has rebuilt the lists, so it can read them.
        Singleton<NetManager>.Instance.GetLogTask(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, (initData) =>
        {
            OnInit(initData);
            Tools.Notify(callBack);
        });
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="guid"></param>
    public void InitData(string guid)
    {
        // Same request for an explicit guid but with no completion callback, so the caller gets no
        // signal from here when the lists are ready.
        Singleton<NetManager>.Instance.GetLogTask(guid, OnInit);
    }

    void OnInit(string initData)
    {
        Debug.Log("taskPanel initData == " + initData);
        // The payload supplies only ids and claim counters. Targets, rewards and titles come from
        // local tables looked up by those ids.
        TaskAllData taskData = NetHelper.GetObject<TaskAllData>(initData);
        //每日任务列表
        m_dayTaskTables = new List<DayTaskTable>();
        foreach (var item in taskData.Tasks)
        {
            TaskTable taskTable = Singleton<TableManager>.Instance.GetTableById<TaskTable>(item.Id);
            // The title embeds the row's Times target. For example, id 4 with Times 3 gives the
            // tower-combine title with 3 in it.
            string titleStr = DayTaskTitleStrById(item.Id, taskTable.Times);
            DayTaskTable dayTaskTable = new DayTaskTable(taskTable, titleStr, item.Received);
            // Current progress is seeded from live counters on other managers. Ids not listed
            // here, such as 5, keep nowTimes at 0 until SetDayTaskNum sets it.
            switch (item.Id)
            {
                case 1:
                    {
                        dayTaskTable.nowTimes = SingleDataMgr<MentoringSystemDataMgr>.Instance.curShareTimes; //分享次数
                        break;
                    }
                case 2:
                    {
                        dayTaskTable.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.CurBalance; //限时红包领取次数
                        break;
                    }
                case 3:
                    {
                        dayTaskTable.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.CurCannonCountByAd; //广告补充炮塔使用次数
                        break;
                    }
                case 4:
                    {
                        dayTaskTable.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.CurCombines; //进行合成
                        break;
                    }
                case 6:
                    {
                        dayTaskTable.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.CurAds;//观看广告
                        break;
                    }
            }

            m_dayTaskTables.Add(dayTaskTable);
        }
        Debug.Log(m_dayTaskTables.Count);
        //成就任务
        m_achievementTables = new List<AchievementGetTable>();
        foreach (var item in taskData.Achievement)
        {
            // Received counts achievement levels already claimed, so the next goal uses level row
            // Received + 1. With 0 claimed it reads level 1; past the last row it reads the last.
            int achieveLevel = Mathf.Min(item.Received + 1, Singleton<TableManager>.Instance.GetTables<AchievementLevelTable>().Count);
            AchievementTable achievementTable = Singleton<TableManager>.Instance.GetTableById<AchievementTable>(item.Id);
            AchievementLevelTable levelTable = Singleton<TableManager>.Instance.GetTableById<AchievementLevelTable>(achieveLevel);
            string titleStr = AchievementTitleStrById(item.Id, levelTable);
            AchievementGetTable table = new AchievementGetTable(achievementTable, levelTable, titleStr, item.Received);
            // Switches on the achievement id. Id 1 and any unlisted id leave nowTimes at 0.
            switch (table.id)
            {
                case 4:
                    {
                        //分享次数
                        table.nowTimes = SingleDataMgr<MentoringSystemDataMgr>.Instance.shareTimes;
                        break;
                    }
                case 2:
                    {
                        //合成次数
                        table.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.Combines;
                        break;
                    }
                case 3:
                    {
                        //广告次数
                        table.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.Ads;
                        break;
                    }
                case 1:
                    {
                        //转盘抽奖使用次数
                        break;
                    }
            }
            m_achievementTables.Add(table);
        }
        Debug.Log(m_achievementTables.Count);
        //限时丰饶
        m_aboundTables = new List<AboundGetTable>();
        // The first limited-time goal's target is the claim count plus 36. For example, Abonus 5
        // gives target 41, with 41 in the title and received 5. AboundGetTable.UpLevelTimes
        // applies the same sum after each claim.
        int num = taskData.Abonus + 36;
        AboundGetTable bigGun = new AboundGetTable(1, num, "解锁" + num + "级炮抽炮王", taskData.Abonus);
        bigGun.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.CannonMax;
        // The other three goals have fixed targets. Of those, only this one gets a starting
        // nowTimes here; the last two stay at 0 until SetAboundNum updates them.
        AboundGetTable sendRed = new AboundGetTable(2, 200, "200元红包换炮王", 0);
        sendRed.nowTimes = SingleDataMgr<WordManager>.Instance.CurPlayer.Balance;
        AboundGetTable cannonSpeed = new AboundGetTable(3, 1, "炮王进度到达100%", 0);
        AboundGetTable cannonFlys = new AboundGetTable(4, 72, "合成72级炮王", 0);

        // Insertion order matters because SendDayTskLig reads index 0 as the first goal's claim
        // counter.
        m_aboundTables.Add(bigGun);
        m_aboundTables.Add(sendRed);
        m_aboundTables.Add(cannonSpeed);
        m_aboundTables.Add(cannonFlys);
    }
    #region 任务更新
    /// <summary>
    /// Sets every daily task whose id matches, so duplicates all get the value and an unknown id
    /// changes nothing. The list must already exist, which means OnInit has to have run first.
    /// </summary>
    public void SetDayTaskNum(int id, int num)
    {
        foreach (var item in m_dayTaskTables)
        {
            if (item._id == id)
            {
                item.nowTimes = num;
            }
        }
    }
    /// <summary>
    /// 更新成就任务进度
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void SetAchievementNum(int id, int num)
    {
        // Uses the same matching rule as SetDayTaskNum, applied to the achievement list: every
        // entry with the id is set.
        foreach (var item in m_achievementTables)
        {
            if (item.id == id)
            {
                item.nowTimes = num;
            }
        }
    }
    /// <summary>
    /// 更新限时丰饶进度
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void SetAboundNum(int id, int num)
    {
        // Uses the same matching rule, applied to the four limited-time goals with ids 1 to 4 as
        // built in OnInit.
        foreach (var item in m_aboundTables)
        {
            if (item.id == id)
            {
                item.nowTimes = num;
            }
        }
    }
    /// <summary>
    /// 更新玩家等级
    /// </summary>
    public void SetPlayLevel()
    {
        // Looks up the row for the player's current Lv and compares experience against that row's
        // Exp. A single call makes at most one comparison and one AddPlayerLevel call.
        PlayerLevelTable table = Singleton<TableManager>.Instance.GetTableById<PlayerLevelTable>(SingleDataMgr<WordManager>.Instance.CurPlayer.Lv);
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Exp >= table.Exp)
        {
            SingleDataMgr<WordManager>.Instance.CurPlayer.AddPlayerLevel(table.Level);
        }
    }
    #endregion
    #region 标题获取
    /// <summary>
    /// 获取任务title
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    string DayTaskTitleStrById(int id, int num)
    {
        string titleStr = "";
        // Ids outside 1–6 leave the title empty.
        switch (id)
        {
            case 1:
                titleStr = "累计分享" + num + "次";
                break;
            case 2:
                titleStr = "限时红包领取" + num + "次";
                break;
            case 3:
                titleStr = "视频补充炮塔" + num + "次";
                break;
            case 4:
                titleStr = "合成炮塔" + num + "次";
                break;
            case 5:
                titleStr = "转盘抽奖" + num + "次";
                break;
            case 6:
                titleStr = "累计观看广告" + num + "次";
                break;
            default:
                break;
        }
        return titleStr;
    }

    public string AchievementTitleStrById(int id, AchievementLevelTable levelTable)
    {
        string titleStr = "";
        // The count shown comes from the level-row column matching the achievement id. For
        // example, id 2 reads Compound. Other ids give an empty title.
        switch (id)
        {
            case 1:
                titleStr = "累计幸运转盘" + levelTable.Turntable + "次";
                break;
            case 2:
                titleStr = "累计合成炮塔" + levelTable.Compound + "次";
                break;
            case 3:
                titleStr = "累计观看广告" + levelTable.Ads + "次";
                break;
            case 4:
                titleStr = "累计分享" + levelTable.Invite + "次";
                break;
            default:
                break;
        }
        return titleStr;
    }
    #endregion
    #region 发送数据 在退出的时候
    public void SendDayTskLig()
    {
        // Only ids and claim counters are sent; the nowTimes progress values are not part of the
        // payload.
        List<DayTaskData> dayTasks = new List<DayTaskData>();
        List<AchievementData> achievementS = new List<AchievementData>();
        foreach (DayTaskTable tb in m_dayTaskTables)
        {
            DayTaskData da = new DayTaskData();
            da.Id = tb._id;
            da.Received = tb.Received;
            dayTasks.Add(da);
        }
        foreach (AchievementGetTable ach in m_achievementTables)
        {
            AchievementData achData = new AchievementData();
            achData.Id = ach.id;
            achData.Received = ach.received;
            achievementS.Add(achData);
        }

        // The Abonus field carries the first limited-time goal's received counter. That counter
        // starts from the loaded Abonus and grows with each UpLevelTimes on that entry, so the
        // next OnInit reads back the advanced value.
        SendTaskData taskDatas = new SendTaskData(SingleDataMgr<WordManager>.Instance.CurPlayer.Guid, dayTasks, achievementS,
            m_aboundTables[0].received);
        Debug.Log("SavePlayerCannons ==>" + JsonUtility.ToJson(taskDatas));
        // The data is serialized twice, once for the log and once for the request, and both calls
        // produce the same JSON.
        Singleton<NetManager>.Instance.SendLogTask(JsonUtility.ToJson(taskDatas));
    }
    /// <summary>
    /// Builds the same payload as the parameterless overload, but with a caller-supplied guid
    /// instead of the current player's.
    /// </summary>
    public void SendDayTskLig(string guid)
    {
        List<DayTaskData> dayTasks = new List<DayTaskData>();
        List<AchievementData> achievementS = new List<AchievementData>();
        foreach (DayTaskTable tb in m_dayTaskTables)
        {
            DayTaskData da = new DayTaskData();
            da.Id = tb._id;
            da.Received = tb.Received;
            dayTasks.Add(da);
        }
        foreach (AchievementGetTable ach in m_achievementTables)
        {
            AchievementData achData = new AchievementData();
            achData.Id = ach.id;
            achData.Received = ach.received;
            achievementS.Add(achData);
        }

        SendTaskData taskDatas = new SendTaskData(guid, dayTasks, achievementS, m_aboundTables[0].received);
        Debug.Log("SavePlayerCannons ==>" + JsonUtility.ToJson(taskDatas));
        Singleton<NetManager>.Instance.SendLogTask(JsonUtility.ToJson(taskDatas));
    }
    #endregion
}

/// <summary>
/// 获取任务
/// </summary>
[System.Serializable]
public class TaskAllData
{
    /// <summary>
    /// Filled by NetHelper.GetObject in OnInit. That method loops over Tasks and Achievement, so
    /// both must be present in the payload.
    /// </summary>
    public DayTaskData[] Tasks;
    public AchievementData[] Achievement;
    public int Abonus;
}
/// <summary>
/// 发送任务数据类
/// </summary>
[System.Serializable]
public class SendTaskData
{
    /// <summary>
    /// JsonUtility.ToJson writes these public fields under these exact names, so renaming one
    /// changes the key the server receives.
    /// </summary>
    public string Guid;
    public List<DayTaskData> Tasks;
    public List<AchievementData> Achievement;
    public int Abonus;
    public SendTaskData(string _guid, List<DayTaskData> _dayTasks, List<AchievementData> _achievementS, int _abonusS)
    {
        Guid = _guid;
        Tasks = _dayTasks;
        Achievement = _achievementS;
        Abonus = _abonusS;
    }
}
/// <summary>
/// 每日任务
/// </summary>
[System.Serializable]
public class DayTaskData
{
    public int Id;
    /// <summary>
    /// Claim count for this daily task. It is copied into DayTaskTable.Received at load and copied
    /// back from there when sending.
    /// </summary>
    public int Received;
}
/// <summary>
/// 成就
/// </summary>
[System.Serializable]
public class AchievementData
{
    public int Id; //任务id
    public int Received; //完成几级
}

/// <summary>
/// 每日任务结构
/// </summary>
[System.Serializable]
public class DayTaskTable
{
    /// <summary>
    /// The table values are copied into private fields at construction, so later table lookups do
    /// not affect this instance.
    /// </summary>
    int m_id;
    int m_Type;
    int m_Times;
    int m_Value;
    int m_Exp;
    string m_titleStr;
    /// <summary>
    /// Received and nowTimes are the only public mutable fields. nowTimes is progress toward
    /// _times, and Received is what gets sent back.
    /// </summary>
    public int Received;
    public int nowTimes;
    public DayTaskTable(TaskTable taskTable, string titleStr, int received)
    {
        m_id = taskTable.Id;
        m_Type = taskTable.Type;
        m_Times = taskTable.Times;
        m_Value = taskTable.Value;
        m_Exp = taskTable.Exp;
        m_titleStr = titleStr;
        Received = received;
    }
    /// <summary>
    /// The private setter discards any value, so this and the properties below stay as constructed.
    /// </summary>
    public int _id
    {
        get => m_id;
        private set { }
    }
    public int _type
    {
        get => m_Type;
        private set { }
    }
    public int _times
    {
        get => m_Times;
        private set { }
    }
    public int _value
    {
        get => m_Value;
        private set { }
    }
    public int _exp
    {
        get => m_Exp;
        private set { }
    }
    public string titleStr
    {
        get => m_titleStr;
        private set { }
    }
}

/// <summary>
/// 成就任务
/// </summary>
[System.Serializable]
public class AchievementGetTable
{
    int m_id;  //成就ID
    int m_values;   //Exp经验
    int m_times;  //成就次数
    int m_level;  //当前成就等级
    string m_titleStr;  //成就名称
    /// <summary>
    /// nowTimes is progress toward times, and received is the number of levels claimed.
    /// UpLevelTimes does not change received.
    /// </summary>
    public int nowTimes;
    public int received;
    public AchievementGetTable(AchievementTable table, AchievementLevelTable levelTable, string _titleStr, int _received)
    {
        m_id = table.Id;
        m_values = table.Value;
        m_level = levelTable.Id;
        // Picks the target column by the table's Type: 1 Turntable, 2 Compound, 3 Ads, 4 Invite. A
        // Type outside 1–4 leaves m_times at 0.
        switch (table.Type)
        {
            case 1:
                m_times = levelTable.Turntable;
                break;
            case 2:
                m_times = levelTable.Compound;
                break;
            case 3:
                m_times = levelTable.Ads;
                break;
            case 4:
                m_times = levelTable.Invite;
                break;
            default:
                break;
        }
        m_titleStr = _titleStr;
        received = _received;
    }
    public int id
    {
        get => m_id;
        private set { }
    }
    public int values
    {
        get => m_values;
        private set { }
    }
    public int times
    {
        get => m_times;
        private set { }
    }
    public int level
    {
        get => m_level;
        private set { }
    }
    public string titleStr
    {
        get => m_titleStr;
        private set { }
    }

    /// <summary>
    /// Moves to the next level and reloads the target and title from that level's row. Progress in
    /// nowTimes is left as it is.
    /// </summary>
    public void UpLevelTimes()
    {
        m_level++;
        // When no row exists for the new level, m_times and the title keep the previous level's
        // and only the level number moves on.
        AchievementLevelTable table = Singleton<TableManager>.Instance.GetTableById<AchievementLevelTable>(level);
        if (table != null)
        {
            // Here the column is chosen by id: 1 Turntable, 2 Compound, 3 Ads, 4 Invite. Any other
            // id keeps the old target but still gets a new title.
            switch (id)
            {
                case 1:
                    m_times = table.Turntable;
                    break;
                case 2:
                    m_times = table.Compound;
                    break;
                case 3:
                    m_times = table.Ads;
                    break;
                case 4:
                    m_times = table.Invite;
                    break;
                default:
                    break;
            }
            // Rebuilds the title through the TaskDataMgr singleton, so it uses the same wording as
            // the titles built at load.
            m_titleStr = SingleDataMgr<TaskDataMgr>.Instance.AchievementTitleStrById(id, table);
        }
    }
}

/// <summary>
/// 限时丰饶
/// </summary>
[System.Serializable]
public class AboundGetTable
{
    int m_id;  //成就ID
    int m_times;  //成就次数
    string m_titleStr;  //成就名称
    public int nowTimes;
    /// <summary>
    /// Claim counter, read by SendDayTskLig through the received property. That property is the
    /// only one in this class whose setter stores the value.
    /// </summary>
    int m_received;
    public AboundGetTable(int _id, int _times, string _titleStr, int _received = 0)
    {
        m_id = _id;
        m_times = _times;
        m_titleStr = _titleStr;
        m_received = _received;
    }
    public int id
    {
        get => m_id;
        private set { }
    }
    public int times
    {
        get => m_times;
        private set { }
    }
    public string titleStr
    {
        get => m_titleStr;
        private set { }
    }
    public int received
    {
        get => m_received;
        private set => m_received = value;
    }
    /// <summary>
    /// Only the goal with id 1 advances; the others return unchanged. For example, received 2
    /// becomes 3 and the target becomes 39, matching OnInit's Abonus + 36 rule, with the title
    /// rebuilt around the new target.
    /// </summary>
    public void UpLevelTimes()
    {
        if (m_id != 1) return;//只有id==1
        received++;
        m_times = 36 + received;
        m_titleStr = "解锁" + m_times + "级炮抽炮王";
    }
}
