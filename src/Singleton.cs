/*
 * Gives each component type T one shared instance, found in the scene or created on a new
 * GameObject named after T on first access.
 */
using UnityEngine;

/// <summary>
/// 该类属于MonoBehaviour
/// </summary>
/// <typeparam name="T"></typeparam>
public class Singleton<T> : MonoBehaviour where T : Component
{
    //保存实例
    private static T instance;
    //加锁
    private static object _lock = new object();
    /// <summary>
    /// Static per T: once an instance of T is destroyed, Instance returns null unless
    /// GlobalGameData.ResetSingleton is set.
    /// </summary>
    protected static bool Destory = false;
    //获取单例
    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                //解决应用程序退出时，在创建去资源的情况
                if (Destory&&!GlobalGameData.ResetSingleton)
                {
                    return default(T);
                }
                // A found or created instance is cached and reused until Unity destroys it.
                if (instance == null)
                {
                    //在场景中查找T类型实例
                    instance = FindObjectOfType(typeof(T)) as T;
                    //如果没有，将GameObject添加到场景中
                    if (instance == null)
                    {
                        //创建GameObject并tT类型作为其组件
                        instance = new GameObject { name = typeof(T).Name }.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// 单例析构
    /// </summary>
    protected virtual void OnDestroy()
    {
        //如果单例对象销毁之前可以修改不再创建
        Destory = true;
    }
}
