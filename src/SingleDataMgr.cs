/*
 * Gives each type argument one lazily created instance, built with new T() on first read of
 * Instance; the null check runs under that type's static lock.
 */
using UnityEngine;

/// <summary>
/// 单例数据管理类（非 mono 类型）
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingleDataMgr<T>
    where T : new()
{
    private static object mLock = new object();
    protected static T m_Instance;
    public static T Instance
    {
        get
        {
            lock (mLock)
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
            }
            return m_Instance;
        }
    }
}
