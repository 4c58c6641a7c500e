/*
 * Runs one battle scene as a singleton. WordManager's level-change event rebuilds the level: it
 * loads the map and trees, creates the grids for the handle station and for the map, places the
 * map cannons and schedules monster waves on TimeMgr. Monsters and merged cannons report back
 * through entity events. Victory comes when WordManager holds no monster actors after a death, and
 * defeat comes from a monster's fail event; both paths cancel pending spawns, dispose entities and
 * open the account panel. Grid lists, the spawn-action list and m_NeedGuide are shared state
 * between these paths, and player data is saved whenever the app loses focus.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
public class BattleManager : Singleton<BattleManager>
{
    /// <summary>
    /// Holds every grid of the current level. The first arderGridslenght entries are station grids,
    /// with Ids 0..n-1 matching their positions, and the map cannon grids follow them.
    /// OnLevelChange replaces the list with a new one.
    /// </summary>
    private List<GridEntity> m_GridsEntitys = new List<GridEntity>();    //放置水果的网格
    /// <summary>
    /// Holds only the station grids, whether occupied or not; occupancy is read through CanDrop.
    /// CreateCannon's gridIndex indexes this list directly.
    /// </summary>
    private List<GridEntity> m_EmptyGridsEntitys = new List<GridEntity>(); //空闲的网格
    /// <summary>
    /// Counts the station grids. It is rebuilt by the station loop in OnLevelChange, gives the Id
    /// offset for map grids, and bounds the hit test in OutBoundary.
    /// </summary>
    private int m_arderGridslenght;
    public int arderGridslenght
    {
        get { return m_arderGridslenght; }
        private set { m_arderGridslenght = value; }
    }
    [SerializeField]
    private float m_BornInternal = 0.3f;

    /// <summary>
    /// When true, Update snaps the handle station to its anchor every frame.
    /// </summary>
    [Header("开启动态调整")]
    public bool AsyncMove;

    [SerializeField]    //当前场景地图
    private Transform m_mapRoot;
    [SerializeField]    //UI水果摆放位置的偏移量
    private Transform m_HandleStationAnchor;
    [SerializeField]    //怪物出生点
    private Transform m_MonsterBornTrans;
    [SerializeField]    //中间大炮
    private Transform m_MainCannonTrans;
    //当前场景的怪物
    private List<Entity> m_curMonsterEntitys = new List<Entity>();
    private Transform m_MonsterRoot;            //怪物生成的节点下
    private Transform m_GridRoot;               //水果生成的节点下
    private Transform m_CannonRoot;             //炮塔生成的节点下
    private Transform m_ButtleRoot;             //子弹生成的节点下
    private Transform m_EffectRoot;             //特效生成的节点下
    private Transform m_LevelRoot;              //金币钻石的root节点下
    private Transform m_DropHbRoot;             //底部红包生成的节点下

    [SerializeField]        //背景图
    private SpriteRenderer m_BgRenderer;
    //树图片
    private List<TreeItem> m_TreeItems;
    [SerializeField]        //范围Root节点
    private Transform[] m_BoundaryPos;      //左T 右B上面是起点分别要从这出来，终点顺时针是RT LB

    private SpriteRenderer m_GroundRenderer;
    private List<Entity> m_curCannonEntitys = new List<Entity>();
    /// <summary>
    /// Scratch list that is cleared and refilled on every RipeFruit call.
    /// </summary>
    private List<TreeActor> m_CanRipeActors = new List<TreeActor>(); //可以摘取的树
    private CannonEntity m_MainCannonEntity;    //大炮实体
    /// <summary>
    /// Holds every spawn action handed to TimeMgr, both group actions and per-monster actions, so
    /// ClearLevelObj can cancel the ones still pending.
    /// </summary>
    private List<Action> m_BorningQueue = new List<Action>();
    /// <summary>
    /// Id looked up in SpineTable for the defeat animation in GameFail.
    /// </summary>
    private const int GameFailSpineEffectId = 3;
    private ScreenGrayCamera m_GrayCamera;
    /// <summary>
    /// Invoked at the start of GameFail, before level objects are cleared; OnDestroy drops all
    /// subscribers.
    /// </summary>
    public Action OnGameFailNotify;
    public Action OnGameVictoryNotify;
    public Action<int> OnRandomCannonLevelChangeNotify;

    private InitLevelHelp initLevel; //地图上的初始元素
    private HandleStationHelp handleStation; //水果burket


    /// <summary>
    /// Needs m_mapRoot to have children named "TreeRoot" and "Ground". Each child of TreeRoot gets
    /// a TreeItem, in child order, and InitTree fills them in that order.
    /// </summary>
    private void Awake()
    {
        m_GridRoot = new GameObject("GridRoot").transform;
        m_GridRoot.SetParent(transform);

        m_MonsterRoot = new GameObject("MonsterRoot").transform;
        m_MonsterRoot.SetParent(transform);
        m_CannonRoot = new GameObject("CannonRoot").transform;
        Tools.SetParent(m_CannonRoot, transform);
        m_ButtleRoot = new GameObject("ButtleRoot").transform;
        m_ButtleRoot.SetParent(transform);
        m_EffectRoot = new GameObject("EffectRoot").transform;
        m_EffectRoot.SetParent(transform);
        var m_TreeRoot =  m_mapRoot.Find("TreeRoot");
        m_GroundRenderer = m_mapRoot.Find("Ground").GetComponent<SpriteRenderer>();
        m_TreeItems = new List<TreeItem>(m_TreeRoot.childCount);
        for (int i = 0; i < m_TreeRoot.childCount; i++)
        {
            m_TreeItems.Add(Tools.GetComponent<TreeItem>(m_TreeRoot.GetChild(i).gameObject));
        }
        // WordManager must be initialized before RandomCannonLevel runs on the next line, because
        // that method reads CurPlayer.CannonMax and cannon tables through it.
        SingleDataMgr<WordManager>.Instance.InitData();
        CurRandomCannonLevel = RandomCannonLevel();
        SingleDataMgr<OfflineDataMgr>.Instance.InitData();
        SingleDataMgr<OnlineDataMgr>.Instance.InitData();
        SingleDataMgr<TurntableDataMgr>.Instance.InitData();
        Singleton<UpAttackDataMgr>.Instance.InitData();
        SingleDataMgr<AD_CSJ_Manager>.Instance.InitData();
        // Subscribing comes last, so OnLevelChange cannot run before the roots, tree items and
        // managers above exist.
        RegisterEvents();
    }
    /// <summary>
    /// The guide decision is made inside the SelectTreePanel open callback, not directly in Start.
    /// </summary>
    private void Start()
    {
        //播放背景音乐
        Singleton<AudioMgr>.Instance.Play("Audios/bgm", true, 1f, null);

        GlobalGameData.ResetSingleton = true;
        SelectTreePanel selectTreePanel = Singleton<UIManager>.Instance.GetPanel<SelectTreePanel>();
        selectTreePanel.InitData("");
        selectTreePanel.Open(() =>
        {
            // A GuideState of 0 means the guide has not been finished. m_NeedGuide set here is
            // later read by OnLevelChange, which skips monster spawning, and by OpenAccountPanel.
            if (SingleDataMgr<WordManager>.Instance.CurPlayer.GuideState == 0)
            {
                m_NeedGuide = true;
                SingleDataMgr<GuideMgr>.Instance.InitData();
                // Finishing the guide clears the flag and stores GuideState 1, so later sessions
                // take the else branch.
                SingleDataMgr<GuideMgr>.Instance.OnGuideFinishFNotify += () =>
                {
                    m_NeedGuide = false;
                    SingleDataMgr<WordManager>.Instance.CurPlayer.GuideState = 1;
                };
                SingleDataMgr<GuideMgr>.Instance.GuideStep(1);
                MaskPanel maskPanel = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
                maskPanel.InitData("");
                maskPanel.Open(null);
                GuidePanel guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
                guidePanel.InitData(maskPanel);
                guidePanel.Open(null);
            }
            else
            {
                m_NeedGuide = false;
            }
        });
        m_GrayCamera = Tools.GetComponent<ScreenGrayCamera>(Camera.main.gameObject);

        int offlineGold = SingleDataMgr<OfflineDataMgr>.Instance.GetOfflineGold();
        // The offline reward panel opens only for a positive amount; zero or negative shows
        // nothing.
        if (offlineGold > 0)
        {
            var offineGoldPanel = Singleton<UIManager>.Instance.GetPanel<OfflinePanel>();
            offineGoldPanel.InitData(offlineGold);
            offineGoldPanel.Open(null);
        }
    }
    /// <summary>
    /// Lists are cleared, WordManager handlers removed and public delegates nulled, so no outside
    /// listener or singleton keeps calling into a destroyed manager. ResetSingleton goes back to
    /// false, undoing the value set in Start.
    /// </summary>
    protected override void OnDestroy()
    {
        GlobalGameData.ResetSingleton = false;
        m_curMonsterEntitys.Clear();
        m_curCannonEntitys.Clear();
        m_BorningQueue.Clear();
        UnRegisterEvents();
        OnGameFailNotify = null;
        OnGameVictoryNotify = null;
        OnRandomCannonLevelChangeNotify = null;
        Resources.UnloadUnusedAssets(); //清空资源
        base.OnDestroy();
    }

    #region 事件注册
    /// <summary>
    /// WordManager is a shared singleton, so every handler added here must be removed in
    /// UnRegisterEvents.
    /// </summary>
    private void RegisterEvents()
    {
        SingleDataMgr<WordManager>.Instance.OnLevelChangeNotify += OnLevelChange;
        SingleDataMgr<WordManager>.Instance.OnInitDropHbNotify += OnInitDropHb;
    }
    private void UnRegisterEvents()
    {
        SingleDataMgr<WordManager>.Instance.OnLevelChangeNotify -= OnLevelChange;
        SingleDataMgr<WordManager>.Instance.OnInitDropHbNotify -= OnInitDropHb;
    }
    #endregion

    #region LevelMethod

    /// <summary>
    /// Binds tree actors to scene TreeItems. If WordManager returns null or an empty list, the
    /// current trees stay as they are. Otherwise every item is hidden first and the first
    /// lists.Count items are filled, which assumes there are no more actors than TreeItems.
    /// </summary>
    private void InitTree()
    {
        List<TreeActor> lists=SingleDataMgr<WordManager>.Instance.GenerateTreeActors(SingleDataMgr<SelectTreeDataMgr>.Instance.SelectTreeDataList);
        if (lists==null||lists.Count==0)
        {
            return;

        }
        for(int i = 0; i < m_TreeItems.Count; i++)
        {
            m_TreeItems[i].Show(false);
        }
        for(int i = 0; i < lists.Count; i++)
        {
            
            m_TreeItems[i].SetData(lists[i],i);
            
        }
    }
    /// <summary>
    /// 结果成熟的水果
    /// </summary>
    public void RipeFruit()
    {
        // Gathers every tree whose CanRipe is true and ripens one fruit on a randomly chosen one.
        // It shows a tip and stops when no tree can ripen or when no station grid can take a
        // fruit.
        TipPanel tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
        List<TreeActor> treeActors = SingleDataMgr<WordManager>.Instance.CurTreeActors;
        m_CanRipeActors.Clear();
        for (int i = 0; i < treeActors.Count; i++)
        {
            TreeActor treeActor = treeActors[i];
            if (treeActor.CanRipe())
            {
                m_CanRipeActors.Add(treeActor);
            }
        }
        if (m_CanRipeActors.Count == 0)  //没有可以成熟的果子
        {
            tipPanel.InitData("所有树没有果子成熟！");
            tipPanel.Open(null);
            return;
        }
        if (CannonGridFullUp())
        {
            tipPanel.InitData("请拖动合成或者使用水果！");
            tipPanel.Open(null);
            return;
        }
        // The int overload of Random.Range excludes the upper bound. With 3 eligible trees it
        // returns 0, 1 or 2.
        m_CanRipeActors[UnityEngine.Random.Range(0, m_CanRipeActors.Count)].RipeFurit();
    }
    /// <summary>
    /// 移除树木自动成熟的监听
    /// </summary>
    private void RemoveAutoTreeRipeEvent()
    {
    }
    /// <summary>
    /// 树木成熟
    /// </summary>
    private void AutoTreeRipe()
    {
        // Asks each tree for up to three fruits in a row. The inner loop stops at the first
        // RipeFurit that returns false, and the outer loop stops once the station is full. A full
        // station also short-circuits the inner condition, so RipeFurit is not called again.
        List<TreeActor> treeActors = SingleDataMgr<WordManager>.Instance.CurTreeActors;
        for (int i = 0; i < treeActors.Count; i++)
        {
            var treeActor = treeActors[i];
            if (CannonGridFullUp())
            {
                break;
            }
            for (int j = 0; j < 3; j++)
            {
                if (!CannonGridFullUp() && treeActor.RipeFurit() == false)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 设置背景信息
    /// </summary>
    /// <param name="levelData"></param>
    private void InitBg(LevelData levelData)
    {

        // Each renderer is optional. The ground is set to sorting order 1 on every level load.
        if (m_BgRenderer != null)
        {
            m_BgRenderer.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(levelData.BgPath, AssetType.Atlas);

        }
        if (m_GroundRenderer != null)
        {
            m_GroundRenderer.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(levelData.GroundPath, AssetType.Atlas);
            m_GroundRenderer.sortingOrder = 1;
        }
    }
    /// <summary>
    /// 刷新怪物
    /// </summary>
    /// <param name="levelData"></param>
    private void InitMonsters(LevelData levelData)
    {
        // Schedules monster groups. Group 0 runs at GroupInternal. Group i > 0 runs at
        // GroupInternal*(i+1) plus MonsterInternal times the summed sizes of groups 1..i; group
        // 0's size is never added. When a group runs, its j-th monster is scheduled
        // MonsterInternal*(j+1) later. Example with GroupInternal 2, MonsterInternal 0.5 and sizes
        // [3,4,2]: group 0 runs at 2 and its monsters at 2.5, 3 and 3.5; group 1 runs at 4+2=6;
        // group 2 runs at 6+3=9.
        m_BorningQueue.Clear();
        List<List<Actor>> actors = SingleDataMgr<WordManager>.Instance.GetCurSceneMosters();
        // A null result schedules nothing, and the queue stays empty after the Clear above.
        if (actors == null)
        {
            return;
        }
        float time = 0;

        for (int i = 0; i < actors.Count; i++)
        {
            // curList is declared inside the loop, so each closure captures its own group.
            List<Actor> curList = actors[i];
            Action ac = () =>
            {
                if (curList != null)
                {
                    for (int j = 0; j < curList.Count; j++)
                    {
                        // monsterActor is also a per-iteration local, so each spawn closure
                        // creates its own monster.
                        MonsterActor monsterActor = curList[j] as MonsterActor;

                        Action fac = () =>
                        {
                            SpineMonsterEntity monsterEntity = Singleton<PoolManager>.Instance.GetEntity<SpineMonsterEntity>(monsterActor.Path);
                            if (monsterEntity != null)
                            {
                                // Reads initLevel when the task fires, so it spawns at the start
                                // point of whatever map is loaded at that time.
                                monsterEntity.InitData(monsterActor, m_MonsterRoot, initLevel.monsterStartPos.position);
                                // Both handlers are removed again in OnMonsterEntityDestory.
                                monsterEntity.OnEntityDieNotify += OnMonsterEntityDestory;
                                monsterEntity.OnGameFailNotify += GameFail;  //游戏失败方法
                                m_curMonsterEntitys.Add(monsterEntity);
                            }
                        };
                        // Per-monster actions are queued as well, so a level clear also cancels
                        // monsters whose group already ran but who have not spawned yet.
                        m_BorningQueue.Add(fac);
                        Singleton<TimeMgr>.Instance.AddTask(levelData.MonsterInternal * (j + 1), false, fac);

                    }
                }
            };
            m_BorningQueue.Add(ac);
            if(i==0)
            {
                // Group 0 does not take part in the accumulated time.
                Singleton<TimeMgr>.Instance.AddTask(levelData.GroupInternal, false, ac);
            }
            else
            {
                for (int j = 0; j < actors[i].Count; j++)
                {
                    time += levelData.MonsterInternal;
                }
                float resTime = levelData.GroupInternal * (i+1) + time;
                Singleton<TimeMgr>.Instance.AddTask(resTime, false,ac);
            }
        }
    }
    /// <summary>
    /// Every assignment invokes OnRandomCannonLevelChangeNotify with the new value, even when the
    /// value is unchanged.
    /// </summary>
    public int CurRandomCannonLevel
    {
        get { return m_CurRandomCannonLevel; }
        private set
        {
            m_CurRandomCannonLevel = value;
            Tools.Notify(OnRandomCannonLevelChangeNotify, value);
        }
    }
    /// <summary>
    /// Picks a level from the RandomLevel list ("1,2,3") of the table row for the highest unlocked
    /// normal cannon. Falls back to 1 when there is no row.
    /// </summary>
    private int RandomCannonLevel()
    {
        CannonTable cannonTable = SingleDataMgr<WordManager>.Instance.GetCannonTableByLv(SingleDataMgr<WordManager>.Instance.CurPlayer.CannonMax, 1);
        if (cannonTable != null)
        {
            string[] levels = cannonTable.RandomLevel.Split(',');
            int count = levels.Length;
            int randomRange = UnityEngine.Random.Range(0, count);
            // int.Parse throws on an entry that is not a number; a trailing comma, as in "1,2,",
            // yields an empty last entry. Example: "1,2,3" gives count 3, and a roll of 1 returns
            // 2.
            return int.Parse(levels[randomRange]);
        }
        return 1;
    }
    private int m_CurRandomCannonLevel;
    /// <summary>
    /// Rebuilds the whole level. It resets the grid state, returns the old map to the pool,
    /// destroys old grids, opens the main UI, sets up trees, background and map, schedules monsters
    /// unless the guide is active, and then creates the station grids, the map grids with their
    /// cannons, and the guide's starter cannons. A null levelData is ignored.
    /// </summary>
    private void OnLevelChange(LevelData levelData)
    {
        if (levelData == null)
        {
            return;
        }
        // GameFail and GameVictory call ActiveEvent with true.
        Singleton<UIManager>.Instance.ActiveEvent(false);
        m_curMonsterEntitys.Clear();
        m_EmptyGridsEntitys.Clear();
        m_GridsEntitys.Clear();
        // Reset here and counted up again by the station loop below.
        arderGridslenght = 0;
        if (initLevel != null)
        {
            initLevel.gameObject.SetActive(false);
            // Returns the previous map to the pool before the new one is fetched.
            Singleton<PoolManager>.Instance.DisposeEntity(initLevel, true);
        }
        if (m_GridRoot.childCount > 0)
        {
            // GameObject.Destroy is deferred until the end of the frame, so childCount and the
            // child indices stay stable while this loop runs.
            for (int i = 0; i < m_GridRoot.childCount; i++)
            {
                GameObject.Destroy(m_GridRoot.GetChild(i).gameObject);
            }
        }


        SenceMainUiPanel senceMainUiPanel = Singleton<UIManager>.Instance.GetPanel<SenceMainUiPanel>();
        senceMainUiPanel.InitData("");
        senceMainUiPanel.Open(null);


        InitTree();

        //设置背景图片
        InitBg(levelData);
        // The pooled map supplies monsterStartPos and cannonTrans, which are used below and by the
        // spawn actions.
        initLevel = Singleton<PoolManager>.Instance.GetEntity<InitLevelHelp>(levelData.Map);
        initLevel.InitData(levelData, m_mapRoot);
        // In guide mode no monsters are scheduled here.
        if (!m_NeedGuide)
        {
            InitMonsters(levelData);
        }
        //初始化水果bucket

        //生成几个空的水果方格
        m_GridsEntitys = new List<GridEntity>();

        // The size is read once from the first station child's SuperObject, converting its width
        // and height with a 0.01 factor. Example: 128 by 100 gives 1.28 by 1.0, and that size is
        // applied to every grid.
        float gridWidth = 0;
        float gridHeight = 0;
        handleStation = Singleton<PoolManager>.Instance.GetEntity<HandleStationHelp>("Prefabs/HandleStation/HandleStation");
        //设置水果的bucket
        handleStation.InitData("Prefabs/HandleStation/HandleStation", initLevel.transform);
        handleStation.transform.position = m_HandleStationAnchor.position;
        for (int f = 0; f < handleStation.gridParent.childCount; f++)
        {
            // The size is re-read only while one of the values is still zero.
            if (gridWidth == 0 || gridHeight == 0)
            {
                var superObject = handleStation.gridParent.GetChild(0).GetComponentInChildren<SuperTiled2Unity.SuperObject>();
                gridWidth = superObject.m_Width * 0.01f;
                gridHeight = superObject.m_Height * 0.01f;
            }
            Transform t = handleStation.gridParent.GetChild(f);
            SpriteRenderer render = t.GetComponentInChildren<SpriteRenderer>();
            render.sortingLayerName = GlobalEnum.EntityLayer.BackGround.ToString();
            render.sortingOrder = 1;
            GridEntity gridEntity = Singleton<PoolManager>.Instance.GetEntity<GridEntity>("Prefabs/Game/BattleGrid");
            gridEntity.name = f.ToString();
            // Station grid Ids equal their loop index, so Index, list position and CreateCannon's
            // gridIndex all agree.
            GridActor gridActor = new GridActor(new BaseTable { Id = f }, 0);
            gridEntity.InitData(gridActor, m_GridRoot, handleStation.GetCannonPos(t.position));
            gridEntity.SetGridSize(gridWidth, gridHeight);
            arderGridslenght++;
            m_GridsEntitys.Add(gridEntity);
            m_EmptyGridsEntitys.Add(gridEntity);
        }

        // Map grids take Ids after the station grids; with 6 station grids and 3 map spots they
        // get 6, 7 and 8. They are not added to m_EmptyGridsEntitys, so CannonGridFullUp and
        // CreateCannon never pick them.
        for (int c = 0; c < initLevel.cannonTrans.childCount; c++)
        {
            Transform t = initLevel.cannonTrans.GetChild(c);
            GridEntity gridEntity = Singleton<PoolManager>.Instance.GetEntity<GridEntity>("Prefabs/Game/BattleGrid");
            gridEntity.name = (arderGridslenght + c).ToString();
            GridActor gridActor = new GridActor(new BaseTable() { Id = arderGridslenght + c }, 0);
            gridEntity.InitData(gridActor, m_GridRoot, initLevel.GetCannonPos(t.position));
            gridEntity.SetGridSize(gridWidth, gridHeight);
            m_GridsEntitys.Add(gridEntity);
            GenerateMapCannonEntity(m_CannonRoot, gridEntity);

        }
        // The guide places two fixed starter cannons in station grids 2 and 1, then opens the mask
        // and guide panels and moves to guide step 10.
        if (m_NeedGuide)  //需要引导
        {
            CreateCannon(1, 1, 2);
            CreateCannon(2, 5, 1);

            MaskPanel maskPanel = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
            maskPanel.InitData("");
            maskPanel.Open(null);
            GuidePanel guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
            guidePanel.InitData(maskPanel);
            guidePanel.Open(null);
            SingleDataMgr<GuideMgr>.Instance.GuideStep(10);
        }
    }
    /// <summary>
    /// Each map grid gets a level 1, type 16 cannon bound to it, raised 0.63 and scaled to 0.9.
    /// Unlike GenerateCannonEntity, no level-up or death handlers are attached. It is still
    /// tracked, so ClearLevelObj disposes it.
    /// </summary>
    private void GenerateMapCannonEntity(Transform parent, GridEntity grid)
    {
        CannonActor cannonActor = SingleDataMgr<WordManager>.Instance.GenerateCannon(1, 16, grid.Index);
        CannonEntity entity = CannonEntity.GenerateCannonEntity(cannonActor);
        grid.SetCannonEntity(entity);
        entity.name = grid.Index + "_Cannon";
        entity.InitData(cannonActor, parent, Vector3.zero);
        entity.LocalPosition += new Vector3(0, 0.63f, 0);
        entity.LocalScale = Vector3.one * 0.9f;
        m_curCannonEntitys.Add(entity);
    }
    /// <summary>
    /// 生成大炮实体
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="parent"></param>
    /// <param name="isMain"></param>
    /// <returns></returns>
    private CannonEntity GenerateCannonEntity(CannonActor actor, Transform parent, bool isMain = false)
    {
        CannonEntity entity = CannonEntity.GenerateCannonEntity(actor);
        entity.InitData(actor, parent, Vector3.zero);
        // Level-up handling is left off only for the main cannon. Every cannon gets the death
        // handler and is tracked for ClearLevelObj.
        if (!isMain)
        {
            entity.OnCannonLevelUpNotify += OnCannonLevelUp;
        }
        entity.OnEntityDieNotify += OnCannonEntityDestory;
        m_curCannonEntitys.Add(entity);
        return entity;
    }
    /// <summary>
    /// Builds a cannon entity only to read its sprite, and returns null if the factory gives none.
    /// </summary>
    private Sprite GenerateCannonSprite(CannonTable table)
    {
        CannonEntity entity = CannonEntity.GenerateCannonEntity(new CannonActor(table));
        if (entity != null)
        {
            return entity.Sprite;
        }
        return null;
    }
    /// <summary>
    /// Kills the actor behind the current main cannon, found by Guid, then generates a new type -1
    /// cannon of the given level at index 0 under the main cannon anchor.
    /// </summary>
    private void UpdataMianCannon(int lv)
    {
        if (m_MainCannonEntity != null)
        {
            CannonActor actor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<CannonActor>(m_MainCannonEntity.Guid);
            if (actor != null)
            {
                actor.Dead();
            }
        }
        CannonActor cannonActor = SingleDataMgr<WordManager>.Instance.GenerateCannon(lv, -1, 0);
        if (cannonActor != null)
        {
            m_MainCannonEntity = GenerateCannonEntity(cannonActor, m_MainCannonTrans, true);
        }
    }
    /// <summary>
    /// Stops tracking the merged entity and builds a new one for the same actor, looked up by Guid.
    /// If the actor is gone, nothing is counted. Example: CannonMax 4 and a merge to level 5 raise
    /// CannonMax to 5 and rebuild the main cannon at level 5; every merge that finds its actor adds
    /// one combine.
    /// </summary>
    private void OnCannonLevelUp(CannonEntity entity)
    {
        m_curCannonEntitys.Remove(entity);
        CannonActor actor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<CannonActor>(entity.Guid);
        if (actor == null)
        {
            return;
        }
        GenerateCannonEntity(actor, m_CannonRoot);
        if (actor.LV > SingleDataMgr<WordManager>.Instance.CurPlayer.CannonMax)
        {
            SingleDataMgr<WordManager>.Instance.CurPlayer.CannonMax = actor.LV;
            UpdataMianCannon(SingleDataMgr<WordManager>.Instance.CurPlayer.CannonMax);
        }
        SingleDataMgr<WordManager>.Instance.AddCombines(1);

    }

    /// <summary>
    /// 清空当前场景物体
    /// </summary>
    public void ClearLevelObj()
    {
        // Pending spawn tasks are cancelled first, so no monster appears while the lists below are
        // being emptied.
        for (int i = 0; i < m_BorningQueue.Count; i++)
        {
            Action action = m_BorningQueue[i];
            if (Singleton<TimeMgr>.Instance.ContainsTask(action))
            {
                if (!Singleton<TimeMgr>.Instance.RemoveTask(action))
                {
                    Debug.LogWarning("删除任务失败---");
                }
            }
        }

        for (int i = 0; i < m_curMonsterEntitys.Count; i++)
        {
            Entity entity = m_curMonsterEntitys[i];
            int guid = entity.Guid;
            // An entity goes back to the pool only when WordManager actually deleted its actor;
            // the lists are cleared afterwards either way.
            if (SingleDataMgr<WordManager>.Instance.DeleteMonsterActor(guid))
            {
                Singleton<PoolManager>.Instance.DisposeEntity(entity, false);
            }

        }
        for (int i = 0; i < m_curCannonEntitys.Count; i++)
        {
            // Every add to this list is a CannonEntity, so the as-cast yields a non-null entity
            // here.
            var entity = m_curCannonEntitys[i] as CannonEntity;
            int guid = entity.Guid;
            if (SingleDataMgr<WordManager>.Instance.DeleteCannonActor(guid))
            {
                Singleton<PoolManager>.Instance.DisposeEntity(entity, false);
            }

        }
        m_curMonsterEntitys.Clear();
        m_BorningQueue.Clear();
        m_curCannonEntitys.Clear();
        Singleton<UIManager>.Instance.GetPanel<SenceMainUiPanel>().Close(null);
    }
    /// <summary>
    /// Triggered by any spawned monster's fail event. It notifies listeners, clears the level and
    /// resets trees. When the map's crystal finishes its Fail animation, it grays the screen and
    /// plays the defeat spine. The spine's FailEvent opens the account panel and restores the
    /// camera, and the spine's end callback returns it to the pool.
    /// </summary>
    private void GameFail()
    {
        Singleton<UIManager>.Instance.ActiveEvent(true);
        Tools.Notify(OnGameFailNotify);
        ClearLevelObj();
        SingleDataMgr<WordManager>.Instance.ResetTreeActor();
        RemoveAutoTreeRipeEvent();
        initLevel.DisposeCrystal(GlobalEnum.AniState.Fail, () =>
        {
            // The gray camera component is fetched again from the current main camera instead of
            // reusing the one found in Start.
            m_GrayCamera = Tools.GetComponent<ScreenGrayCamera>(Camera.main.gameObject);
            m_GrayCamera.GrayCamera(2, 0.7f, 0.4f);
            SpineTable spineTable = Singleton<TableManager>.Instance.GetTableById<SpineTable>(GameFailSpineEffectId);
            SceneSpineEntity sceneSpineEntity = Singleton<PoolManager>.Instance.GetEntity<SceneSpineEntity>(spineTable.Path);
            sceneSpineEntity.InitData(spineTable.Path, m_EffectRoot, false, GlobalEnum.Layer.UI2D);
            sceneSpineEntity.PlayAnim(GlobalEnum.AniState.Idle, spineTable.Loop, () =>
            {
                Singleton<PoolManager>.Instance.DisposeEntity(sceneSpineEntity, false);
            }, (e) =>
            {
                OpenAccountPanel(false);
                m_GrayCamera.ResetCamera();
            }, GlobalEnum.SpineEvent.FailEvent);
        });

    }
    /// <summary>
    /// Same teardown as GameFail, but the crystal plays Idle and a particle effect is shown. The
    /// account panel opens only after the particle finishes playing.
    /// </summary>
    private void GameVictory()
    {
        Singleton<UIManager>.Instance.ActiveEvent(true);
        Tools.Notify(OnGameVictoryNotify);
        ClearLevelObj();
        SingleDataMgr<WordManager>.Instance.ResetTreeActor();
        RemoveAutoTreeRipeEvent();
        initLevel.DisposeCrystal(GlobalEnum.AniState.Idle, () =>
        {
            EffectTable effectTable = Singleton<TableManager>.Instance.GetTableById<EffectTable>(5);
            ParticleEffectEntity particleEffectEntity = Singleton<PoolManager>.Instance.GetEntity<ParticleEffectEntity>(effectTable.Path);
            particleEffectEntity.InitEffect(effectTable.Path, m_EffectRoot, false, 0, effectTable.Loop);
            particleEffectEntity.PlayAnim(() =>
            {
                OpenAccountPanel(true);
            });
        });
    }
    public void OpenAccountPanel(bool isSuccess)
    {
        // The result is written into CurLevelData before that object is handed to the panel.
        SingleDataMgr<WordManager>.Instance.CurLevelData.SetLevelSuccess(isSuccess);
        AccountPanel accountPanel = Singleton<UIManager>.Instance.GetPanel<AccountPanel>();
        accountPanel.InitData(SingleDataMgr<WordManager>.Instance.CurLevelData);
        accountPanel.Open(() =>
       {
           // In guide mode the mask and guide panels are reopened after the account panel, and the
           // guide moves to step 14 once they are open.
           if (m_NeedGuide)  //需要引导
           {
               MaskPanel maskPanel = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
               maskPanel.InitData("");
               maskPanel.Open(null);
               GuidePanel guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
               guidePanel.InitData(maskPanel);
               guidePanel.Open(() =>
               {
                   SingleDataMgr<GuideMgr>.Instance.GuideStep(14);
               });
           }

       });

    }
    /// <summary>
    /// Handles a monster death. It removes both handlers, stops tracking the monster and deletes
    /// its actor. Victory is declared only when that deletion succeeds and WordManager's monster
    /// dictionary is then empty; for example, the last tracked monster dies and the count goes from
    /// 1 to 0.
    /// </summary>
    private void OnMonsterEntityDestory(Entity entity)
    {
        int guid = entity.Guid;

        //取消监听
        if (entity is MonsterEntity monster)
        {
            monster.OnEntityDieNotify -= OnMonsterEntityDestory;
            monster.OnGameFailNotify -= GameFail;   //游戏失败方法
        }
        if (m_curMonsterEntitys.Contains(entity))
        {
            m_curMonsterEntitys.Remove(entity);
            if (SingleDataMgr<WordManager>.Instance.DeleteMonsterActor(guid))
            {
                if (SingleDataMgr<WordManager>.Instance.CurMonsterActorDics.Count == 0)
                {
                    GameVictory();
                    Tools.Debug(GlobalEnum.DebugColor.Green,
                        "==========================================>关卡升级了：" + SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv);
                }
            }

            Tools.Debug(GlobalEnum.DebugColor.Green, "---------------死亡Guid---------->" + guid);
        }
        else
        {
            Tools.Debug(GlobalEnum.DebugColor.Red, "死亡没有删除entity：" + guid);
        }
    }
    private void OnCannonEntityDestory(Entity entity)
    {
        if (entity is CannonEntity cannon)
        {
            cannon.OnCannonLevelUpNotify -= OnCannonLevelUp;
            cannon.OnEntityDieNotify -= OnCannonEntityDestory;
        }
        if (m_curCannonEntitys.Contains(entity))
        {
            m_curCannonEntitys.Remove(entity);
        }
    }
    /// <summary>
    /// Looks only at station grids. It returns true when none can take a drop, including when the
    /// list is empty before the first level.
    /// </summary>
    public bool CannonGridFullUp()
    {
        for (int i = 0; i < m_EmptyGridsEntitys.Count; i++)
        {
            if (m_EmptyGridsEntitys[i].CanDrop)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Places a new cannon in a station grid and returns it, or returns null. A gridIndex of -1
    /// picks a random free station grid; any other value indexes m_EmptyGridsEntitys directly and
    /// must be within 0..arderGridslenght-1. It returns null when the station is full or the chosen
    /// grid is occupied.
    /// </summary>
    public CannonEntity CreateCannon(int cannonLv, int type, int gridIndex = -1)
    {
        if (CannonGridFullUp())
        {
            TipPanel tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
            tipPanel.InitData("位置已满，请使用或合成!");
            tipPanel.Open(null);
            return null;
        }
        List<GridEntity> resGrids = new List<GridEntity>();
        GridEntity entity = null;
        if (gridIndex == -1)
        {
            for (int i = 0; i < m_EmptyGridsEntitys.Count; i++)
            {
                var grid = m_EmptyGridsEntitys[i];
                if (grid.CanDrop)
                {
                    resGrids.Add(grid);
                }
            }
            // The full check above guarantees at least one candidate. gridIndex is reused here as
            // a position within resGrids, not as a station index.
            gridIndex = UnityEngine.Random.Range(0, resGrids.Count);
            entity = resGrids[gridIndex];
        }
        else
        {
            entity = m_EmptyGridsEntitys[gridIndex];
            if (entity.CanDrop == false)
            {
                Debug.LogError("指定位置 已经有水果了 不能再生成了。");
                return null;
            }
        }
        // The actor records the grid's Index, which for station grids equals its list position.
        var actor = SingleDataMgr<WordManager>.Instance.GenerateCannon(cannonLv, type, entity.Index);
        var cannonEntity = GenerateCannonEntity(actor, m_CannonRoot);
        entity.SetCannonEntity(cannonEntity);
        cannonEntity.name = entity.Index + "_Cannon";
        return cannonEntity;
    }


    private void Update()
    {
        // Needs handleStation, which exists only after the first OnLevelChange.
        if (AsyncMove)
        {
            handleStation.transform.position = m_HandleStationAnchor.position;
        }
        // Key shortcuts: R creates a level 5, type 15 cannon; A calls ChangeEnegy(0); H opens the
        // account panel as a success for level table 30001; P resets the tree actors.
        if (Input.GetKeyDown(KeyCode.R))
        {
            CreateCannon(5, 15);
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            SingleDataMgr<WordManager>.Instance.CurPlayer.ChangeEnegy(0);
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            AccountPanel accountPanel = Singleton<UIManager>.Instance.GetPanel<AccountPanel>();
            LevelData a = new LevelData(Singleton<TableManager>.Instance.GetTableById<GameLevelTable>(30001));
            a.SetLevelSuccess(true);
            accountPanel.InitData(a);
            accountPanel.Open(null);
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            SingleDataMgr<WordManager>.Instance.ResetTreeActor();
        }
    }



    /// <summary>
    /// 生成空白格子上的大炮
    /// </summary>
    public void GenerateEmptyGridCannon(GridEntity entity)
    {
        //生成以解锁最高大炮等级为参考的大炮
        var actor = SingleDataMgr<WordManager>.Instance.GenerateCannon(CurRandomCannonLevel, 1, entity.Index);
        // Only a successful generation rerolls the next level, which also notifies
        // OnRandomCannonLevelChangeNotify.
        if (actor != null)
        {
            GenerateCannonEntity(actor, m_CannonRoot);
            CurRandomCannonLevel = RandomCannonLevel();
        }

    }

    #endregion

    #region 界面数据显示
    /// <summary>
    /// 获取当前场景上的怪物
    /// </summary>
    /// <returns></returns>
    public List<Entity> GetCurSceneMonsters()
    {
        // Returns the live list, not a copy, so callers see later changes and can alter the
        // manager's tracking.
        return m_curMonsterEntitys;
    }
    public List<Entity> GetCurSceneCannons()
    {
        return m_curCannonEntitys;
    }
    /// <summary>
    /// 获取子弹调试根节点
    /// </summary>
    /// <returns></returns>
    public Transform GetButtleRootTrans()
    {
        return m_ButtleRoot;
    }
    /// <summary>
    /// 获取特效父节点
    /// </summary>
    /// <returns></returns>
    public Transform GetEffectRootTrans()
    {
        return m_EffectRoot;
    }
    /// <summary>
    /// 获取血量金币掉落物品的根节点
    /// </summary>
    /// <returns></returns>
    public Transform GetLevelRootTrans()
    {
        return m_LevelRoot;
    }
    public Transform GetDropHbRootTrans()
    {
        return m_DropHbRoot;
    }
    #endregion


    #region 格子
    public List<GridEntity> GetGrids()
    {
        return m_GridsEntitys;
    }
    public List<GridEntity> EmptyGrids()
    {

        return m_EmptyGridsEntitys;
    }
    /// <summary>
    /// Unlike CannonGridFullUp, this scans every grid, map grids included, and keeps those whose
    /// CanDrop is true.
    /// </summary>
    public List<GridEntity> GetEmptyGrids()
    {
        List<GridEntity> grids = new List<GridEntity>();
        for (int i = 0; i < m_GridsEntitys.Count; i++)
        {
            var grid = m_GridsEntitys[i];
            if (grid.CanDrop)
            {
                grids.Add(grid);
            }
        }
        return grids;
    }
    public GridEntity GenRandomEmptyGrid()
    {
        // Returns null when no grid can take a drop.
        List<GridEntity> grids = GetEmptyGrids();
        if (grids.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, grids.Count);
            return grids[randomIndex];
        }
        return null;

    }
    #endregion
    /// <summary>
    /// 获取鼠标所在的排列格子索引
    /// </summary>
    /// <returns></returns>
    public int OutBoundary()
    {
        // Returns the index of the station grid under the mouse, or -1. A grid counts as hit when
        // the 2D distance from the mouse's world point to its center is below half its smaller
        // side; 1.28 by 1.0 gives a radius of 0.5. If several match, the last one wins, and map
        // grids are never tested.
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        int resIndex = -1;
        if (m_GridsEntitys == null || m_GridsEntitys.Count < 1)
        {
            return resIndex;
        }
        for (int i = 0; i < m_GridsEntitys.Count; i++)
        {
            if (i < m_arderGridslenght)
            {
                var grid = m_GridsEntitys[i];
                float rangedis = Mathf.Min(grid.gridWidth, grid.gridhHeight) * 0.5f;
                if (Vector2.Distance(mousePosition, grid.Position) < rangedis)
                {
                    resIndex = i;
                }
            }
        }
        return resIndex;
    }
    /// <summary>
    /// Any other enum value falls back to the left x.
    /// </summary>
    private float GetBoundary(GlobalEnum.BoundaryType type)
    {
        switch (type)
        {
            case GlobalEnum.BoundaryType.Left:
                return m_BoundaryPos[0].position.x;
            case GlobalEnum.BoundaryType.Top:
                return m_BoundaryPos[0].position.y;
            case GlobalEnum.BoundaryType.Right:
                return m_BoundaryPos[1].position.x;
            case GlobalEnum.BoundaryType.Bottom:
                return m_BoundaryPos[1].position.y;
        }
        return m_BoundaryPos[0].position.x;
    }

    #region 空投红包
    /// <summary>
    /// 生成掉落的红包
    /// </summary>
    public void GenerateDropHb()
    {
        // Drops nothing when the player has reached the daily cap, when no table row is produced,
        // or when no grid is free. Otherwise the actor is registered in WordManager first, and
        // then a pooled entity is bound to a random free grid, which may be a map grid.
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.OverCurDayRedMoneyMax)     //如果提现红包
        {
            return;
        }
        AirDropHBTable actorTable = SingleDataMgr<WordManager>.Instance.GenerateDropHbTable();
        if (actorTable == null)
        {
            return;
        }
        GridEntity gridEntity = GenRandomEmptyGrid();//这个会阻塞掉落的红包
        if (gridEntity == null)  // 给红包找一个空的节点
        {
            return;
        }
        DropHbActor dropHbActor = new DropHbActor(actorTable, gridEntity.Index);
        SingleDataMgr<WordManager>.Instance.AddDropHb(dropHbActor);
        DropHbEntity dropHbEntity = Singleton<PoolManager>.Instance.GetEntity<DropHbEntity>("Prefabs/Game/DropHb");
        dropHbEntity.InitData("Prefabs/Game/DropHb", gridEntity, dropHbActor);
        gridEntity.SetDropHbEntity(dropHbEntity);
    }
    private void OnInitDropHb(DropHbActor hbActor)
    {

        // Rebuilds the entity for an actor WordManager already holds by finding the grid with the
        // same Index. A grid with that Index must exist; otherwise curGridEntity is null when it
        // is used below.
        var curGridEntity = m_GridsEntitys.Find((GridEntity a) => { return a.Index == hbActor.GridIndex; });
        DropHbEntity dropHbEntity = Singleton<PoolManager>.Instance.GetEntity<DropHbEntity>("Prefabs/Game/DropHb");
        dropHbEntity.InitData("Prefabs/Game/DropHb", curGridEntity, hbActor);
        curGridEntity.SetDropHbEntity(dropHbEntity);
    }
    #endregion


    #region 提交数据到服务器
    //提交数据到服务器
    private void SaveData()
    {
        // Called only when the app loses focus after login has completed. It saves player, tree,
        // gallery, task, sign and red-packet data and reports online time, in that order.
        SingleDataMgr<WordManager>.Instance.SavePlayerInfo();
        SingleDataMgr<SelectTreeDataMgr>.Instance.SaveTreeData();
        SingleDataMgr<GanerrayDataMgr>.Instance.SaveGanerrayData();
        SingleDataMgr<TaskDataMgr>.Instance.SendDayTskLig();
        SingleDataMgr<SignDataMgr>.Instance.SaveData();
        SingleDataMgr<DefiniteHbMgr>.Instance.SaveData();
        Singleton<FGNetManager>.Instance.OnlineTimeReport();
        Debug.Log("===========下线了===================");
    }

    private void OnApplicationFocus(bool hasFocus)
    {

        if (hasFocus == false)
        {
            if (GlobalGameData.LoginInit)
            {
                SaveData();
            }
        }
    }

    #endregion

    #region 变异方法
    /// <summary>
    /// 获取变异物品id数值
    /// </summary>
    /// <param name="sourceFruitType"></param>
    /// <param name="targetFruitType"></param>
    /// <returns></returns>
    public int GetMutantFruitType(int sourceFruitType, int targetFruitType)
    {
        // Returns -2 when no CannonTable row has the source type and -1 when the target type is
        // not in its Formula. Formula and Target are read as parallel lists: the first position of
        // the target type in Formula selects the Target entry at that position. Example: Formula
        // [3,7], Target [12,15] and target type 7 give position 1, so 15 is returned.
        var res = Singleton<TableManager>.Instance.GetTables<CannonTable>().Find((CannonTable a) => { return a.Type == sourceFruitType; });
        if (res == null)
        {
            return -2;
        }
        List<int> formula = res.Formula.ToList();
        List<int> target = res.Target.ToList();
        if (formula.Contains(targetFruitType))
        {
            int addType = formula.IndexOf(targetFruitType);
            return target[addType];
        }
        return -1;
    }
    #endregion
    /// <summary>
    /// Set in Start's panel callback and cleared when the guide finishes. OnLevelChange reads it to
    /// skip monsters and place starter cannons, and OpenAccountPanel reads it to resume the guide.
    /// </summary>
    public bool m_NeedGuide;
}
