/*
 * A projectile tied to the cannon that fired it. Fire records the cannon and subscribes to three
 * events: the cannon's death, the cannon's change of target and the target monster's death. Any of
 * those, or a lost game, makes the bullet release itself and return to the pool, and Release
 * undoes the subscriptions. Fire must run before hits count, and the cannon must already have a
 * target when Fire is called. Subclasses decide how the bullet travels and what a collision does.
 */
using DG.Tweening;
using UnityEngine;

public abstract class BulletEntity : NoActorEntity
{
    public CannonEntity CannonEntity;

    /// <summary>
    /// Reads the cannon's live target, not the one aimed at when fired, so it needs both a cannon
    /// and a current target.
    /// </summary>
    public int TargetGuid => CannonEntity.CurTargetMonsterEntity.Guid;

    public string Path
    {
        get { return m_Path; }
        set { m_Path = value; }
    }

    Sprite m_Sprite;
    protected BoxCollider2D m_Box;

    public Sprite Sprite
    {
        get { return m_SpriteRenderer.sprite; }
        private set { m_SpriteRenderer.sprite = value; }
    }

    public void SetSprite()
    {
        Sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(Path, AssetType.Sprite);
    }

    protected override void Init()
    {
        base.Init();
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.ButtleUp.ToString());
        m_Box = GetComponent<BoxCollider2D>();
        // The collider may still be absent here; Start adds a trigger BoxCollider2D when the
        // object has none.
        if (m_Box)
        {
            m_Box.size = new Vector2(0.2f, 0.2f);
        }

        Singleton<BattleManager>.Instance.OnGameFailNotify += OnGameFail;
    }

    protected override void Start()
    {
        base.Start();
        if (gameObject.GetComponent<BoxCollider2D>() == null)
        {
            gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        MonsterEntity monster = other.gameObject.GetComponent<MonsterEntity>();
        // A null cannon means the bullet was never fired or was already released, so the hit is
        // ignored.
        if (monster != null && CannonEntity)
        {
            OnAttachTarget(monster);
        }
    }

    protected override void Release()
    {
        if (Singleton<BattleManager>.Instance)
        {
            Singleton<BattleManager>.Instance.OnGameFailNotify -= OnGameFail;
        }

        // The cannon-side handlers and the cannon reference go whenever there is a cannon; the
        // target's handler only when the cannon still has a target.
        if (CannonEntity != null)
        {
            if (CannonEntity.CurTargetMonsterEntity != null)
                CannonEntity.CurTargetMonsterEntity.OnEntityDieNotify -= OnMonsterTargetDie;
            CannonEntity.OnEntityDieNotify -= OnCannonDie;
            CannonEntity.OnCannonTargetChangeNotify -= OnOnCannonTargetChange;
            CannonEntity = null;
        }

        base.Release();
    }

    protected virtual void OnGameFail()
    {
        Release();
        Singleton<PoolManager>.Instance.DisposeEntity(this, false);
    }

    protected virtual void OnMonsterTargetDie(Entity target)
    {
        Release();
        Singleton<PoolManager>.Instance.DisposeEntity(this, false);
    }

    protected virtual void OnCannonDie(Entity target)
    {
        Release();
        Singleton<PoolManager>.Instance.DisposeEntity(this, false);
    }

    /// <summary>
    /// The cannon raises this each time it retargets, so a bullet in flight never outlives a change
    /// of target.
    /// </summary>
    protected virtual void OnOnCannonTargetChange()
    {
        Tools.Debug(GlobalEnum.DebugColor.Green, "子弹 当前目标发生变化：自己摧毁," + gameObject.name);
        Release();
        Singleton<PoolManager>.Instance.DisposeEntity(this, false);
    }

    protected abstract void OnAttachTarget(MonsterEntity monster);


    /// <summary>
    /// Subclasses call this first, because their movement reads
    /// CannonEntity.CurTargetMonsterEntity, which is stored and subscribed here.
    /// </summary>
    public virtual void Fire(CannonEntity cannon)
    {
        CannonEntity = cannon;
        CannonEntity.OnEntityDieNotify += OnCannonDie;
        CannonEntity.OnCannonTargetChangeNotify += OnOnCannonTargetChange;
        CannonEntity.CurTargetMonsterEntity.OnEntityDieNotify += OnMonsterTargetDie;
    }
}
