/*
 * Reward pickup that can load a new sprite, flies to the world origin and bobs, then returns
 * itself to the pool when the sequence completes.
 */
using UnityEngine;
using DG.Tweening;
public class GrassRewardsEntity : NoActorEntity
{
    public void InitData(string path="")
    {
        m_DestoryPath = "Prefabs/Game/SenceRewards";
        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.Layer.Cannon.ToString());

        if (!string.IsNullOrEmpty(path))
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(path, AssetType.Atlas);
        }
        StartTween();
    }
     private void StartTween()
    {
        Sequence mSequence = DOTween.Sequence();
        mSequence.SetAutoKill(true);
        mSequence.Append(transform.DOMove(Vector3.zero, 0.5f).SetEase(Ease.OutQuad));
        // Three 0.2 s yoyo loops go up, down and up, ending at y 0.2 about 1.1 s after the start.
        mSequence.Append(transform.DOMoveY(0.2f, 0.2f).SetLoops(3, LoopType.Yoyo));
        mSequence.OnComplete(() =>
        {
            Singleton<PoolManager>.Instance.DisposeEntity(this);
        });
        mSequence.Play();
    }
}
