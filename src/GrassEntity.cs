/*
 * Makes a grass entity that rolls a reward when tapped. InitData reads the GrassTable rows,
 * keeping row 0's probability as the collection-item threshold and row 1's as the coin upper
 * bound, then adds a 2D collider and a pointer-click listener. A click plays the Interact
 * animation, and its completion callback runs PlayReward, which draws one integer from 0 to 99 and
 * may spawn a pooled reward entity under the grass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 草从
/// </summary>
public class GrassEntity : NoActorEntity
{
    List<GrassTable> tableList = new List<GrassTable>();
    /// <summary>
    ///金币
    /// </summary>
    private int coinRandomNum;
    /// <summary>
    /// 绘卷碎片
    /// </summary>
    private int ganerrayRandomNum;

    #region 父类重写
    public override void InitData(string path, Transform parent = null)
    {
        tableList = Singleton<TableManager>.Instance.GetTables<GrassTable>();
        // Needs at least two GrassTable rows; both values are percentages compared with the 0–99
        // roll.
        coinRandomNum = tableList[1].Probability;
        ganerrayRandomNum = tableList[0].Probability; ;

        base.InitData(path, parent);
        InitSpine(false);

        this.gameObject.AddComponent<BoxCollider2D>();
        UIEvent.AddListener(this.gameObject, EventTriggerType.PointerClick, OnGrassClick);
    }



    #endregion

    private void OnGrassClick(PointerEventData obj)
    {
         PlayAnim(GlobalEnum.AniState.Interact, 0, ()=>{
            PlayReward();
         });

    }

    /// <summary>
    /// 奖励  区分挖宝的奖励状态
    /// </summary>
    private void PlayReward()
    {
        int randomNumber = Random.Range(0, 100);
        Debug.Log("随机数 randomNumber == " + randomNumber);
        if (randomNumber < ganerrayRandomNum)
        {
            Debug.Log("奖励图鉴物品");
            GanerrayData ganerrayData = SingleDataMgr<GanerrayDataMgr>.Instance.RandomCollectItem();
            // When RandomCollectItem returns null, the roll yields nothing, not a coin.
            if(ganerrayData != null)
            {
                GrassRewardsEntity entity = Singleton<PoolManager>.Instance.GetEntity<GrassRewardsEntity>("Prefabs/Game/SenceRewards");
                entity.InitData(ganerrayData.ItemPath);
                Tools.SetParentKeepScale(entity.transform, transform);
            }
        }

        // The ranges never overlap: with thresholds 20 and 60, rolls 0–19 give an item, 20–60 give
        // one coin, and 61–99 give nothing.
        if (ganerrayRandomNum<=randomNumber&& randomNumber<= coinRandomNum)
        {
            Debug.Log("奖励金币");
            GrassRewardsEntity entity = Singleton<PoolManager>.Instance.GetEntity<GrassRewardsEntity>("Prefabs/Game/SenceRewards");
            entity.InitData("");
            Tools.SetParentKeepScale(entity.transform, transform);
            SingleDataMgr<SelectTreeDataMgr>.Instance.AddCoin(1);
        }


    }
}
