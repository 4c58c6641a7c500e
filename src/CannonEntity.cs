/*
 * A placed cannon that targets the nearest monster, attacks it on a timer and can be dragged
 * between grids. A CannonActor drives its state: InitData copies the actor's stats, and
 * OnActorChange turns later changes of HP, grid, level or type into release, movement, level-up or
 * mutation. Setting CurTargetMonsterEntity is the hub: it swaps monster event subscriptions,
 * clears and re-queues the attack tasks in TimeMgr and raises OnCannonTargetChangeNotify, which
 * bullets use to destroy themselves. Update searches while StartFind is set and follows the
 * pointer while dragging. Release undoes the subscriptions and tasks before pooling.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = System.Object;

public class CannonEntity : Entity
{
    public int Id
    {
        get;
        private set;
    }

    public int Hurt
    {
        get;
        protected set;
    }

    private bool m_NormalGrid = true;

    public bool NormalGrid
    {
        get { return m_NormalGrid; }
        // Picks the idle animation: a cannon on a normal grid plays Idle_Young, any other plays
        // Idle.
        private set
        {
            m_NormalGrid = value;
            if (m_NormalGrid)
            {
                PlayAnim(GlobalEnum.AniState.Idle_Young);
            }
            else
            {
                PlayAnim(GlobalEnum.AniState.Idle);
            }
        }
    }
    

    /// <summary>
    /// 攻击速度
    /// </summary>
    public float Speed
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击间隔
    /// </summary>
    public float AtkInterval
    {
        get;
        private set;
    }

    /// <summary>
    /// 类型
    /// </summary>
    public int CannonType
    {
        get;
        private set;
    }

    /// <summary>
    /// 开始攻击动画
    /// </summary>
    public string FireAttackdePath
    {
        get;
        private set;
    }

    /// <summary>
    /// 开始攻击特效
    /// </summary>
    public string StartFirePath
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击特效
    /// </summary>
    public string FirePath
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击结束音效
    /// </summary>
    public string EndAudioPath
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击音效
    /// </summary>
    public string StartAudioPath
    {
        get;
        private set;
    }

    /// <summary>
    /// 暴击
    /// </summary>
    public float Crit
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击范围
    /// </summary>
    public float Range
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击伤害
    /// </summary>
    public int Damage
    {
        get;
        private set;
    }

    /// <summary>
    /// 被击杀特效
    /// </summary>
    public string DiePath
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击类型
    /// </summary>
    public int AttackType
    {
        get;
        private set;
    }

    /// <summary>
    /// 攻击增加
    /// </summary>
    public float AttackUp
    {
        get;
        private set;
    }

    /// <summary>
    /// 是否开始索敌
    /// </summary>
    protected bool m_StartFind;
    /// <summary>
    /// Set from outside through CannonIsInPath; when true, a drop outside the grids casts the skill
    /// instead of snapping back, and Update may draw the range circle.
    /// </summary>
    private bool m_IsInPath;

    /// <summary>
    /// Hint effects placed on matching cannons during a drag; ReleaseTipEffect returns them to the
    /// pool at drag end and on Release.
    /// </summary>
    protected List<EffectEntity> m_TipEffects = new List<EffectEntity>();

    /// <summary>
    /// While true, each Update replaces the target with the nearest monster; the target setter
    /// decides when it turns on.
    /// </summary>
    protected bool StartFind
    {
        get { return m_StartFind; }
        set
        {
            m_StartFind = value;
        }
    }


    public void CannonIsInPath(bool inPath)
    {
        m_IsInPath = inPath;
    }

    private int m_GridIndex;

    public int GridIndex
    {
        get { return m_GridIndex; }
        private set
        {
            // A negative index is ignored entirely, so neither the stored index nor NormalGrid
            // changes.
            if (value < 0)
            {
                return;
            }

            // Indices below arderGridslenght count as normal grids; the assignment also switches
            // the idle animation.
            NormalGrid = value < Singleton<BattleManager>.Instance.arderGridslenght;
            m_GridIndex = value;
            List<GridEntity> grids = Singleton<BattleManager>.Instance.GetGrids();
            if (grids == null)
            {
                return;
            }

            // An index past the grid list still stores the index but leaves position, grid binding
            // and target untouched.
            if (m_GridIndex < grids.Count)
            {
                m_GridEntity = grids[m_GridIndex];
                if (m_GridEntity != null)
                {
                    m_GridEntity.SetCannonEntity(this);
                    Position = m_GridEntity.Position;
                    UpdateLevelPos();
                }

                // A move onto a grid drops the current target, which through the target setter may
                // restart searching.
                CurTargetMonsterEntity = null;
            }
        }
    }

    private int m_Lv;

    /// <summary>
    /// 等级
    /// </summary>
    public int Lv
    {
        get { return m_Lv; }
        private set
        {
            // The label updates on every assignment; the merge effect plays only when
            // DisappearType is Combine.
            m_Lv = value;
            m_LevelEntity?.ShowNum(value);
            if (DisappearType == GlobalEnum.DisappearType.Combine)
            {
                //播放合成特效
                EffectTable hecheng = Singleton<TableManager>.Instance.GetTableById<EffectTable>(1);
                ParticleEffectEntity hechengEffect =
                    Singleton<PoolManager>.Instance.GetEntity<ParticleEffectEntity>(hecheng.Path);
                hechengEffect.InitEffect(hecheng.Path, this, false, 0, hecheng.Loop);
                hechengEffect.PlayAnim();
            }
        }
    }

    private GlobalEnum.DisappearType m_DisappearType;

    /// <summary>
    /// 炮塔消失原因。死亡、合成
    /// </summary>
    public GlobalEnum.DisappearType DisappearType
    {
        get { return m_DisappearType; }
        set { m_DisappearType = value; }
    }

    private int m_Hp = 1;

    /// <summary>
    /// 血量
    /// </summary>
    public int Hp
    {
        get { return m_Hp; }
        private set
        {
            m_Hp = value;
            // At zero or below the cannon is disposed in order: a non-main cannon frees its grid,
            // the DisappearType effect plays, listeners such as bullets hear the death, the
            // WordManager entry is deleted and the entity returns to the pool. Combine plays no
            // effect here.
            if (m_Hp <= 0)
            {
                if (!IsMainCannon)
                {
                    ReleaseGrid();
                    m_GridEntity = null;
                }


                if (DisappearType == GlobalEnum.DisappearType.Die)
                {
                    //被击杀
                    ParticleEffectEntity die =
                        Singleton<PoolManager>.Instance.GetEntity<ParticleEffectEntity>(DiePath);
                    die.InitEffect(DiePath, this, false, 0, 0);
                    die.PlayAnim();
                }
                else if (DisappearType == GlobalEnum.DisappearType.SpecialCombine)
                {
                    //币特效
                    EffectTable bi = Singleton<TableManager>.Instance.GetTableById<EffectTable>(3);
                    ParticleEffectEntity biEffect =
                        Singleton<PoolManager>.Instance.GetEntity<ParticleEffectEntity>(bi.Path);
                    biEffect.InitEffect(bi.Path, this, false, 0, bi.Loop);
                    biEffect.PlayAnim();
                }

                Tools.Notify(OnEntityDieNotify, this);
                //触发图鉴变化的事件
                SingleDataMgr<WordManager>.Instance.DeleteCannonActor(Guid);
                Singleton<PoolManager>.Instance.DisposeEntity(this, false);
            }
        }
    }

    /// <summary>
    /// 主炮
    /// </summary>
    public bool m_IsMainCannon;

    /// <summary>
    /// 是否是主炮
    /// </summary>
    public bool IsMainCannon
    {
        get { return m_IsMainCannon; }
        private set
        {
            m_IsMainCannon = value;
            m_Box.enabled = !m_IsMainCannon;
        }
    }
    

    protected BoxCollider2D m_Box;


    protected MonsterEntity m_CurTargetMonsterEntity;

    /// <summary>
    /// 当前炮管指向的怪物
    /// </summary>
    public MonsterEntity CurTargetMonsterEntity
    {
        get { return m_CurTargetMonsterEntity; }
        protected set
        {
            // firstAtk is cleared on every assignment and set again only when a new target is
            // actually stored.
            firstAtk = false;
            if (value != null)
            {
                // Runs while the old target is still stored, so the old target is unhooked,
                // pending attack tasks are removed and bullets are told to go before the new
                // target is kept.
                OnCannonTargetChange();

                // Without a BaseActor the new target is not stored and no attack is queued.
                if (BaseActor != null)
                {
                    m_CurTargetMonsterEntity = value;
                    RegisterMonsterEvent(m_CurTargetMonsterEntity);
                    firstAtk = true;
                    // The first attack waits m_BornTime; StartAtk then attacks at once because
                    // firstAtk is true.
                    Singleton<TimeMgr>.Instance.AddTask(m_BornTime, false, StartAtk);
                }
            }
            else
            {
                // Bullets are notified only when there was a target to lose.
                if (m_CurTargetMonsterEntity != null)
                {
                    OnCannonTargetChange();
                }

                UnRegisterMonsterEvent(m_CurTargetMonsterEntity);
                m_CurTargetMonsterEntity = value;
            }

            // While dragging or on a normal grid, searching stops and the change handler runs
            // again. That unhooks the target just stored and removes the attack task queued above,
            // so such a cannon does not attack.
            if (Draging || NormalGrid)
            {
                StartFind = false;
                OnCannonTargetChange();
            }
            else
            {
                // Off a normal grid, the cannon searches only while it has no target.
                StartFind = value == null;
            }
        }
    }

    /// <summary>
    /// Tells the next StartAtk to attack immediately instead of waiting a full interval first.
    /// </summary>
    private bool firstAtk = false;


    private bool m_Draging;

    protected bool Draging
    {
        get { return m_Draging; }
        // Each change is forwarded to UIManager.ActiveEvent, including the reset to false in
        // Release.
        private set
        {
            m_Draging = value;
            Singleton<UIManager>.Instance.ActiveEvent(value);
        }
    }

    protected Camera m_DragCamera;

    private Sprite m_Sprite;

    public Sprite Sprite
    {
        get { return m_SpriteRenderer.sprite; }
        private set { m_SpriteRenderer.sprite = value; }
    }


    private void RegisterMonsterEvent(MonsterEntity entity)
    {
        if (entity == null)
        {
            return;
        }

        entity.OnEntityDieNotify += OnMonsterDie;
        entity.OnTransformChangeNotify += OnEntityTransformChange;
    }

    private void UnRegisterMonsterEvent(MonsterEntity entity)
    {
        if (entity == null)
        {
            return;
        }

        entity.OnEntityDieNotify -= OnMonsterDie;
        entity.OnTransformChangeNotify -= OnEntityTransformChange;
    }

    /// <summary>
    /// Raised on level-up and on mutation, just before the cannon returns to the pool.
    /// </summary>
    public System.Action<CannonEntity> OnCannonLevelUpNotify;

    /// <summary>
    /// Bullets subscribe here; Release drops all subscribers at once.
    /// </summary>
    public System.Action OnCannonTargetChangeNotify;
    protected GridEntity m_GridEntity;
    /// <summary>
    /// Delay before the first attack after a target is set; derived in InitData from the start
    /// time.
    /// </summary>
    protected float m_BornTime;


    protected override void Init()
    {
        base.Init();

        m_Box = Tools.GetComponent<BoxCollider2D>(gameObject);
        m_Box.isTrigger = true;
        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.Layer.Cannon.ToString());
        m_DragCamera = Camera.main;
        // Drag callbacks arrive through UIEvent listeners, which Release removes again.
        UIEvent.AddListener(gameObject, EventTriggerType.BeginDrag, OnBeginDrag);
        UIEvent.AddListener(gameObject, EventTriggerType.EndDrag, OnEndDrag);
    }


    protected NumberBaseEntity m_LevelEntity;

    /// <summary>
    /// The given position is discarded: the base gets Vector3.zero, and a non-main cannon is then
    /// placed through GridIndex. Hp is assigned before Lv and the grid, so an actor whose Hp is
    /// zero or below disposes the cannon at once.
    /// </summary>
    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
        base.InitData(actor, parent, Vector3.zero);
        if (actor is CannonActor cannon)
        {
            Id = cannon.Id;
            Hurt = cannon.Hurt;
            Speed = cannon.AttackSpeed;
            AtkInterval = cannon.AtkInterval;
            CannonType = cannon.CannonType;
            AttackType = cannon.AttackType;
            StartFirePath = cannon.StartFirePath;
            FireAttackdePath = cannon.FireAttackdePath;
            FirePath = cannon.FirePath;
            Range = cannon.range;
            EndAudioPath = cannon.EndAudioPath;
            StartAudioPath = cannon.StartAudioPath;
            Damage = cannon.Damage;
            Crit = cannon.Crit;
            Hp = cannon.Hp;
            Lv = cannon.LV;
            DiePath = cannon.DiePath;
            AttackUp = cannon.AttackUp;

            if (!IsMainCannon)
            {
                GridIndex = cannon.GridIndex;
            }
        }

        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Cannon.ToString());
        Singleton<BattleManager>.Instance.OnGameFailNotify += OnGameFail;

        // The remainder of the run time spreads first attacks, and values under half an interval
        // are pushed up, so the delay lies between half and one and a half intervals. With
        // AtkInterval 2 and time 10.3, the remainder 0.3 is under 1 and becomes 1.3; at time 11.5
        // the remainder 1.5 stays.
        m_BornTime = Time.realtimeSinceStartup % AtkInterval;

        if (m_BornTime < AtkInterval * 0.5f)
        {
            m_BornTime += AtkInterval * 0.5f;
        }

        // The level label comes from the pool; it is parented to this cannon here and disposed in
        // Release.
        m_LevelEntity =
            Singleton<PoolManager>.Instance.GetEntity<NumberBaseEntity>("Prefabs/Cannon/CannonLevel");
        if (m_LevelEntity)
        {
            UpdateLevelPos();
            m_LevelEntity.InitData("Prefabs/Cannon/CannonLevel");
            m_LevelEntity.Parent = transform;
            m_LevelEntity.ShowNum(Lv);
        }

        Tools.Debug(GlobalEnum.DebugColor.Green,
            $"-----InitData 新生成炮塔------ id:{actor.Id}");
    }


    private void UpdateLevelPos()
    {
        if (m_LevelEntity)
        {
            m_LevelEntity.gameObject.SetActive(true);
            // Keeps the label 1.2 units left of and 0.55 above the cannon, and shows it again
            // after a drag hid it.
            m_LevelEntity.Position = new Vector3(Position.x - 1.2f, Position.y + 0.55f, 0);
        }
    }

    /// <summary>
    /// Runs once after m_BornTime: attacks now if firstAtk is still set, then queues AttackMonster
    /// at AtkInterval for the later attacks. A target change, a monster death, a lost game and
    /// Release each remove both tasks.
    /// </summary>
    private void StartAtk()
    {
        if (firstAtk)
        {
            AttackMonster();
        }

        Singleton<TimeMgr>.Instance.AddTask(AtkInterval, true, AttackMonster);
    }

    protected void ReleaseGrid()
    {
        // Clears the grid only while it still points at this cannon, so a grid another cannon has
        // taken over is left alone.
        if (m_GridEntity && m_GridEntity.CurCannonEntity == this)
        {
            m_GridEntity.SetCannonEntity(null);
        }
    }

    /// <summary>
    /// Undoes what Init and InitData set up, then nulls the handlers so a pooled instance starts
    /// with no listeners.
    /// </summary>
    protected override void Release()
    {
        ReleaseTipEffect();
        ReleaseGrid();
        UnRegisterMonsterEvent(m_CurTargetMonsterEntity);
        if (Singleton<PoolManager>.Instance)
        {
            Singleton<PoolManager>.Instance.DisposeEntity(m_LevelEntity, false);
        }

        if (Singleton<TimeMgr>.Instance)
        {
            Singleton<TimeMgr>.Instance.RemoveTask(StartAtk);
            Singleton<TimeMgr>.Instance.RemoveTask(AttackMonster);
        }

        if (Singleton<BattleManager>.Instance)
        {
            Singleton<BattleManager>.Instance.OnGameFailNotify -= OnGameFail;
        }

        UIEvent.RemoveListener(gameObject, EventTriggerType.BeginDrag, OnBeginDrag);
        UIEvent.RemoveListener(gameObject, EventTriggerType.EndDrag, OnEndDrag);
        OnCannonTargetChangeNotify = null;
        OnCannonLevelUpNotify = null;
        OnEntityDieNotify = null;
        m_LevelEntity = null;
        StartFind = false;
        m_GridEntity = null;
        m_DragCamera = null;
        m_CurTargetMonsterEntity = null;
        Draging = false;
        // Reset so a reused cannon disappears by Die unless it is told otherwise.
        m_DisappearType = GlobalEnum.DisappearType.Die;
        base.Release();
    }


    protected override void Update()
    {
        base.Update();

        if (!initData)
        {
            return;
        }

        if (StartFind)
        {
            CurTargetMonsterEntity = FindNearMonster();
        }

        if (Draging)
        {
            HandleDragging();
        }

        if (m_IsInPath && Singleton<TestToolMgr>.Instance.CannonDrawLine)
        {
            List<Vector3> point = new List<Vector3>();
            int num = 100;
            // Integer division gives 720 / 101 = 7, so the 101 points sit at 0, 7, … 700 degrees
            // on a circle of radius Range, going nearly twice around.
            float angleNum = 720 / (num + 1);
            Vector3 forward = transform.right;
            for (int i = 0; i <= num; i++)
            {
                Vector3 vector3 = Quaternion.Euler(0, 0, angleNum * i) * forward * Range + Position;
                point.Add(vector3);
            }

            Tools.ShowLineDraw(point);
        }
    }

    /// <summary>
    /// Checks every other cannon of the same level, skipping NoMoveSpineCannonEntity ones. A pair
    /// that can mutate gets the effect from row 6. Failing that, a pair of the same type gets the
    /// effect from row 7.
    /// </summary>
    protected virtual void AddTipEffect()
    {
        List<Entity> cannons = Singleton<BattleManager>.Instance.GetCurSceneCannons();
        if (cannons == null)
        {
            return;
        }

        EffectTable copyEffect = Singleton<TableManager>.Instance.GetTableById<EffectTable>(6);
        EffectTable doubleEffect = Singleton<TableManager>.Instance.GetTableById<EffectTable>(7);

        for (int i = 0; i < cannons.Count; i++)
        {
            Entity target = cannons[i];
            if (target is NoMoveSpineCannonEntity)
            {
                continue;
            }

            if (target == this)
            {
                continue;
            }

            if (target is CannonEntity cannonEntity && Lv == cannonEntity.Lv)
            {
                if (Singleton<BattleManager>.Instance.GetMutantFruitType(CannonType, cannonEntity.CannonType) > 0)
                {
                    //有能变异的！
                    EffectEntity effectEntity =
                        EffectEntity.GenerateEffect<TipParticleEffectEntity>(copyEffect, cannonEntity);
                    effectEntity.PlayAnim();
                    m_TipEffects.Add(effectEntity);
                    //copy
                }
                else if (CannonType == cannonEntity.CannonType)
                {
                    //有能合成的
                    EffectEntity effectEntity =
                        EffectEntity.GenerateEffect<TipParticleEffectEntity>(doubleEffect, cannonEntity);
                    effectEntity.PlayAnim();
                    m_TipEffects.Add(effectEntity);
                }
            }
        }
    }

    protected virtual void ReleaseTipEffect()
    {
        for (int i = 0; i < m_TipEffects.Count; i++)
        {
            Singleton<PoolManager>.Instance.DisposeEntity(m_TipEffects[i]);
        }

        m_TipEffects.Clear();
    }

    protected virtual void OnBeginDrag(PointerEventData data)
    {
        // Draging is already true when the target is cleared, so the setter stops searching
        // instead of starting it.
        Draging = true;
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.CannonDragging.ToString());
        m_LevelEntity.gameObject.SetActive(false);
        CurTargetMonsterEntity = null;
        AddTipEffect();
    }

    protected virtual void OnEndDrag(PointerEventData data)
    {
        Draging = false;
        // -1 means the drop is on no grid; any other value is used as an index into GetGrids.
        int index = Singleton<BattleManager>.Instance.OutBoundary();
        if (index == -1)
        {
            SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Cannon.ToString());
            // Off the grids, an in-path cannon frees its grid and casts its skill; any other
            // cannon snaps back by re-assigning its own index.
            if (m_IsInPath)
            {
                if (BaseActor is CannonActor)
                {
                    //放到场景之外
                    ReleaseGrid();
                    CastSkill();
                    if (Singleton<BattleManager>.Instance.m_NeedGuide)
                    {
                        // In guide mode, three seconds after the cast the level is cleared, the
                        // account panel opens and the guide panel closes.
                        Singleton<TimeMgr>.Instance.AddTask(3, false, () =>
                        {
                            Singleton<BattleManager>.Instance.ClearLevelObj();
                            Singleton<BattleManager>.Instance.OpenAccountPanel(true);
                            Singleton<UIManager>.Instance.GetPanel<GuidePanel>().ClosePanel();
                        });
                    }
                }
            }
            else
            {
                GridIndex = m_GridIndex;
            }
        }
        else
        {
            // On a grid, the old grid is freed before the target grid's ExchangePos gets this
            // cannon, and the target is cleared afterwards.
            ReleaseGrid();
            SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Cannon.ToString());
            GridEntity gridEntity = Singleton<BattleManager>.Instance.GetGrids()[index];
            if (gridEntity != null)
            {
                gridEntity.ExchangePos(this);
            }

            CurTargetMonsterEntity = null;
        }

        // Both branches show the level label again and drop the hint effects.
        UpdateLevelPos();
        ReleaseTipEffect();
    }

    protected override void OnActorChange(Actor actor)
    {
        // A changed Hp wins and skips every other check. Otherwise the grid index is applied
        // first; then a changed level, or failing that a changed type, raises
        // OnCannonLevelUpNotify and returns this cannon to the pool.
        base.OnActorChange(actor);

        if (actor is CannonActor cannon)
        {
            if (Hp != cannon.Hp)
            {
                Tools.Debug(GlobalEnum.DebugColor.Green, "炮塔回收了！！" + Id);
                Hp = cannon.Hp;
            }
            else
            {
                if (!IsMainCannon)
                {
                    GridIndex = cannon.GridIndex;
                }

                if (Lv != cannon.LV)
                {
                    Tools.Debug(GlobalEnum.DebugColor.Green, "水果升级了！！" + Id);
                    Lv = cannon.LV;
                    Tools.Notify(OnCannonLevelUpNotify, this);
                    Singleton<PoolManager>.Instance.DisposeEntity(this, false);
                }
                else if (CannonType != cannon.CannonType)
                {
                    Tools.Debug(GlobalEnum.DebugColor.Green, "水果变异了！！" + Id);
                    Tools.Notify(OnCannonLevelUpNotify, this);
                    Singleton<PoolManager>.Instance.DisposeEntity(this, false);
                }
            }
        }
    }


    protected virtual void OnGameFail()
    {
        Singleton<TimeMgr>.Instance.RemoveTask(StartAtk);
        Singleton<TimeMgr>.Instance.RemoveTask(AttackMonster);
        CurTargetMonsterEntity = null;
        // The setter turns searching back on; after a loss it stays off.
        StartFind = false;
    }

    protected virtual void OnMonsterDie(Entity monster)
    {
        // Both attack tasks are removed and the dead monster unhooked; the nearest remaining
        // monster becomes the target unless a drag is under way.
        Singleton<TimeMgr>.Instance.RemoveTask(StartAtk);
        Singleton<TimeMgr>.Instance.RemoveTask(AttackMonster);
        if (monster is MonsterEntity entity)
        {
            entity.OnEntityDieNotify -= OnMonsterDie;
            entity.OnTransformChangeNotify -= OnEntityTransformChange;
        }

        if (!Draging)
        {
            CurTargetMonsterEntity = FindNearMonster();
        }
    }

    protected virtual void OnEntityTransformChange(Transform trans)
    {
    }

    protected virtual void OnCannonTargetChange()
    {
        // The old target is still in the field when this runs, so its events are the ones removed.
        if (m_CurTargetMonsterEntity != null)
        {
            m_CurTargetMonsterEntity.OnEntityDieNotify -= OnMonsterDie;
            m_CurTargetMonsterEntity.OnTransformChangeNotify -= OnEntityTransformChange;
        }

        Singleton<TimeMgr>.Instance.RemoveTask(StartAtk);
        Singleton<TimeMgr>.Instance.RemoveTask(AttackMonster);
        Tools.Notify(OnCannonTargetChangeNotify);
    }


    protected void HandleDragging()
    {
        Vector3 mouseWorldPos = m_DragCamera.ScreenToWorldPoint(Input.mousePosition);
        // Flattening z keeps the dragged cannon on the 2D plane.
        mouseWorldPos = new Vector3(mouseWorldPos.x, mouseWorldPos.y, 0);
        Position = mouseWorldPos;
    }


    /// <summary>
    /// Does a linear scan for the closest monster, returning null for a null or empty list. With
    /// nearRange 0 any monster qualifies. Otherwise the first monster is still the starting pick
    /// whatever its distance, and a later one replaces it only if it is closer than every monster
    /// checked so far and also under nearRange.
    /// </summary>
    protected MonsterEntity FindNearMonster(float nearRange = 0)
    {
        List<Entity> monsters = Singleton<BattleManager>.Instance.GetCurSceneMonsters();
        MonsterEntity monster = null;
        float distance = 0;
        if (monsters != null && monsters.Count > 0)
        {
            monster = monsters[0] as MonsterEntity;
            distance = Vector3.Distance(Position, monster.Position);
            for (int i = 1; i < monsters.Count; i++)
            {
                MonsterEntity temp = monsters[i] as MonsterEntity;
                float dis = Vector3.Distance(Position, temp.Position);
                if (dis < distance)
                {
                    distance = dis;
                    if (nearRange == 0)
                    {
                        monster = temp;
                    }
                    else if (dis < nearRange)
                    {
                        monster = temp;
                    }
                }
            }
        }

        return monster;
    }

    public static CannonEntity GenerateCannonEntity(CannonActor actor)
    {
        // Type 16 yields a NoMoveSpineCannonEntity; every other type, the main cannon's type 1
        // included, yields a NormalSpineCannonEnity. Both come from the pool by the actor's Path.
        switch (actor.CannonType)
        {
            case 1: //主炮
                return Singleton<PoolManager>.Instance.GetEntity<NormalSpineCannonEnity>(actor.Path);
            case 16:
                return Singleton<PoolManager>.Instance.GetEntity<NoMoveSpineCannonEntity>(actor.Path);
            default:
                return Singleton<PoolManager>.Instance.GetEntity<NormalSpineCannonEnity>(actor.Path);
        }
    }

    private void AttackMonster()
    {
        // With no target the attack is skipped, and firstAtk keeps its value.
        if (CurTargetMonsterEntity == null)
        {
            return;
        }

        StartAttackTween();
        StartAttack();
        firstAtk = false;
    }

    protected virtual void StartAttackTween()
    {
        EffectEntity effect = Singleton<PoolManager>.Instance.GetEntity<EffectEntity>(StartFirePath);
        // The start effect is turned toward the target by Tools.GetAngle plus 180 degrees.
        effect.LocalRotation = new Vector3(0, 0,
            180 + Tools.GetAngle(CurTargetMonsterEntity.transform, transform));
        effect.InitEffect(StartFirePath, this, true, 0.5f, 0);
        effect.PlayAnim();
    }

    protected virtual void StartAttack()
    {
    }

    protected BaseSkill m_CurSkill;

    private void CastSkill()
    {
        if (BaseActor != null)
        {
            if (BaseActor is CannonActor actor)
            {
                // The collider is turned off before the skill is looked up and turned back on only
                // by the Cast callback.
                m_Box.enabled = false;
                SkillTable skillTableData = Singleton<TableManager>.Instance.GetTableById<SkillTable>(actor.SkillId);
                // The skill class is resolved from the name in the SkillTable row; if no type
                // matches, nothing is cast.
                Type t = Type.GetType(skillTableData.SkillName);

                if (t == null)
                {
                    return;
                }

                //技能只会释放一次，其他情况下都不会再释放技能
                if (m_CurSkill != null)
                {
                    m_CurSkill.ReleaseSkill();
                }

                // The skill type needs a constructor taking a SkillData built from this cannon; a
                // type that is not a BaseSkill yields null, and no cast happens.
                m_CurSkill = Activator.CreateInstance(t,
                    new SkillData(this)) as BaseSkill;
                BaseSkill.RefreshSkill(m_CurSkill);
                if (m_CurSkill != null)
                    m_CurSkill.Cast(() =>
                    {
                        m_Box.enabled = true;
                    });
            }
        }
    }
}
