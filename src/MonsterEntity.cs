/*
 * Monster that walks by way of a MoveComp at its actor's speed, grows in with a short tween and
 * gets a pooled health bar on InitData. When health drops to zero or below, it stops, raises
 * OnEntityDieNotify, unbinds the actor and plays Die before returning to the pool. Otherwise a
 * change plays Hit and resyncs speed. Touching a game target raises OnGameFailNotify, while
 * direction markers flip and redirect it. Hurt and SkillHurt lower actor health, Release disposes
 * attached effects before the base cleanup, and SpineMonsterEntity adds Spine animation that keeps
 * idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MonsterEntity : Entity
{
    public Action OnGameFailNotify;
    public Action<Transform> OnTransformChangeNotify;
    /// <summary>
    /// Null when the actor isn't a MonsterActor or after death unbound it, which makes Hurt and
    /// SkillHurt do nothing.
    /// </summary>
    protected MonsterActor monsterActor { get { return BaseActor as MonsterActor; } }
    protected MoveComp moveCmp;
    private Sprite m_Sprite;

    public Sprite Sprite { get { return m_SpriteRenderer.sprite; } private set { m_SpriteRenderer.sprite = value; } }

    private float m_Speed;
    /// <summary>
    /// The setter pushes to moveCmp, so it works only after InitData created the mover.
    /// </summary>
    public float Speed
    {
        get { return m_Speed; }
        set
        {
            m_Speed = value;
            moveCmp.ChangeSpeed(value);
        }
    }

    private GlobalEnum.NumberDir curDir;
    protected List<EffectEntity> m_EffectEntity = new List<EffectEntity>();
    public List<EffectEntity> EffectEntity
    {
        get => m_EffectEntity;
        set => m_EffectEntity = value;
    }

    protected override void Init()
    {
        base.Init();
        PlayAnim();
    }

    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
        base.InitData(actor, parent, position);
        // Zeroed after base.InitData captured StartLocalScale, so the flip reference stays full
        // size while BornTween grows from nothing.
        LocalScale = Vector3.zero;

        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Monster.ToString());
        // 如果没有 刚体 就加一个
        if (GetComponent<Rigidbody2D>() == null)
        {
            var rd = gameObject.AddComponent<Rigidbody2D>();
            // Kinematic, so MoveComp drives movement while trigger contacts still reach
            // OnTriggerEnter2D.
            rd.isKinematic = true;

            var box = gameObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.5f, 0.5f);
            box.offset = new Vector2(0, -0.065f);
        }

        moveCmp = Tools.GetComponent<MoveComp>(gameObject);
        moveCmp.Move(new MoveData(Direct.Left, monsterActor.Speed));
        Speed = monsterActor.Speed;

        moveCmp.OnTransformChangeNotify += OnTransformParentChanged;

        BornTween();

        MonsterBloodEntity monsterBloodEntity = Singleton<PoolManager>.Instance.GetEntity<MonsterBloodEntity>("Prefabs/Monster/blood/MonsterBlood");

        //怪物血量条
        if (monsterBloodEntity)
        {
            monsterBloodEntity.InitData(monsterActor, "Prefabs/Monster/blood/MonsterBlood", transform);
        }
    }
    /// <summary>
    /// Both heights come from the position at call time: from y 1, growing and rising to 1.5 run
    /// together over 0.2 s, then it drops back to 1 over another 0.2 s.
    /// </summary>
    protected virtual void BornTween()
    {
        Sequence mSequence = DOTween.Sequence();
        mSequence.SetAutoKill(true);
        mSequence.Append(transform.DOScale(Vector3.one * originalScale, 0.2f).SetEase(Ease.InQuart));
        mSequence.Join(transform.DOLocalMoveY(LocalPosition.y + 0.5f, 0.2f).SetEase(Ease.InQuart));
        mSequence.Append(transform.DOLocalMoveY(LocalPosition.y, 0.2f).SetEase(Ease.InQuart));
        mSequence.Play();
    }
    protected override void OnActorChange(Actor actor)
    {
        // The pattern variable shadows the property, so the speed check below still reads the
        // actor after BaseActor is cleared.
        if (actor is MonsterActor monsterActor)
        {
            if (monsterActor.Hp <= 0)
            {
                moveCmp.Stop();
                Tools.Notify(OnEntityDieNotify, this);
                OnEntityDieNotify = null;
                BaseActor = null;
                PlayAnim(GlobalEnum.AniState.Die, 0, () =>
                {
                    Singleton<PoolManager>.Instance.DisposeEntity(this);
                });

                Tools.Notify(OnEntityDieNotify, this);
                OnEntityDieNotify = null;
                BaseActor = null;
            }
            else
            {
                PlayAnim(GlobalEnum.AniState.Hit);
            }

            // The 0.001 tolerance avoids pushing an unchanged speed to the mover.
            if (Math.Abs(Speed - monsterActor.Speed) > 0.001f)
            {
                Speed = monsterActor.Speed;
            }

        }

    }

    private void OnTransformParentChanged()
    {
        Tools.Notify(OnTransformChangeNotify, transform);
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        Entity entity = other.GetComponent<Entity>();
        if (entity != null)
        {
            if (entity is GameTargetEntity gameTargetEntity)
            {
                Tools.Notify(OnGameFailNotify);
            }
            else if (entity is DirectEntity directEntity)
            {
                switch (directEntity.Direct)
                {
                    // Example: StartLocalScale (1,1,1) becomes (-1,1,1) for Left; other directions
                    // keep the scale but still redirect movement.
                    case Direct.Left: LocalScale = new Vector3(-StartLocalScale.x, StartLocalScale.y, StartLocalScale.z); break;
                    case Direct.Right: LocalScale = StartLocalScale; break;
                }

                if (moveCmp != null && monsterActor != null)
                {
                    moveCmp.Move(new MoveData(directEntity.Direct, monsterActor.Speed));
                }
            }
        }
    }

    protected override void Release()
    {
        // Assumes InitData ran, since moveCmp is dereferenced before being cleared.
        moveCmp.OnTransformChangeNotify -= OnTransformParentChanged;
        OnGameFailNotify = null;
        OnTransformChangeNotify = null;

        BaseActor = null;
        moveCmp = null;
        //回收怪物身上的特效
        if (m_EffectEntity.Count != 0)
        {
            for (int i = 0; i < m_EffectEntity.Count; i++)
            {
                Singleton<PoolManager>.Instance.DisposeEntity(m_EffectEntity[i]);
            }
        }

        m_EffectEntity.Clear();
        base.Release();
    }

    public void Hurt(CannonEntity cannonEntity)
    {
        if (monsterActor == null || cannonEntity.CurTargetMonsterEntity == null)
        {
            return;
        }
        // Only the cannon's current target takes damage; hits on any other monster are ignored.
        if (cannonEntity.CurTargetMonsterEntity.Guid == monsterActor.Guid)
        {
            ParticleEffectEntity effectEntity = Singleton<PoolManager>.Instance.GetEntity<ParticleEffectEntity>(cannonEntity.FireAttackdePath);
            effectEntity.InitEffect( cannonEntity.FireAttackdePath, this);
            effectEntity.PlayAnim(null);

            if (cannonEntity.Crit > Tools.GetRandomPercent())//暴击
            {
                // Critical hits deal 1.5 times, truncated: Hurt 7 becomes 10.
                monsterActor.Hp -= (int)(cannonEntity.Hurt * 1.5f);
                CristicalNumber(cannonEntity);
            }
            else
            {
                monsterActor.Hp -= cannonEntity.Hurt;
                NormalNumber(cannonEntity);
            }

            if (!string.IsNullOrEmpty(cannonEntity.EndAudioPath))
            {
                Singleton<AudioMgr>.Instance.Play(cannonEntity.EndAudioPath, false, 1f, null);
            }
        }
    }

    public void SkillHurt(int hurt)
    {
        if (monsterActor == null)
        {
            return;
        }
        monsterActor.Hp -= hurt;
    }

    //普通伤害
    protected void NormalNumber(CannonEntity cannonEntity)
    {
    }

    //暴击
    protected void CristicalNumber(CannonEntity cannonEntity)
    {
    }
}

public class SpineMonsterEntity : MonsterEntity
{
    public override void InitData(Actor actor, Transform parent, Vector3 position)
    {
        base.InitData(actor, parent, position);

        // Runs after base.InitData with idle kept; the sorting layer is set again because the
        // Spine mesh renderer is only known once InitSpine found it.
        InitSpine(true);
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Monster.ToString());
    }
}
