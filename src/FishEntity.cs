/*
 * Runs the base InitData with the given path and parent, then calls InitSpine(false).
 */
using UnityEngine;

public class FishEntity : NoActorEntity
{
    

    #region 父类重写
    public override void InitData(string path, Transform parent = null)
    {
        base.InitData(path, parent);

        InitSpine(false);
        

    }
    

    #endregion
}
