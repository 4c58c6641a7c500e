/*
 * Holds the runtime world state as a singleton: the player, level data, monster and cannon actors
 * keyed by generated guids, tree actors and air-drop actors, and Action callbacks that announce
 * changes. ReceiveNetData must run first, because it creates the actor collections, initializes
 * TableManager and builds the level list and the player. InitData then moves to the player's saved
 * scene level, and setting CurLevelData rebuilds the monster groups before notifying. Cannons and
 * drops are created on demand and saved as JsonUtility strings sent through NetManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class WordManager : SingleDataMgr<WordManager>
{
    /// <summary>
    /// Invoked through Tools.Notify: the level when CurLevelData is set, the player when CurPlayer
    /// is set, trees after GenerateTreeActors, and a new drop actor in GenerateHbActor.
    /// </summary>
    public System.Action<LevelData> OnLevelChangeNotify;
    public System.Action<Player> OnPlayerChangeNotify;
    public System.Action<List<TreeActor>> OnTreeChangeNotify;
    public System.Action<DropHbActor> OnInitDropHbNotify;

    /// <summary>
    /// Holds one LevelData per GameLevelTable row, in table order; GetSceneLevelData searches it by
    /// Level.
    /// </summary>
    private List<LevelData> gameLevelDatas;
    private Player m_CurPlayer;
    public Player CurPlayer
    {
        get
        {
            return m_CurPlayer;
        }
        private set
        {
            m_CurPlayer = value;
            Tools.Notify(OnPlayerChangeNotify, m_CurPlayer);
        }
    }

    /// <summary>
    /// Monsters of the current level, keyed by guid. ReceiveNetData creates this dictionary, and a
    /// level change clears it before the new groups are added.
    /// </summary>
    Dictionary<int, Actor> curMonsterActors;
    public Dictionary<int, Actor> CurMonsterActorDics
    {
        get { return curMonsterActors; }
    }

    /// <summary>
    /// One inner list per found monster group, in level order; DeleteMonsterActor leaves these
    /// lists untouched.
    /// </summary>
    List<List<Actor>> curMonsterActorList;

    /// <summary>
    /// Stored as Actor so GetActorByGuId can search both dictionaries the same way.
    /// </summary>
    Dictionary<int, Actor> curCannonActors;

    List<CannonActor> m_CurCannonActors = new List<CannonActor>();
    public List<CannonActor> CurCannonActors
    {
        get {
            // Refills one shared list on every read, so a list obtained earlier changes with the
            // next read; the order follows dictionary enumeration.
            m_CurCannonActors.Clear();
            var enumerator = curCannonActors.GetEnumerator();
            while (enumerator.MoveNext())
            {
                m_CurCannonActors.Add(enumerator.Current.Value as CannonActor);
            }
            enumerator.Dispose();

            return m_CurCannonActors;
        }
    }

    List<DropHbActor> m_DropHbActors;

    /// <summary>
    /// Guid counter shared by monsters and cannons. It only increases, so each call hands out a new
    /// number, starting at 100001.
    /// </summary>
    private int GUIDSTART = 100000;

    private LevelData m_CurLevelData;
    public LevelData CurLevelData
    {
        get
        {
            return m_CurLevelData;
        }
        set
        {
            // Monster groups are rebuilt before listeners hear of the change. The value must not
            // be null, and ReceiveNetData must already have created the collections.
            m_CurLevelData = value;
            GenerateSceneMonsters(m_CurLevelData);

            Tools.Notify(OnLevelChangeNotify, m_CurLevelData);

        }
    }

    #region tree实例
    List<TreeActor> m_TreeActors = new List<TreeActor>();
    public List<TreeActor> CurTreeActors
    {
        get
        {
            return m_TreeActors;
        }
    }

    private LoadData m_LoadData;


    #endregion

    #region 初始化数据
    //初始化表格
    private void InitTable()
    {
        //关卡数值
        List<GameLevelTable> tables = Singleton<TableManager>.Instance.GetTables<GameLevelTable>();
        gameLevelDatas = new List<LevelData>(tables.Count);
        for (int i = 0; i < tables.Count; i++)
        {
            gameLevelDatas.Add(new LevelData(tables[i]));
        }
    }
    /// <summary>
    /// 接收网络数据
    /// </summary>
    public void ReceiveNetData(LoadData data)
    {
        // Every call replaces the monster, cannon and drop collections; tree actors and the guid
        // counter are kept.
        m_LoadData = data;
        curCannonActors = new Dictionary<int, Actor>();
        curMonsterActors = new Dictionary<int, Actor>();
        curMonsterActorList = new List<List<Actor>>();
        m_DropHbActors = new List<DropHbActor>();

        // TableManager must be initialized before InitTable reads GameLevelTable rows.
        Singleton<TableManager>.Instance.Init();
        InitTable();
        InitPlayerData();

    }
    public void InitData()
    {
        // Without a player, for example after ReceiveNetData got null, nothing is initialized and
        // the level stays.
        if (CurPlayer != null)
        {
            CurPlayer.Init();
            ChangeSeceneLevel(CurPlayer.SencenLv);
        }

    }
    //初始化玩家数值
    private void InitPlayerData()
    {
        if (m_LoadData == null)
            return;
        CurPlayer = new Player(m_LoadData.PlayerInfo);

    }
    #endregion
    private void AddMonsterList(int groupId)
    {
        List<Actor> actorLists = new List<Actor>();
        // A missing group is logged and appends no list, so later entries of curMonsterActorList
        // shift against levelData.MonsterGroup.
        MonsterGroupTable monsterGroupTable = Singleton<TableManager>.Instance.GetTableById<MonsterGroupTable>(groupId);
        if (monsterGroupTable == null)
        {
            Debug.LogError("怪物组表中找不到怪物组id:" + groupId);
            return ;
        }
        for (int i = 0; i < monsterGroupTable.MonsterGroup.Length; i++)
        {
            MonsterTable monster = Singleton<TableManager>.Instance.GetTableById<MonsterTable>(monsterGroupTable.MonsterGroup[i]);
            // A missing id is skipped but its group is kept: ids 5, 7, 9 with 7 missing give a
            // two-actor list, and no guid is spent on 7.
            if (monster == null)
            {
                Debug.LogError("怪物表中找不到怪物id:" + monsterGroupTable.MonsterGroup[i]);
                continue;
            }

            int guid = GenereateGuid();
            Debug.LogWarning("生成怪物guid:" + guid+" id->"+monster.Id);
            MonsterActor monsterActor = new MonsterActor(monster, guid);
            curMonsterActors.Add(guid, monsterActor);
            actorLists.Add(monsterActor);
        }

        curMonsterActorList.Add(actorLists);
    }
    /// <summary>
    /// 生成怪物
    /// </summary>
    /// <param name="levelData"></param>
    private void GenerateSceneMonsters(LevelData levelData)
    {
        // Both collections are emptied so the new groups replace the old ones instead of adding to
        // them.
        curMonsterActors.Clear();
        curMonsterActorList.Clear();
        for (int i = 0; i < levelData.MonsterGroup.Length; i++)
        {
            AddMonsterList(levelData.MonsterGroup[i]);
        }
    }

    /// <summary>
    /// 根据关卡索引获取关卡的数值
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private LevelData GetSceneLevelData(int level)
    {
        // Find returns the first entry with a matching Level, or null, which is then logged.
        LevelData levelData = gameLevelDatas.Find(a => a.Level == level);
        if (levelData == null)
        {
            Debug.LogError("场景表中找不到场景id:" + level);
        }
        return levelData;
    }
    /// <summary>
    /// 切换场景
    /// </summary>
    /// <param name="level"></param>
    public void ChangeSeceneLevel(int level)
    {
        // A level with no row is ignored and the current level stays.
        LevelData levelData = GetSceneLevelData(level);
        if (levelData == null)
            return;
        curMonsterActors.Clear();
        CurLevelData = levelData;

    }

    /// <summary>
    /// 获取某场景怪物组
    /// </summary>
    /// <returns></returns>
    public List<List<Actor>> GetCurSceneMosters()
    {
        return curMonsterActorList;
    }

    /// <summary>
    /// 删除怪物
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public bool DeleteMonsterActor(int guid)
    {
        // Returns true only when the guid existed; each outcome is logged in its own colour.
        if (curMonsterActors.ContainsKey(guid))
        {
            Tools.Debug(GlobalEnum.DebugColor.Green, "MonsterActor数据删除成功 guid:" + guid);
            return curMonsterActors.Remove(guid);
        }
        else
        {
           
            Tools.Debug(GlobalEnum.DebugColor.Red, "MonsterActor数据删除失败：不包含guid:" + guid);
            return false;
        }

    }
    /// <summary>
    /// 删除炮台
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public bool DeleteCannonActor(int guid)
    {
        if (curCannonActors.ContainsKey(guid))
        {
            return curCannonActors.Remove(guid);
        }
        else
        {
            return false;
        }

    }
    /// <summary>
    /// 生成一个等级的炮台
    /// </summary>
    /// <param name="lv"></param>
    public CannonActor GenerateCannon(int lv, int type, int gridIndex = 0)
    {
        // With no row for this level and type, the method returns null before any guid is spent.
        CannonTable table = GetCannonTableByLv(lv, type);
        if (table == null)
            return null;

        int guid = GenereateGuid();
        CannonActor actor = new CannonActor(table, guid);
        actor.ChangeCannon(lv, type);
        // The grid index defaults to 0; SavePlayerCannons skips cannons whose index is -1.
        actor.GridIndex = gridIndex;
        curCannonActors.Add(guid, actor);
        return actor;
    }
    /// <summary>
    /// 获得炮台表格
    /// </summary>
    /// <param name="Lv"></param>
    /// <returns></returns>
    public CannonTable GetCannonTableByLv(int Lv,int type)
    {

        List<CannonTable> cannonTables = Singleton<TableManager>.Instance.GetTables<CannonTable>();
        if (cannonTables != null && cannonTables.Count > 0)
        {
            // Returns the first row whose Level and Type both match, or null; an empty or missing
            // table also gives null.
            return cannonTables.Find(a => a.Level == Lv && a.Type == type);
        }
        return null;
    }

    /// <summary>
    /// 获取实例
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public T GetActorByGuId<T>(int guid) where T : Actor
    {
        // Monsters are searched first. A guid that is found but is not a T gives null through the
        // as cast, and the cannons are not checked.
        if (curMonsterActors.ContainsKey(guid))
        {
            return curMonsterActors[guid] as T;
        }
        else if (curCannonActors.ContainsKey(guid))
        {
            return curCannonActors[guid] as T;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 生成ID
    /// </summary>
    /// <returns></returns>
    private int GenereateGuid()
    {
        return ++GUIDSTART;
    }

    /// <summary>
    /// 初始化树实例
    /// </summary>
    /// <returns></returns>
    public List<TreeActor> GenerateTreeActors(List<TreeTable> treeTables)
    {
        // A null list returns null and leaves the current trees as they are.
        if (treeTables == null)
        {
            return null;
        }
        // Old actors are released before the list is refilled. The same list instance is kept, so
        // references taken from CurTreeActors stay current.
        for (int i = 0; i < m_TreeActors.Count; i++)
        {
            m_TreeActors[i].Release();
        }

        m_TreeActors.Clear();


        for (int i = 0; i < treeTables.Count; i++)
        {
            TreeActor actor = new TreeActor(treeTables[i],i);
            m_TreeActors.Add(actor);
        }
        Tools.Notify(OnTreeChangeNotify, m_TreeActors);
        return m_TreeActors;

    }

    /// <summary>
    /// 复活时重置tree实例数据
    /// </summary>
    public void ResetTreeActor() {
        for (int i = 0; i < m_TreeActors.Count; i++)
        {
            m_TreeActors[i].ResetActor();
        }
    }



    /// <summary>
    /// 空投表
    /// </summary>
    /// <returns></returns>
    public AirDropHBTable GenerateDropHbTable(int type = -1)
    {
        List<AirDropHBTable> datas = Singleton<TableManager>.Instance.GetTables<AirDropHBTable>();

        // With no table there is no drop; the random path reads rows 0 and 1.
        if (datas == null)
        {
            return null;
        }
        if (type != -1)
        {
            // Picks by one-based position: type 1 returns the first row, and 0 or a type past the
            // end throws ArgumentOutOfRangeException.
            return datas[type - 1];
        }


        // Rolls a multiple of 0.01 from 0 to 0.99. With probabilities 30 and 20, a roll above 0.50
        // gives no drop, up to 0.20 the second row, and otherwise the first.
        float num = Random.Range(0, 100) / 100.0f;
        float totalPro = (datas[0].probability + datas[1].probability) * 0.01f;
        if (num > totalPro)
        {
            return null;
        }

        if (num <= datas[1].probability * 0.01f)
        {
            return datas[1];
        }
        else
        {
            return datas[0];
        }

    }

    /// <summary>
    /// 增加空投
    /// </summary>
    /// <param name="actor"></param>
    public void AddDropHb(DropHbActor actor)
    {
        m_DropHbActors.Add(actor);
    }

    /// <summary>
    /// 删除空投
    /// </summary>
    /// <param name="actor"></param>
    public void DeleteDropHb(DropHbActor actor)
    {
        if (m_DropHbActors.Contains(actor))
        {
            m_DropHbActors.Remove(actor);
        }

    }



    /// <summary>
    /// 生成一个空投实例
    /// </summary>
    /// <param name="type"></param>
    public void GenerateHbActor(int type,int gridIndex)
    {
        // With no table (no drop rolled, or no drop table) no air drop is made.
        AirDropHBTable table = GenerateDropHbTable(type);
        if (table == null)
            return;
        DropHbActor actor = new DropHbActor(table, gridIndex);

        // Listeners are notified before the actor is added to m_DropHbActors.
        Tools.Notify(OnInitDropHbNotify, actor);

        AddDropHb(actor);
    }
    #region 获得奖励
    public void AddHbCount(int count)
    {
        // These reward methods forward to CurPlayer and need a player to exist.
        CurPlayer.AddBalances(count);
    }

    public void AddAds(int count)
    {
        CurPlayer.AddAds(count);
    }
    public void AddCombines(int times)
    {
        CurPlayer.AddCombines(times);
    }
    //获取炮台
    public void AddCannonCount(int count)
    {
        CurPlayer.AddCannonCount(count);
    }
    //广告获取炮台
    public void AddCannonCountByAd(int count)
    {
        // An ad reward raises both the general and the ad-specific cannon count by the same
        // amount.
        CurPlayer.AddCannonCount(count);
        CurPlayer.AddCannonCountByAd(count);
    }
    #endregion
    /// <summary>
    /// 玩家数据存储
    /// </summary>
    public void SavePlayerInfo()
    {
        Debug.Log("SavePlayerInfo ==>" + JsonUtility.ToJson(CurPlayer.PlayerInfo));
        Singleton<NetManager>.Instance.SendPlayerMsg(JsonUtility.ToJson(CurPlayer.PlayerInfo));


    }
    /// <summary>
    /// 炮台数据存储
    /// </summary>
    public void SavePlayerCannons()
    {
        CannonDatas cannonDatas = new CannonDatas();
        cannonDatas.Guid = this.CurPlayer.PlayerInfo.Guid;
        List<CannonDatas.CannonData> cannons = new List<CannonDatas.CannonData>();
        var enumerator = curCannonActors.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CannonActor cannon = enumerator.Current.Value as CannonActor;
            // Cannons at grid index -1 are left out; each kept cannon records its level, type and
            // grid index.
            if (cannon.GridIndex != -1)
            {
                cannons.Add(new CannonDatas.CannonData(cannon.LV, cannon.CannonType, cannon.GridIndex));
            }
        }
        cannonDatas.Cannons = cannons;
        List<CannonDatas.HbData> dropHbDatas = new List<CannonDatas.HbData>();
        for (int i = 0; i < m_DropHbActors.Count; i++)
        {
            DropHbActor hb = m_DropHbActors[i];

            // Each drop is saved by its table Type and grid index.
            CannonDatas.HbData data = new CannonDatas.HbData(hb.AirDropHBTable.Type, hb.GridIndex);
            dropHbDatas.Add(data);
        }
        cannonDatas.HbDatas = dropHbDatas;
        Debug.Log("SavePlayerCannons ==>" + JsonUtility.ToJson(cannonDatas));
        Singleton<NetManager>.Instance.SendCannonMsg(cannonDatas.Guid, JsonUtility.ToJson(cannonDatas));


    }

}
