// Stand-in for UnityEngine.GameObject (the Unity engine is not here): active state, components, Find, SendMessage, placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Asset;        // part of a loaded prefab: not in the scene, never woken
        internal bool m_DontDestroy;
        public bool IsPlaceholder;    // blank stand-in for missing content

        public GameObject() : this("GameObject") { }
        public GameObject(string name) : this(name, false, false) { }
        internal GameObject(string name, bool asset, bool placeholder)
        {
            m_Name = name ?? "";
            m_Asset = asset;
            IsPlaceholder = placeholder;
            m_Transform = placeholder ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) Lifecycle.s_Objects.Add(this);
        }

        /// <summary>
        /// Any int is stored without a check, whereas Unity rejects a layer outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; (object)t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) UseRectTransform();
                return m_Transform;
            }
            var c = Lifecycle.CreateComponent(this, type);
            if (c is MonoBehaviour mb) SerialRules.ApplyDefaults(mb, 0);
            Lifecycle.Wake(c);
            return c;
        }

        // Replaces the plain Transform with a RectTransform in place (as Unity does when a UI component is added).
        internal void UseRectTransform()
        {
            if (m_Transform is RectTransform) return;
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this, m_Parent = old.m_Parent, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if ((object)old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        // A live placeholder makes a component it is asked for and lacks.
        bool Addable(Type t) => IsPlaceholder && !m_Destroyed && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !PlaysAnotherKind(t);

        // A placeholder stands for one designed object: one that already carries a game script of
        // t's family (say a cannon entity) is not also given t (a monster entity) by a type check.
        bool PlaysAnotherKind(Type t)
        {
            foreach (var c in m_Components)
                for (var b = c.GetType().BaseType; b != null && b.Assembly != typeof(MonoBehaviour).Assembly; b = b.BaseType)
                    if (b.IsAssignableFrom(t)) return true;
            return false;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            // When nothing matches, a placeholder creates the component through Addable and
            // returns it, whereas Unity's GetComponent returns null when nothing of the type is
            // attached.
            return Addable(type) ? AddComponent(type) : null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = Search<T>(m_Transform, includeInactive, true, null);
            // As in GetComponent, when nothing matches anywhere below it, a placeholder adds the
            // component to itself rather than returning null as Unity would.
            if (found == null && Addable(typeof(T))) return (T)(object)AddComponent(typeof(T));
            return found;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Search<T>(m_Transform, includeInactive, false, list);
            return list.ToArray();
        }
        static T Search<T>(Transform t, bool includeInactive, bool first, List<T> list)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) return default(T);
            foreach (var c in t.m_GameObject.m_Components)
                if (c is T x) { if (first) return x; list.Add(x); }
            foreach (var ch in t.m_Children.ToArray())
            {
                var r = Search(ch, includeInactive, first, list);
                if (first && r != null) return r;
            }
            return default(T);
        }
        public T GetComponentInParent<T>()
        {
            // Parents are searched whether they are active or not, whereas Unity's
            // GetComponentInParent skips inactive objects unless includeInactive is passed.
            for (var t = m_Transform; (object)t != null; t = t.m_Parent)
                foreach (var c in t.m_GameObject.m_Components) if (c is T x) return x;
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            if (m_Destroyed || !activeInHierarchy) return;
            bool any = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= Messages.Send(mb, methodName, value);
            if (!any) Log.Error("SendMessage " + methodName + " has no receiver!");
        }

        // Active scene objects by name, or by path "a/b".
        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in Lifecycle.SceneObjects())
            {
                if (go.m_Name != first || !go.activeInHierarchy) continue;
                if (slash < 0) return go;
                var t = go.m_Transform.FindExisting(path.Substring(slash + 1));
                if ((object)t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
    }
}
