// Stand-in for the Unity engine's object lifecycle (the Unity engine is not here): Awake/OnEnable/OnDisable/OnDestroy rules.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();       // scene objects, creation order
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static int s_Suspend;   // > 0 while Instantiate builds a tree: no messages yet

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_Asset) s_Behaviours.Add(mb);
            return c;
        }

        static bool Live(GameObject go) => !go.m_Asset && !go.m_Destroyed && s_Suspend == 0 && go.activeInHierarchy;

        // Awake (once) then OnEnable, for a component of an object that is active in the scene.
        internal static void Wake(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || !Live(go)) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour mb)
                {
                    if (go.IsPlaceholder) SerialRules.FillPlaceholderRefs(mb);
                    Messages.Send(mb, "Awake");
                }
                if (c.m_Destroyed || !Live(go)) return;
            }
            if (c.m_On || (c is Behaviour b && !b.m_Enabled)) return;
            c.m_On = true;
            if (c is MonoBehaviour m)
            {
                if (!m.m_Started && !s_PendingStart.Contains(m)) s_PendingStart.Add(m);
                Messages.Send(m, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (!c.m_On) return;
            c.m_On = false;
            if (c is MonoBehaviour mb) Messages.Send(mb, "OnDisable");
        }

        internal static void WakeTree(GameObject go)
        {
            if (!Live(go)) return;
            foreach (var c in go.m_Components.ToArray()) Wake(c);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) WakeTree(ch.m_GameObject);
        }

        static void SleepTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, null, null);
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) SleepTree(ch.m_GameObject);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.m_Asset || s_Suspend > 0) return;
            bool now = go.activeInHierarchy;
            if (now && !was) WakeTree(go);
            else if (was && !now) SleepTree(go);
        }

        internal static void ParentChanged(Transform t, bool was)
        {
            var go = t.m_GameObject;
            if (go.m_Asset || s_Suspend > 0) return;
            SendTree(go, "OnTransformParentChanged");
            ActiveChanged(go, was);
        }

        static void SendTree(GameObject go, string msg)
        {
            if (!go.activeInHierarchy) return;
            SendToAwoken(go, msg);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) SendTree(ch.m_GameObject, msg);
        }

        // A message to the object's scripts that have woken and are not destroyed.
        internal static void SendToAwoken(GameObject go, string msg, object arg = null)
        {
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, msg, arg);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go) DestroyObject(go);
            else if (o is Transform) Log.Error("Destroying the transform component is not allowed.");
            else if (o is Component c) DestroyComponent(c);
            else o.m_Destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            // An asset object is marked destroyed with no messages, while Unity refuses to destroy
            // assets and logs an error.
            if (!go.m_Asset)
            {
                SleepTree(go);
                SendDestroy(go);
            }
            var t = go.m_Transform;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = null;
            MarkDestroyed(go);
        }

        static void SendDestroy(GameObject go)
        {
            SendToAwoken(go, "OnDestroy");
            foreach (var ch in go.m_Transform.m_Children.ToArray()) SendDestroy(ch.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) { c.m_Destroyed = true; c.m_On = false; }
            foreach (var ch in go.m_Transform.m_Children) MarkDestroyed(ch.m_GameObject);
        }

        static void DestroyComponent(Component c)
        {
            Sleep(c);
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, null, null);
                if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // Removes destroyed entries from the registries.
        internal static void Purge()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }
    }
}
