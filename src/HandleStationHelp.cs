/*
 * Prepares a Tiled map prefab in Awake: it takes the third child as the grid container and spawns
 * basket and shadow sprites under the serialized property objects. It then gives each grid cell's
 * renderer the sorting settings from its Tiled custom properties, through
 * SetRendererLayerBySuperData. GetCannonPos offsets a point by half a tile, using the SuperMap
 * tile size.
 */
using SuperTiled2Unity;
using UnityEngine;

public class HandleStationHelp : NoActorEntity
{
    [HideInInspector]
    public Transform gridParent;

    SuperMap m_SuperMap;

    [SerializeField]
    SuperCustomProperties basket;
    [SerializeField]
    SuperCustomProperties shadow;
    private void Awake()
    {
        // Depends on hierarchy order: grid cells must sit under the child at index 2, and basket
        // and shadow must be assigned in the Inspector.
        gridParent = transform.GetChild(2);
        m_SuperMap = GetComponent<SuperMap>();

        GameObject basketObj = new GameObject("basket");
        
        SpriteRenderer basketRender = basketObj.AddComponent<SpriteRenderer>();
        basketRender.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>("Testures/BackGround/Basket", AssetType.Sprite);
        basketObj.transform.SetParent(basket.transform);
        basketObj.transform.localPosition = Vector3.zero;

        SetRendererLayerBySuperData(basketRender, basket);

        GameObject shadowObj = new GameObject("shadow");

        SpriteRenderer shadowRender = shadowObj.AddComponent<SpriteRenderer>();
        shadowRender.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>("Testures/BackGround/diluyingzi", AssetType.Sprite);
        shadowObj.transform.SetParent(shadow.transform);
        shadowObj.transform.localPosition = Vector3.zero;
        SetRendererLayerBySuperData(shadowRender, shadow);



        // Each grid child is expected to carry a SuperCustomProperties and a SpriteRenderer in its
        // hierarchy.
        for (int i = 0; i < gridParent.childCount; i++)
        {
            SuperCustomProperties superCustomProperties = gridParent.GetChild(i).GetComponent<SuperCustomProperties>();
            SpriteRenderer spriteRenderer = gridParent.GetChild(i).GetComponentInChildren<SpriteRenderer>();
            SetRendererLayerBySuperData(spriteRenderer, superCustomProperties);
        }
    }


    public Vector3 GetCannonPos(Vector3 pos)
    {
        // With 64 by 64 tiles the result is pos plus (0.32, 0.32, 0).
        return pos + new Vector3(m_SuperMap.m_TileWidth * 0.01f / 2, m_SuperMap.m_TileHeight * 0.01f / 2, 0);
    }

    /// <summary>
    /// 数据格配置
    /// </summary>
    /// <param name="data"></param>
    public void SetRendererLayerBySuperData(SpriteRenderer render,SuperCustomProperties data)
    {
        SuperTiled2Unity.CustomProperty customProperty = null;
        data.TryGetCustomProperty("unity:sortingLayerName", out customProperty);
        // Both properties are optional, and a missing one leaves the renderer's setting as it was.
        // The order value must parse as an int, or int.Parse throws.
        if (customProperty != null)
        {
            render.sortingLayerName = customProperty.m_Value;
        }

        SuperTiled2Unity.CustomProperty customPropertyOrder = null;
        data.TryGetCustomProperty("unity:sortingOrder", out customPropertyOrder);
        if (customPropertyOrder != null)
        {
            render.sortingOrder = int.Parse(customPropertyOrder.m_Value);
        }
    }
}
