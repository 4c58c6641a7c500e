// Stand-in for Unity's message dispatch and serializer rules (the Unity engine is not here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        // The method and whether it takes the argument (GetParameters copies an array on every call).
        static readonly Dictionary<(Type, string), (MethodInfo m, bool hasArg)> s_Cache = new Dictionary<(Type, string), (MethodInfo, bool)>();

        // Most-derived declaration of that name wins, as Unity finds messages.
        static (MethodInfo m, bool hasArg) Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(SerialRules.Declared))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 1)) m = mi;
            return s_Cache[(type, name)] = (m, m != null && m.GetParameters().Length == 1);
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            var (m, hasArg) = Find(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, hasArg ? new[] { arg } : null);
                // Any message that returns IEnumerator is run as a coroutine here, while Unity
                // does this only for some messages such as Start and rejects Awake, Update and
                // OnEnable as coroutines.
                if (r is IEnumerator e && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Log.Exception(e.InnerException ?? e); }
            catch (ArgumentException e) { Log.Exception(e); }
            return true;
        }
    }

    internal static class SerialRules
    {
        /// <summary>
        /// Nesting stops at depth 7 in this stub, while Unity's serializer stops at a depth of 10.
        /// </summary>
        internal const int MaxDepth = 7;
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();
        static int s_FillDepth;

        static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ValueType);

        // Public or [SerializeField] instance fields, not readonly/const/[NonSerialized], inherited ones too.
        internal static FieldInfo[] Fields(Type type) => Collect(type, false);

        // Every writable instance field below Behaviour/Component (engine components keep all their state).
        internal static FieldInfo[] AllFields(Type type) => Collect(type, true);

        static FieldInfo[] Collect(Type type, bool all)
        {
            var cache = all ? s_AllFields : s_Fields;
            if (cache.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; !Stop(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral && (all || !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) list.Add(f);
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializableClass(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && (t.Namespace == null || !t.Namespace.StartsWith("System")) && (t.IsValueType ? t.Assembly != typeof(Object).Assembly : t.IsClass);

        internal static bool IsElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || IsSerializableClass(t);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Unity's serializer never leaves these null: strings, arrays, lists, [Serializable] classes.
        internal static void ApplyDefaults(object target, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && IsElement(ft.GetElementType())) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft) && IsElement(ft.GetGenericArguments()[0])) v = Activator.CreateInstance(ft);
                    else if (!ft.IsValueType && IsSerializableClass(ft) && depth < MaxDepth) v = New(ft);
                    if (v == null) continue;
                    if (!(v is string || v is IList)) ApplyDefaults(v, depth + 1);
                    f.SetValue(target, v);
                }
                else if (IsSerializableClass(ft) && depth < MaxDepth)
                {
                    ApplyDefaults(v, depth + 1);
                    if (ft.IsValueType) f.SetValue(target, v);
                }
            }
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); } catch (Exception) { return null; }
        }

        // Placeholder rule: null reference fields get the child named after the field (made when missing).
        internal static void FillPlaceholderRefs(MonoBehaviour mb)
        {
            if (s_FillDepth >= MaxDepth) return;
            s_FillDepth++;
            try
            {
                foreach (var f in Fields(mb.GetType()))
                {
                    Type ft = f.FieldType;
                    if (!typeof(Object).IsAssignableFrom(ft) || !Object.IsNull(f.GetValue(mb) as Object)) continue;
                    Object v = null;
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        var child = mb.transform.Find(f.Name) ?? mb.transform.NewPlaceholderChild(f.Name);
                        if (ft == typeof(GameObject)) v = child.gameObject;
                        else if (ft.IsInstanceOfType(child)) v = child;
                        else v = child.gameObject.GetComponent(ft);
                    }
                    else if (!ft.IsAbstract && ft != typeof(Object) && New(ft) is Object asset) { asset.m_Name = f.Name; v = asset; }
                    if (!Object.IsNull(v)) f.SetValue(mb, v);
                }
            }
            finally { s_FillDepth--; }
        }
    }
}
