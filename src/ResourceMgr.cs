/*
 * Picks the loader: LoadType.Resource gives ResourcesLoader, every other value gives
 * AssetBundleLoader.
 */
using UnityEngine;


public class ResourceMgr
{
    public static IResourceMgr GetManager(LoadType type = LoadType.Resource)
    {
        if (type == LoadType.Resource)
            return Singleton<ResourcesLoader>.Instance;
        return Singleton<AssetBundleLoader>.Instance;
    }
}
