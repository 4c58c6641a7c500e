// Stand-in for Unity's 2D physics (the Unity engine is not here): box triggers by overlap, Rigidbody2D as plain data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        // World-space box (z ignored); kinds without an area answer false.
        protected internal virtual bool GetWorldBox(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Builds an axis-aligned box from position, lossy scale and offset, and ignores rotation,
        /// while Unity's box collider turns with its transform.
        /// </summary>
        protected internal override bool GetWorldBox(out Vector2 min, out Vector2 max)
        {
            var t = transform;
            Vector3 s = t.lossyScale, p = t.position;
            Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            Vector2 h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            min = c - h; max = c + h;
            return true;
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }

    /// <summary>
    /// Only stores the body type and simulates no motion, unlike Unity, where a dynamic body moves
    /// under gravity and forces.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
    }

    internal static class Triggers
    {
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();


        internal static void Check()
        {
            var boxes = new List<(Collider2D c, Vector2 min, Vector2 max)>();
            // activeInHierarchy walks the parents: asked only of objects that carry an enabled collider
            foreach (var go in Lifecycle.SceneObjects())
                foreach (var c in go.m_Components)
                    if (c is Collider2D col && col.m_Enabled && go.activeInHierarchy && col.GetWorldBox(out var mn, out var mx)) boxes.Add((col, mn, mx));
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i]; var b = boxes[j];
                    if (a.c.m_GameObject == b.c.m_GameObject) continue;
                    // Every overlapping pair on different objects counts, whatever isTrigger says
                    // and whether a Rigidbody2D exists, while Unity sends trigger messages only
                    // when one of the pair is a trigger and a Rigidbody2D is involved.
                    if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                        now.Add(a.c.m_Id < b.c.m_Id ? (a.c, b.c) : (b.c, a.c));
                }
            var old = s_Touching;
            s_Touching = now;
            foreach (var p in now)
                if (!old.Contains(p)) { Send(p.Item1, "OnTriggerEnter2D", p.Item2); Send(p.Item2, "OnTriggerEnter2D", p.Item1); }
            foreach (var p in old)
                if (!now.Contains(p)) { Send(p.Item1, "OnTriggerExit2D", p.Item2); Send(p.Item2, "OnTriggerExit2D", p.Item1); }
        }

        static void Send(Collider2D self, string msg, Collider2D other)
        {
            var go = self.m_GameObject;
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            Lifecycle.SendToAwoken(go, msg, other);
        }
    }
}
