// Stand-in for UnityEngine.EventSystems' EventSystem and event data (the Unity engine is not here).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    // The scene's input switch: the host dispatches taps only while EventSystem.current is enabled.
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        // The most recently enabled EventSystem; disabling it keeps it current (input blocked).
        public static EventSystem current
        {
            get { return s_Current; }
            set { s_Current = value; }
        }

        protected virtual void OnEnable() { s_Current = this; }

        protected virtual void OnDestroy() { if (ReferenceEquals(s_Current, this)) s_Current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        // The object whose pointer-down handler took the press (the click goes to it).
        public GameObject pointerPress { get; set; }
        // The object that takes drag events; src reads it as the tapped object.
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }
}
