/*
 * Keeps one queue of inactive entities per resource path. GetEntity reuses a queued entity or
 * loads a fresh prefab copy, and DisposeEntity returns an entity to the queue named by its
 * DestoryPath or destroys it. A path's queue exists only after GetEntity has been asked for that
 * path, so an entity whose path was never requested is logged as an error instead of being pooled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;


public class PoolManager : Singleton<PoolManager>
{
    //对象池最大数量
	const int MaxCount = 20;
    //资源对象池
    Dictionary<string, Queue<Entity>> pools = new Dictionary<string, Queue<Entity>>();
    /// <summary>
    /// 销毁该对象的时候调用，释放资源
    /// </summary>
    protected override void OnDestroy()
    {
        // Only the queues are dropped; entities still queued are not destroyed here.
        pools.Clear();
        base.OnDestroy();
    }


    /// <summary>
    /// 获取子类的泛型类型
    /// </summary>
    /// <param name="type"></param>
    /// <param name="generic"></param>
    /// <returns></returns>
    public static bool HasImplementedRawGeneric([NotNull] Type type, [NotNull] Type generic)
    {
        if (type == null) throw new ArgumentNullException("type");
        if (generic == null) throw new ArgumentNullException("generic");

        // Check all interfaces for a match
        if (type.GetInterfaces().Any(test => generic == (test.IsGenericType ? test.GetGenericTypeDefinition() : test)))
            return true;

        // Start from the current type and step outwards
        while (type != null && type != typeof(object))
        {
            // Closed types are reduced to their generic definition, so a class deriving from
            // Singleton<PoolManager> matches typeof(Singleton<>).
            if (generic == (type.IsGenericType ? type.GetGenericTypeDefinition() : type)) return true;
            // Go to the base type and repeat
            type = type.BaseType;
        }
        return false;
    }

    /// <summary>
    /// 资源加载并且放入到对象池中
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    T Load<T>(string path) where T : Entity
    {
        // Prefabs come back already instantiated and named after the last path segment; null means
        // nothing was found at the path.
        GameObject Obj = ResourceMgr.GetManager(LoadType.Resource).Load<GameObject>(path, AssetType.Prefab);

        if (Obj == null) return null;
       

        // The component is added if missing, so any prefab at the path can serve as a T.
        var com = Obj.GetComponent<T>();
        if (com == null)
        {
            com = Obj.AddComponent<T>();
        }
        return com;
    }


    /// <summary>
    /// 通过资源路径获取对应的资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T GetEntity<T>(string path) where T : Entity
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (pools.ContainsKey(path))
        {
            if (pools[path].Count > 0)
            {
                var entity = pools[path].Dequeue();
                // Entries destroyed elsewhere are dropped and the next one is tried; this ends when
                // the queue is empty and a new copy loads.
                if (entity == null)
                {
                    return GetEntity<T>(path);
                }
                // Pooled entities were deactivated on dispose, so they are switched back on here.
                entity.Active = true;
                return (T)entity;
            }
            return Load<T>(path);
        }
        // Registering the queue on first request is what later lets DisposeEntity accept entities
        // for this path.
        pools.Add(path, new Queue<Entity>());
        return Load<T>(path);
    }

    /// <summary>
    /// 回收用过的资源
    /// </summary>
    /// <param name="go"></param>
    public void DisposeEntity(Entity entity, bool destory = false)
    {

        if (entity == null) return;

        // With destory set, the entity is cleaned up and destroyed even if it came from a pool.
        if (destory)
        {
            entity.Dipose();
            entity.Active = false;
            GameObject.Destroy(entity.gameObject);
            return;
        }
        if (!string.IsNullOrEmpty(entity.DestoryPath))
        {
            if (pools.ContainsKey(entity.DestoryPath))
            {
                // Stops the same entity from being queued twice.
                if (!pools[entity.DestoryPath].Contains(entity))
                {
                    entity.LocalScale = Vector3.one;
                    entity.Dipose();
                    entity.Active = false;
                    // The check runs before enqueueing, so a queue holds at most MaxCount + 1 = 21
                    // entities; the next one is destroyed after being cleaned up.
                    if (pools[entity.DestoryPath].Count > MaxCount)
                    {
                        Tools.Debug(GlobalEnum.DebugColor.Red, entity.name + "真正销毁！对象池已满！");
                        GameObject.Destroy(entity.gameObject);
                        return;
                    }
                    pools[entity.DestoryPath].Enqueue(entity);
                }
                else
                {
                    Tools.Debug(GlobalEnum.DebugColor.Yellow, "对象已经回收过了-->" + entity.DestoryPath);
                }
            }
            else
            {
                Debug.LogError("资源不是来自对象池：" + entity.DestoryPath);
            }
        }
        else
        {
            Debug.LogError("回收对象资源路径不能为空！" + entity.DestoryPath);

        }
    }
}
