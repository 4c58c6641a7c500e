/*
 * Prepares a tile-map level object. Awake finds its child nodes by fixed paths, takes the first
 * two children of the road's parent as the monster start and end, tags the direction tiles and
 * sets up the road collider. InitData then fills the map from pooled entities: grass and fish on
 * tiles, configured by their custom properties, and a crystal with a particle effect at the finish
 * node. A TimeMgr task plays up to four random grass entities. It is removed when a game is won or
 * lost, on Release, and before each rebuild.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 初始化关卡构建地图数据
/// </summary>
public class InitLevelHelp : NoActorEntity
{
    private const string CannonPath = "Program/Cannon";

    private const string DirPath = "Program/direction";

    private const string RoadPath = "Program/Game/road";

    private const string HightLightPath = "Picture/Shade";

    private const string GrassPath = "Program/Grass";

    private const string FishPath = "Program/Fish";

    private const string DestinationPath = "Program/Game/finish";

    public bool ShowHightLight
    {
        // Write-only. It toggles the Shade object when that child exists and does nothing
        // otherwise.
        set
        {
            if (m_HightLight!=null)
            {
                m_HightLight.SetActive(value);
            }
        }
    }

    public Transform cannonTrans;
    private Transform directionTrans;
    private Transform roadTrans;
    public Transform monsterStartPos;
    public Transform monsterEndPos;
    private Transform fishTrans;
    private Transform m_DestinationTrans;

    private SuperTiled2Unity.SuperMap m_SuperMap;

    private GameObject m_HightLight;

    #region 水晶

    /// <summary>
    /// Row ids in SpineTable and EffectTable for the crystal's spine and its particle effect.
    /// </summary>
    private const int m_CrystalResId = 2;
    private const int m_CrystalEffectId = 34;

    private SceneSpineEntity _mSceneSpineEntity;

    private ParticleEffectEntity m_CraystalParticleEffect;

    #endregion





    private void Awake()
    {
        cannonTrans = transform.Find(CannonPath);
        directionTrans = transform.Find(DirPath);
        roadTrans = transform.Find(RoadPath);
        m_HightLight = transform.Find(HightLightPath)?.gameObject;
        fishTrans = transform.Find(FishPath);
        m_DestinationTrans = transform.Find(DestinationPath);

        if (roadTrans != null)
        {
            // The monster path ends are the first two children of the road's parent, in child
            // order: start first, then end. Only the end gets a GameTargetEntity.
            monsterStartPos = roadTrans.parent.GetChild(0);
            monsterEndPos = roadTrans.parent.GetChild(1);
            monsterEndPos.gameObject.AddComponent<GameTargetEntity>();
        }
        m_SuperMap = GetComponent<SuperTiled2Unity.SuperMap>();
        // Both run once, in Awake, not on each InitData.
        GetDirection();
        GetRoad();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // A win or a loss stops the grass task.
        BattleManager.Instance.OnGameFailNotify += RemoveGrassEvent;
        BattleManager.Instance.OnGameVictoryNotify += RemoveGrassEvent;
    }

    protected override void Release()
    {
        RemoveGrassEvent();
        // The Unity null check skips unsubscribing once the BattleManager has been destroyed. The
        // grass task is removed either way.
        if (BattleManager.Instance)
        {
            BattleManager.Instance.OnGameFailNotify -= RemoveGrassEvent;
            BattleManager.Instance.OnGameVictoryNotify -= RemoveGrassEvent;
        }
        base.Release();
    }

    private void GetDirection()
    {
        // Only the first custom property of each child is read, and a child with none gets no
        // DirectEntity.
        for (int i = 0; i < directionTrans.childCount; i++)
        {
            Transform go = directionTrans.GetChild(i);
            SuperTiled2Unity.SuperCustomProperties super =
                go.GetComponent<SuperTiled2Unity.SuperCustomProperties>();
            if (super.m_Properties.Count > 0)
            {
                DirectEntity directEntity = go.gameObject.AddComponent<DirectEntity>();
                // Any other value leaves the DirectEntity with the Direct field's default.
                switch (super.m_Properties[0].m_Value)
                {
                    case "up":
                        directEntity.Direct = Direct.Up;
                        break;
                    case "down":
                        directEntity.Direct = Direct.Down;
                        break;
                    case "left":
                        directEntity.Direct = Direct.Left;
                        break;
                    case "right":
                        directEntity.Direct = Direct.Right;
                        break;
                }
            }
        }
    }

    private void GetRoad()
    {
        // 添加游戏路面的标签
        roadTrans.gameObject.AddComponent<SoilEntity>();
        // Any failure, such as a missing collider or body, is swallowed, and the steps after the
        // failing one are skipped.
        try
        {
            //设置合并碰撞器的生成方式和刚体类型
            roadTrans.GetComponent<UnityEngine.CompositeCollider2D>().generationType =
                UnityEngine.CompositeCollider2D.GenerationType.Synchronous;
            roadTrans.GetComponent<UnityEngine.CompositeCollider2D>().isTrigger = false;
            roadTrans.GetComponent<UnityEngine.Rigidbody2D>().bodyType = UnityEngine.RigidbodyType2D.Kinematic;
        }
        catch (System.Exception)
        {
        }
    }

    public Vector3 GetCannonPos(Vector3 pos)
    {
        // Offsets by half a tile right and half a tile down, scaling tile pixels by 0.01. A 128 by
        // 128 tile gives pos + (0.64, -0.64, 0).
        return pos + new Vector3(m_SuperMap.m_TileWidth * 0.01f / 2, -m_SuperMap.m_TileHeight * 0.01f / 2, 0);
    }

    #region 水晶

    public void InitData(LevelData data, Transform parent = null)
    {
        base.InitData(data.Map, parent);
        // Grass, fish and crystal are rebuilt on every InitData call, so earlier pooled grass and
        // fish are disposed first inside InitGrass and InitFish.
        ShowHightLight = false;
        InitGrass();
        InitFish();
        InitCrystal();
    }

    private void InitCrystal()
    {
        // Levels without a finish node get no crystal.
        if (m_DestinationTrans != null)
        {
            SpineTable table = TableManager.Instance.GetTableById<SpineTable>(m_CrystalResId);
            _mSceneSpineEntity = PoolManager.Instance.GetEntity<SceneSpineEntity>(table.Path);
            _mSceneSpineEntity.InitData(table.Path, m_DestinationTrans, true, GlobalEnum.Layer.Default);
            _mSceneSpineEntity.LocalPosition = new Vector3(0.64f, -1.28f, 0);


            EffectTable eTable = TableManager.Instance.GetTableById<EffectTable>(m_CrystalEffectId);
            m_CraystalParticleEffect = PoolManager.Instance.GetEntity<ParticleEffectEntity>(eTable.Path);
            m_CraystalParticleEffect.InitEffect(eTable.Path, m_DestinationTrans, true, 0, eTable.Loop, GlobalEnum.EntityLayer.None);
            m_CraystalParticleEffect.LocalPosition = new Vector3(0.64f, -0.92f, 0);
            m_CraystalParticleEffect.PlayAnim(null);
        }
    }

    public void DisposeCrystal(GlobalEnum.AniState anim =GlobalEnum.AniState.Idle,System.Action finish=null)
    {
        if (_mSceneSpineEntity != null)
        {
            // Both entities go back to the pool only when the animation ends, after the caller's
            // finish callback has run.
            _mSceneSpineEntity.PlayAnim(anim, finish: () =>
            {
                Tools.Notify(finish);
                PoolManager.Instance.DisposeEntity(_mSceneSpineEntity);
                if (m_CraystalParticleEffect!=null)
                {
                    PoolManager.Instance.DisposeEntity(m_CraystalParticleEffect);
                }
            });
        }
    }

    #endregion

    #region 野草

    private Transform m_GrassTrans;
    private SuperTiled2Unity.SuperCustomProperties[] m_GrassDatas;

    private List<GrassEntity> m_GrassEntitys= new List<GrassEntity>();
    private HashSet<int> m_RandomGrass = new HashSet<int>();
    private void InitGrass()
    {
        // Removing the task first stops a rebuild from registering a second GrassTween task.
        RemoveGrassEvent();
        if (m_GrassEntitys != null)
        {
            for (int i = 0; i < m_GrassEntitys.Count; i++)
            {
                PoolManager.Instance.DisposeEntity(m_GrassEntitys[i]);
            }
            m_GrassEntitys.Clear();
        }
        m_GrassTrans = transform.Find(GrassPath);
        m_GrassDatas = m_GrassTrans.GetComponentsInChildren<SuperTiled2Unity.SuperCustomProperties>();
        // Starts at 1, so the first component GetComponentsInChildren returns gets no grass.
        for (int i = 1; i < m_GrassDatas.Length; i++)
        {
           
               SuperTiled2Unity.SuperCustomProperties spr = m_GrassDatas[i];
               
               spr.TryGetCustomProperty("unity:sortingLayerName", out SuperTiled2Unity.CustomProperty sortingLayerName);

               // The same layer name is used for the hidden tile renderer and for the grass
               // entity.
               string sortingLayer = sortingLayerName.m_Value;
               SpriteRenderer spriteRender= spr.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
               spriteRender.sortingLayerID = UnityEngine.SortingLayer.NameToID(sortingLayer);
               // The tile's own sprite is hidden. The pooled grass entity parented under it takes
               // its place, with the same sorting layer and order.
               spriteRender.enabled = false;
               
               
               spr.TryGetCustomProperty("GrassType", out SuperTiled2Unity.CustomProperty res);
               
               // GrassType holds an integer GrassResTable id. Text that is not a number makes
               // int.Parse throw.
               int id = int.Parse(res.m_Value);
               GrassResTable resTable = TableManager.Instance.GetTableById<GrassResTable>(id);

               GrassEntity entity = PoolManager.Instance.GetEntity<GrassEntity>(resTable.Path);
               entity.InitData(resTable.Path, spriteRender.transform);
               entity.LocalPosition = new Vector3(0.6f, 0.6f, 0);

               entity.SortingLayer = UnityEngine.SortingLayer.NameToID(sortingLayer);
               entity.OrderInlayer = spriteRender.sortingOrder;

               entity.Layer = GlobalEnum.Layer.Grass;
               m_GrassEntitys.Add(entity);
        }
        // Schedules GrassTween with 2 and the true flag. RemoveGrassEvent cancels it.
        TimeMgr.Instance.AddTask(2, true, GrassTween);
    }

    private void RemoveGrassEvent()
    {
        TimeMgr.Instance.RemoveTask(GrassTween);
    }

    private void GrassTween()
    {
        m_RandomGrass.Clear();
        // Picks min(4, count) distinct indices. With 10 grass that is 4 of 0..9, with 3 it is all
        // three, and with none the loop is skipped. The HashSet drops repeats, so drawing
        // continues until enough distinct indices exist.
        int count = Mathf.Min(4, m_GrassEntitys.Count);
        while (m_RandomGrass.Count < count)
        {
            // The int overload of Range excludes the upper bound, so every index is valid.
            int random = UnityEngine.Random.Range(0, m_GrassEntitys.Count);
            m_RandomGrass.Add(random);
        }

        foreach (var data in m_RandomGrass)
        {
            m_GrassEntitys[data].PlayAnim();
        }
    }

    
    #endregion

    #region 鱼

    private List<FishEntity> m_FishEntitys = new List<FishEntity>();
    private void InitFish()
    {
        // Earlier fish go back to the pool first, as the grass does in InitGrass.
        for (int i = 0; i < m_FishEntitys.Count; i++)
        {
            PoolManager.Instance.DisposeEntity(m_FishEntitys[i]);
        }
        m_FishEntitys.Clear();
        for (int i = 0; i < fishTrans.childCount; i++)
        {
            SuperTiled2Unity.SuperCustomProperties props =
                fishTrans.GetChild(i).GetComponent<SuperTiled2Unity.SuperCustomProperties>();
            // Every fish uses the same prefab path, whatever its FishType.
            FishEntity fish = PoolManager.Instance.GetEntity<FishEntity>("Prefabs/Spine/Fish");

            props.TryGetCustomProperty("unity:sortingLayerName", out SuperTiled2Unity.CustomProperty sortingLayerName);
            fish.InitData("Prefabs/Spine/Fish", props.transform);
            fish.SortingLayer = UnityEngine.SortingLayer.NameToID(sortingLayerName.m_Value);
            // The order in layer is fixed at 1. Only the sorting layer comes from the tile
            // properties.
            fish.OrderInlayer = 1;

            props.TryGetCustomProperty("FishType", out SuperTiled2Unity.CustomProperty fishType);
            // FishType 1 plays Wander, and any other value plays Idle.
            if (int.Parse(fishType.m_Value) == 1)
            {
                fish.PlayAnim(GlobalEnum.AniState.Wander, 1);
            }
            else
            {
                fish.PlayAnim(GlobalEnum.AniState.Idle, 1);
            }

            // The property is looked up under this exact spelling, and its value sets only the z
            // component of the local rotation.
            props.TryGetCustomProperty("ZRotatiaon", out SuperTiled2Unity.CustomProperty rotation);
            float zRotation = float.Parse(rotation.m_Value);
            fish.LocalRotation = new Vector3(0, 0, zRotation);
            m_FishEntitys.Add(fish);
        }
    }

    #endregion
}
