/*
 * Entity variants that skip the base InitData(actor, parent, position), which they override to do
 * nothing. BloodEntity binds an actor and destroy path and subscribes to its changes.
 * NoActorEntity only records a path and an optional parent. MonsterBloodEntity is a health bar
 * that scales its sprite by remaining health and disposes itself when health reaches zero or the
 * game fails.
 */
using UnityEngine;

public class BloodEntity : Entity
{
    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
    }

    public virtual void InitData(Actor actor, string path, Transform parent)
    {
        BaseActor = actor;
        m_DestoryPath = path;
        Tools.SetParentKeepScale(transform, parent);
        // Entity.Release removes this subscription, since BaseActor stays set.
        BaseActor.ActorChangeNotify += OnActorChange;
    }
}

public class NoActorEntity : Entity
{
    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
    }

    public virtual void InitData(string path, Transform parent = null)
    {
        m_DestoryPath = path;
        if(parent != null)
        {
            Tools.SetParentKeepScale(transform, parent);
        }
    }
}


public class MonsterBloodEntity : BloodEntity
{
    [SerializeField]
    private SpriteRenderer sp;

    public override void InitData(Actor actor, string path, Transform parent)
    {
        base.InitData(actor, path, parent);

        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.UI.ToString());

        sp.transform.localScale = Vector3.one;
        LocalPosition = new Vector3(0,0.6f, 0);
        LocalScale = Vector3.one ;
        Singleton<BattleManager>.Instance.OnGameFailNotify += UnShow;
    }

    protected override void Release()
    {
        if (Singleton<BattleManager>.Instance)
        {
            // The fail handler added in InitData is removed only while BattleManager still exists.
            Singleton<BattleManager>.Instance.OnGameFailNotify -= UnShow;
        }
      
        base.Release();
    }

    protected override void OnActorChange(Actor actor)
    {
        base.OnActorChange(actor);
        if(actor is MonsterActor monster)
        {
            if (monster.Hp <= 0)
            {
                Singleton<PoolManager>.Instance.DisposeEntity(this);
            }
            else
            {
                // Width is Hp / MaxHp: Hp 30 of 120 gives an x scale of 0.25.
                sp.transform.localScale = new Vector3((float)monster.Hp / monster.MaxHp, 1, 1);
            }
        }
    }

    void UnShow()
    {
        sp.transform.localScale = Vector3.one;
        Singleton<PoolManager>.Instance.DisposeEntity(this);
    }
}
