/*
 * Grid cell that tracks whether a cannon or a dropped item sits on it and settles what happens
 * when a dragged cannon is released onto it. ExchangePos finds both cannons' actors, then leaves
 * the dragged cannon where it was, moves it into an empty cell, or merges equal-level same-type
 * cannons into one level higher. It turns an equal-level pair of different types into a mutant
 * type when BattleManager offers one, and otherwise swaps their grid indices. The cell's position
 * is its actor's Id, and actors' GridIndex values link cannons to cells.
 */
using UnityEngine;

public class GridEntity : Entity
{
    // 表示格子是否可以放炮台
    public bool m_CanDrop = true;
    public bool CanDrop { get { return m_CanDrop; } private set { m_CanDrop = value; } }
    private float m_GridWidth;
    public float gridWidth { get { return m_GridWidth; } private set { m_GridWidth = value; } }
    private float m_GridHeight;
    public float gridhHeight { get { return m_GridHeight; } private set { m_GridHeight = value; } }

    private CannonEntity m_CurCannonEntity;
    private DropHbEntity m_DropHbEntity;

    /// <summary>
    /// CanDrop follows whichever of this and CurDropHbEntity was assigned last; clearing either
    /// makes the cell droppable.
    /// </summary>
    public CannonEntity CurCannonEntity
    {
        get { return m_CurCannonEntity; }

        private set
        {
            m_CurCannonEntity = value;
            CanDrop = m_CurCannonEntity == null;
        }

    }

    public DropHbEntity CurDropHbEntity
    {
        get { return m_DropHbEntity; }

        private set
        {
            m_DropHbEntity = value;
            CanDrop = m_DropHbEntity == null;
        }

    }

    private int m_Index;

    /// <summary>
    /// Needs a bound actor, since the index is read from it.
    /// </summary>
    public int Index { get { return BaseActor.Id; } }

    // 设置格子的大小
    public void SetGridSize(float width, float height)
    {
        gridWidth = width;
        gridhHeight = height;
    }

    // 设置格子管理的炮台
    public void SetCannonEntity(CannonEntity entity)
    {
        CurCannonEntity = entity;
    }

    // 设置格子上的掉落物
    public void SetDropHbEntity(DropHbEntity entity)
    {
        CurDropHbEntity = entity;
    }

    /// <summary>
    /// 交换位置
    /// </summary>
    /// <param name="cannon"></param>
    public void ExchangePos(CannonEntity cannon)
    {
        // The dragged cannon's actor is found by Guid; without one nothing changes.
        CannonActor selectCannonActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<CannonActor>(cannon.Guid);

        if (selectCannonActor == null) { return; }
        //如果有掉落的水果，就返回原地
        if (CurDropHbEntity != null)
        {
            selectCannonActor.GridIndex = selectCannonActor.GridIndex;
        }
        else if (CanDrop)  //如果要移动的格子为空，直接交换
        {

            // The source cell is cleared before this cell takes the cannon.
            Singleton<BattleManager>.Instance.GetGrids()[selectCannonActor.GridIndex]?.SetCannonEntity(null); //把原来位置上的格子数据移除
            CurCannonEntity = cannon;
            selectCannonActor.GridIndex = Index;
        }
        else
        {
            CannonActor curCannonActor = SingleDataMgr<WordManager>.Instance.GetActorByGuId<CannonActor>(CurCannonEntity.Guid);
            if (curCannonActor == null || selectCannonActor == null) { return; }
            // Computed up front but read only in the equal-level, different-type branch, where a
            // value above 0 means a mutation exists.
            int mutantFruitType = Singleton<BattleManager>.Instance.GetMutantFruitType(CurCannonEntity.CannonType, cannon.CannonType);
            if (CurCannonEntity.Lv == cannon.Lv) //如果等级相同
            {
                if (CurCannonEntity.AttackType == cannon.AttackType) //如果类型相同
                {
                    cannon.DisappearType = GlobalEnum.DisappearType.Combine;
                    CurCannonEntity.DisappearType = GlobalEnum.DisappearType.Combine;
                    //如果类型相同，判断是否是最高等级，如果是，则交换位置返回
                    const int maxLv = 5;
                    // At level 5 or above no merge happens and the cannons swap cells, though both
                    // were already marked Combine.
                    if (cannon.Lv >= maxLv)
                    {
                        Debug.Log("水果等级到达最大等级，交换位置。");
                        int newId = curCannonActor.GridIndex;
                        curCannonActor.GridIndex = selectCannonActor.GridIndex;
                        selectCannonActor.GridIndex = newId;
                        CurCannonEntity = cannon;
                    }
                    else //否则进行水果升级
                    {
                        // Example: two level 2 cannons of one type leave one level 3 cannon here,
                        // keeping its attack type.
                        selectCannonActor.Dead();
                        curCannonActor.ChangeCannon(cannon.Lv + 1, cannon.AttackType);
                        SingleDataMgr<GuideMgr>.Instance.GuideStep(12);
                    }


                }
                else if (mutantFruitType > 0)
                {
                    cannon.DisappearType = GlobalEnum.DisappearType.SpecialCombine;
                    CurCannonEntity.DisappearType = GlobalEnum.DisappearType.SpecialCombine;
                    //如果类型不同，则检测能否产生变异
                    selectCannonActor.Dead();
                    curCannonActor.ChangeCannon(cannon.Lv, mutantFruitType);
                    Singleton<BattleManager>.Instance.GetGrids()[selectCannonActor.GridIndex]?.SetCannonEntity(null); //把原来位置上的格子数据移除
                    SingleDataMgr<GuideMgr>.Instance.GuideStep(13);
                }
                else
                {
                    //如果类型不同，并且不能产生变异，则交换位置返回
                    int newId = curCannonActor.GridIndex;
                    curCannonActor.GridIndex = selectCannonActor.GridIndex;
                    selectCannonActor.GridIndex = newId;
                    CurCannonEntity = cannon;
                }
            }
            else
            {
                Debug.Log("类型不一致，交换位置");
                //如果类型不同，则交换位置返回
                int newId = curCannonActor.GridIndex;
                curCannonActor.GridIndex = selectCannonActor.GridIndex;
                selectCannonActor.GridIndex = newId;
                CurCannonEntity = cannon;

            }
        }
    }
}
