/*
 * Airdropped red-packet entity: InitData places it at a fixed start point and tweens it onto a
 * grid cell, and a pointer click opens a reward panel showing a value drawn from its table.
 * Closing or committing that panel runs DestroySelf, so InitData must have set the actor and grid
 * cell before any click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class DropHbEntity : Entity
{
    public AirDropHBTable AirDropHBTable { get; private set; }
    public GridEntity GridEntity { get; private set; }

    private Vector2 m_StartPos = new Vector2(0f, 5f);
    private DropHbActor m_DropHbActor;

    protected override void Init()
    {
        base.Init();
        gameObject.AddComponent<BoxCollider2D>();
        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.Layer.Cannon.ToString());
        UIEvent.AddListener(gameObject, EventTriggerType.PointerClick, OnClick);
    }

    private void OnClick(PointerEventData obj)
    {
        Debug.Log("点击红包！！！");

        // Type 1 uses the small panel and tears down on close; every other type uses the big panel
        // and tears down on commit. Random.Range with int bounds excludes the max, so three values
        // give index 0, 1 or 2.
        if (AirDropHBTable.Type == 1)
        {
            int index = Random.Range(0, AirDropHBTable.Value.Length);
            int value = AirDropHBTable.Value[index];
            ParadropPanel panel = Singleton<UIManager>.Instance.GetPanel<ParadropPanel>();
            panel.InitData(value);
            panel.SetCloseCallBack(DestroySelf);
            panel.Open();
        }
        else
        {
            int index = Random.Range(0, AirDropHBTable.Value.Length);
            int value = AirDropHBTable.Value[index];
            ParadropBigPanel panel = Singleton<UIManager>.Instance.GetPanel<ParadropBigPanel>();
            panel.InitData(value);
            panel.SetCommitAction(DestroySelf);
            panel.Open();
        }
    }

    /// <summary>
    /// Unregisters the actor, clears the cell's link, then returns to the pool, whose Release
    /// clears the remaining fields.
    /// </summary>
    private void DestroySelf()
    {
        SingleDataMgr<WordManager>.Instance.DeleteDropHb(m_DropHbActor);
        GridEntity.SetDropHbEntity(null);
        Singleton<PoolManager>.Instance.DisposeEntity(this);
    }

    public void InitData(string path, GridEntity entity, DropHbActor actor)
    {
        m_DestoryPath = path;
        transform.SetParentKeepScale(Singleton<BattleManager>.Instance.GetDropHbRootTrans());
        m_DropHbActor = actor;
        Position = m_StartPos;
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Cannon.ToString());
        GridEntity = entity;
        AirDropHBTable = actor.AirDropHBTable;
        StartTween();
    }

    protected override void Release()
    {
        UIEvent.RemoveListener(gameObject, EventTriggerType.PointerClick, OnClick);
        AirDropHBTable = null;
        GridEntity = null;
        m_DropHbActor = null;
        base.Release();
    }

    private void StartTween()
    {
        // InCirc starts slow and accelerates into GridEntity.Position over 0.5s.
        transform.DOMove(GridEntity.Position, 0.5f).SetEase(Ease.InCirc);
    }
}
