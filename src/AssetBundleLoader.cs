/*
 * Implements IResourceMgr as a singleton. Its Load returns null for every path, and its LoadAsync
 * never invokes the callback.
 */
using System;
using UnityEngine;

public class AssetBundleLoader : Singleton<AssetBundleLoader>, IResourceMgr
{
    public T Load<T>(string path, AssetType type) where T : UnityEngine.Object
    {
        return null;
    }

    public void LoadAsync<T>(string path, AssetType type, Action<T> callBack) where T : UnityEngine.Object
    {
    }
}
