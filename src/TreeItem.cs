/*
 * Shows one tree and its fruit for a TreeActor, and turns ripe fruit into cannons when the player
 * clicks. SetData subscribes to the actor's grow and ripe events, builds the tree prefab for the
 * current level, and replays each fruit's progress. Show(false) unsubscribes and clears the actor.
 * A click asks the actor to ripen a fruit, unless the cannon grid is full. The actor's ripe event
 * then creates a cannon and tweens it in from that fruit.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TreeItem : MonoBehaviour
{
    /// <summary>
    /// Actor whose events this item listens to, or null while the item is hidden.
    /// </summary>
    private TreeActor m_Actor;
    private TreeSpine m_TreeSpine;
    private Sequence m_RipeTween;
    void Awake()
    {
        UIEvent.AddListener(gameObject, EventTriggerType.PointerClick, OnItemClick);
        Tools.GetComponent<BoxCollider2D>(gameObject);
        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.Layer.Tree.ToString());
        // Items start inactive and stay hidden until SetData is called.
        Show(false);
    }

    public void Show(bool state)
    {
        gameObject.SetActive(state);
        // Hiding unsubscribes, so a hidden item no longer reacts to its old actor's events.
        if (m_Actor != null && !state)
        {
            m_Actor.OnTreeGrowNotify -= OnTreeGrow;
            m_Actor.OnRipeFuritNotify -= OnRipeFurit;
            m_Actor = null;
        }
    }

    public void SetData(TreeActor actor, int id)
    {
        // A visible item given new data first stops listening to the actor it had.
        if (m_Actor != null)
        {
            m_Actor.OnTreeGrowNotify -= OnTreeGrow;
            m_Actor.OnRipeFuritNotify -= OnRipeFurit;
        }
        m_Actor = actor;
        m_Actor.OnTreeGrowNotify += OnTreeGrow;
        m_Actor.OnRipeFuritNotify += OnRipeFurit;
        Show(true);
        // Runs before the replay loop, so the progress is shown on the new prefab's fruit items.
        InitFruit(actor);
        if (m_TreeSpine)
            m_TreeSpine.PlayAnim(GlobalEnum.AniState.Idle);
        for (int i = 0; i < m_Actor.FruitDatas.Count; i++)
            OnTreeGrow(m_Actor.FruitDatas[i].Progress, i);
    }

    void PlayRipeTween(CannonEntity cannonEntity, Vector3 targetPos, Action finish = null)
    {
        m_RipeTween = DOTween.Sequence();
        m_RipeTween.SetAutoKill(true);
        // From() makes the cannon start at targetPos and move to its own position. Its scale grows
        // from 0.5 over one second while the move takes 0.6 seconds.
        m_RipeTween.Append(cannonEntity.transform.DOMove(targetPos, 0.6f).From());
        m_RipeTween.Join(cannonEntity.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1.0f).From());
        m_RipeTween.onComplete += () => { Tools.Notify(finish); };
    }

    private void OnRipeFurit(int index)
    {
        // The guide step runs before the actor null check, so it fires even without an actor.
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
            SingleDataMgr<GuideMgr>.Instance.GuideStep(11);
        if (m_Actor == null)
            return;
        if (m_TreeSpine)
        {
            m_TreeSpine.PlayAnim(GlobalEnum.AniState.Interact);
            CannonEntity cannon = Singleton<BattleManager>.Instance.CreateCannon(1, m_Actor.TreeTable.Type, Singleton<BattleManager>.Instance.m_NeedGuide ? 3 : -1);
            if (cannon != null)
            {
                // The fruit resets to zero progress only when a cannon was actually created.
                m_TreeSpine.FruitItems[index].ShowFruit(0f);
                PlayRipeTween(cannon, m_TreeSpine.FruitItems[index].Position, null);
            }
        }
    }

    void InitFruit(TreeActor actor)
    {
        // Each call destroys the previous tree, so at most one tree prefab sits under this item.
        if (m_TreeSpine)
            Destroy(m_TreeSpine.gameObject);

        GameLevelTable levelTab = Singleton<TableManager>.Instance.GetTableById<GameLevelTable>(SingleDataMgr<WordManager>.Instance.CurLevelData.TableLevel);
        if (levelTab == null)
            return;
        var treeResTab = Singleton<TableManager>.Instance.GetTableById<TreeResTable>(levelTab.TreeResId);
        if (treeResTab == null)
            return;

        GameObject go = ResourceMgr.GetManager(LoadType.Resource).Load<GameObject>(treeResTab.Path, AssetType.Prefab);
        Tools.SetParent(go.transform, transform);
        m_TreeSpine = Tools.GetComponent<TreeSpine>(go);
        // The fruit's cannon table comes from the actor's TakeFruitsId.
        int index = actor.TreeTable.TakeFruitsId;
        CannonTable cannonTable = Singleton<TableManager>.Instance.GetTableById<CannonTable>(index);
        m_TreeSpine.InitData(cannonTable, treeResTab);
    }


    void OnTreeGrow(float pro, int index)
    {
        // Fruit indices past the prefab's FruitItems are ignored.
        if (m_TreeSpine != null && index < m_TreeSpine.FruitItems.Length)
            m_TreeSpine.FruitItems[index].ShowFruit(pro);
    }

    private void OnItemClick(PointerEventData obj)
    {
        var tip = Singleton<UIManager>.Instance.GetPanel<TipPanel>();

        // A full grid is checked first, so in that case the click ripens nothing.
        if (Singleton<BattleManager>.Instance.CannonGridFullUp())
        {
            tip.InitData("请拖动合成或者使用水果！");
            tip.Open(null);
            return;
        }
        // A true result leads to the actor's ripe event, which OnRipeFurit handles.
        if (!m_Actor.RipeFurit())
        {
            tip.InitData("当前这棵树没有果子成熟！");
            tip.Open(null);
            Debug.Log("------当前这棵树没有果子成熟--------");
        }
    }

}
