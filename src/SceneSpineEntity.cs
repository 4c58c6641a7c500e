/*
 * Sets up a scene Spine entity on the Monster sorting layer, found by name, then applies the given
 * layer.
 */
using UnityEngine;

public class SceneSpineEntity : NoActorEntity
{
    public void InitData(string path, Transform parent = null, bool keepIdle = true, GlobalEnum.Layer layer = GlobalEnum.Layer.Default)
    {
        base.InitData(path, parent);
        InitSpine(keepIdle);
        SortingLayer = UnityEngine.SortingLayer.NameToID(GlobalEnum.EntityLayer.Monster.ToString());
        Layer = layer;
    }
}
