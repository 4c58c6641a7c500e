// Stand-in for Unity's Object.Instantiate (the Unity engine is not here): deep clone of a tree with field values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool useParent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)src == null)
            {
                var copy = (Object)SerialRules.New(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            Lifecycle.s_Suspend++;
            try
            {
                clone = CloneTree(src, map);
                clone.m_Name = src.m_Name + "(Clone)";
                var t = clone.m_Transform;
                if (useParent && (object)parent != null) t.SetParent(parent, false);
                else { t.m_LocalPosition = src.m_Transform.position; t.m_LocalRotation = src.m_Transform.rotation; t.m_LocalScale = src.m_Transform.lossyScale; }
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, kv.Value, map, c.GetType().Assembly == typeof(Object).Assembly);
                        if (c is Behaviour b) ((Behaviour)kv.Value).m_Enabled = b.m_Enabled;
                        if (kv.Value is MonoBehaviour mb) SerialRules.ApplyDefaults(mb, 0);
                    }
            }
            finally { Lifecycle.s_Suspend--; }
            Lifecycle.WakeTree(clone);
            return original is Component oc ? (Object)map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.m_Name, false, false) { layer = src.layer, tag = src.tag, IsPlaceholder = src.IsPlaceholder, m_ActiveSelf = src.m_ActiveSelf };
            Transform s = src.m_Transform, d;
            if (s is RectTransform sr)
            {
                dst.UseRectTransform();
                var dr = (RectTransform)dst.m_Transform;
                dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta;
            }
            d = dst.m_Transform;
            d.m_LocalPosition = s.m_LocalPosition; d.m_LocalRotation = s.m_LocalRotation; d.m_LocalScale = s.m_LocalScale;
            map[src] = dst;
            map[s] = d;
            foreach (var c in src.m_Components)
                if (!(c is Transform)) map[c] = Lifecycle.CreateComponent(dst, c.GetType());
            foreach (var ch in s.m_Children)
            {
                var cc = CloneTree(ch.m_GameObject, map).m_Transform;
                cc.m_Parent = d;
                d.m_Children.Add(cc);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all)
        {
            foreach (var f in all ? SerialRules.AllFields(src.GetType()) : SerialRules.Fields(src.GetType()))
                if (TryCopy(f.GetValue(src), map, 0, out var v)) f.SetValue(dst, v);
        }

        static bool Copyable(Type t) => SerialRules.IsElement(t) || t.IsValueType || t.IsArray || SerialRules.IsList(t);

        // Copies a serialized value: references into the cloned tree are remapped, assets kept, containers deep-copied.
        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is string) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && !SerialRules.IsSerializableClass(t))) return true;
            if (depth >= SerialRules.MaxDepth) return false;
            if (t.IsArray || SerialRules.IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (!Copyable(e)) return false;
                var src = (IList)v;
                IList dst = t.IsArray ? Array.CreateInstance(e, src.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < src.Count; i++)
                {
                    if (!TryCopy(src[i], map, depth + 1, out var x)) return false;
                    if (t.IsArray) dst[i] = x; else dst.Add(x);
                }
                r = dst;
                return true;
            }
            if (!SerialRules.IsSerializableClass(t)) return false;
            var inst = SerialRules.New(t);
            if (inst == null) return false;
            foreach (var f in SerialRules.Fields(t))
                if (TryCopy(f.GetValue(v), map, depth + 1, out var x)) f.SetValue(inst, x);
            r = inst;
            return true;
        }
    }
}
