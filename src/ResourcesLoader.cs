/*
 * Loads assets from Resources by AssetType. Prefabs are instantiated, while clips, text assets and
 * sprites are returned as loaded, and atlas sprites are found by splitting the path. Any failure,
 * including an unhandled AssetType, logs an error and returns null.
 */
using System;
using UnityEngine;
using UnityEngine.U2D;

public class ResourcesLoader : Singleton<ResourcesLoader>,IResourceMgr
{
    string m_BasePath = "Json/";
    string GetName(string path)
    {
        // For "Prefabs/Cannon/Cannon" this gives "Cannon", which becomes the instance name.
        var array = path.Split("/".ToCharArray());
        if (array.Length == 0) return path;
        return array[array.Length - 1];
    }
    /// <summary>
    /// Resourcesl
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public T Load<T>(string path, AssetType type) where T : UnityEngine.Object
    {
        T obj = default(T);
        switch (type)
        {
            case AssetType.Prefab:
                T prefab = Resources.Load<T>(path);
                if (prefab != null)
                {
                    obj = GameObject.Instantiate(prefab);
                    obj.name = GetName(path);
                }
                break;
            case AssetType.AudioClip:
            case AssetType.TextAsset:
            case AssetType.Sprite:
                obj = Resources.Load<T>(path);
                break;
            case AssetType.Atlas:
                // The last segment is the sprite name and the rest is the atlas path:
                // "UI/Icons/coin" loads atlas "UI/Icons" and its sprite "coin".
                var strs = path.Split("/".ToCharArray());
                var item = strs[strs.Length - 1];
                var atlas = Resources.Load<SpriteAtlas>(path.Replace("/" + item, ""));
                if(atlas!=null) obj = atlas.GetSprite(item) as T;
                break;
        }
        if (obj == null) Debug.LogError(path + " load fail!");
        return obj;
    }
    public void LoadAsync<T>(string path, AssetType type, Action<T> callBack) where T : UnityEngine.Object
    {

    }

    void Start()
    {
        // Keeps the loader alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
}
