/*
 * Plays a tree's Spine animations and owns the three fruits hanging on it. Awake reserves three
 * FruitItem slots. InitData destroys any existing fruits, then for each slot loads a new fruit
 * prefab from the cannon table's path. It binds each fruit to the bone named at the same index in
 * treeResTable.FruitBone.
 */
using static GlobalEnum;
using Spine.Unity;
using UnityEngine;

public class TreeSpine : MonoBehaviour
{
    private SkeletonAnimation SpineAnimation;
    private FruitItem[] m_FruitItems;
    private MeshRenderer m_AnimRenderer;

    public FruitItem[] FruitItems
    {
        get { return m_FruitItems; }
    }
    
    private void Awake()
    {
        SpineAnimation = GetComponent<SkeletonAnimation>();
        m_FruitItems = new FruitItem[3];
    }

    // Start is called before the first frame update
    void Start()
    {
        m_AnimRenderer = GetComponent<MeshRenderer>();
        if (m_AnimRenderer)
            m_AnimRenderer.sortingLayerName = GlobalEnum.EntityLayer.Monster.ToString();
        PlayAnim(AniState.Idle);
    }

    public void PlayAnim(AniState anim)
    {
        // Plays the requested clip once on track 0, then queues the idle loop after it with no
        // delay.
        SpineAnimation.AnimationState.SetAnimation(0, anim.ToString(), false);
        SpineAnimation.AnimationState.AddAnimation(0, AniState.Idle.ToString(), true, 0);
    }

    public void InitData(CannonTable table, TreeResTable treeResTable)
    {
        for (int i = 0; i < m_FruitItems.Length; i++)
        {
            if (m_FruitItems[i] != null)
            {
                Destroy(m_FruitItems[i].gameObject);
            }
        }
        for (int j = 0; j < m_FruitItems.Length; j++)
        {
            var go = ResourceMgr.GetManager(LoadType.Resource).Load<GameObject>(table.Path, AssetType.Prefab);
            Tools.SetParent(go.transform, this.transform);
            m_FruitItems[j] = Tools.GetComponent<FruitItem>(go);
            // FruitBone must hold at least three bone names, one per slot.
            string bone = treeResTable.FruitBone[j];
            m_FruitItems[j].InitFruit(SpineAnimation, bone);
        }
    }
}
