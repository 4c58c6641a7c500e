// Stand-in for UnityEngine.Object (the Unity engine is not here): names, ids, fake-null, Destroy, Find, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal string m_Name = "";
        internal readonly int m_Id = ++s_NextId;
        internal bool m_Destroyed;

        public string name
        {
            get => this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
            set { if (this is Component c && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value ?? ""; else m_Name = value ?? ""; }
        }
        public int GetInstanceID() => m_Id;

        internal static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => other == null ? m_Destroyed : other is Object o && this == o;
        public override int GetHashCode() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.s_DestroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Lifecycle.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if ((object)go.transform.parent != null) { Log.Warn("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_DontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            // Only components are matched here, so asking for typeof(GameObject) gives null in
            // this stub, while Unity also returns active GameObjects.
            foreach (var go in Lifecycle.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var go in Lifecycle.SceneObjects())
                if (includeInactive || go.activeInHierarchy)
                {
                    if ((Object)go is T g) list.Add(g);
                    foreach (var c in go.m_Components) if (c is T t) list.Add(t);
                }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true);
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute { }

    public enum Space { Self = 1 }

    internal static class Log
    {
        internal static void Error(string msg) => Console.Error.WriteLine(msg);
        internal static void Warn(string msg) => Console.Error.WriteLine(msg);
        internal static void Exception(Exception e) => Console.Error.WriteLine(e.ToString());
    }
}
