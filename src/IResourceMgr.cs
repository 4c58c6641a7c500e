using System;

/// <summary>
/// 资源加载接口 (ResourcesLoader, AssetBundleLoader)
/// </summary>
public interface IResourceMgr
{
    T Load<T>(string path, AssetType type) where T : UnityEngine.Object;
    void LoadAsync<T>(string path, AssetType type, Action<T> callBack) where T : UnityEngine.Object;
}
