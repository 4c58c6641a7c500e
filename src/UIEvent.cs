using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer events of one object (UI or a collider in the scene) handed to per-type listeners.
/// AddListener puts this component on the object when it is missing.
/// </summary>
public class UIEvent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Action<PointerEventData> OnPointerClickrNotify;
    private Action<PointerEventData> m_OnPointerDown;
    private Action<PointerEventData> m_OnPointerUp;
    private Action<PointerEventData> m_OnBeginDrag;
    private Action<PointerEventData> m_OnEndDrag;

    public static void AddListener(GameObject go, EventTriggerType type, Action<PointerEventData> action)
    {
        UIEvent e = Tools.GetComponent<UIEvent>(go);
        switch (type)
        {
            case EventTriggerType.PointerClick: e.OnPointerClickrNotify += action; break;
            case EventTriggerType.PointerDown: e.m_OnPointerDown += action; break;
            case EventTriggerType.PointerUp: e.m_OnPointerUp += action; break;
            case EventTriggerType.BeginDrag: e.m_OnBeginDrag += action; break;
            case EventTriggerType.EndDrag: e.m_OnEndDrag += action; break;
        }
    }

    public static void RemoveListener(GameObject go, EventTriggerType type, Action<PointerEventData> action)
    {
        UIEvent e = go.GetComponent<UIEvent>();
        if (e == null) return;
        switch (type)
        {
            case EventTriggerType.PointerClick: e.OnPointerClickrNotify -= action; break;
            case EventTriggerType.PointerDown: e.m_OnPointerDown -= action; break;
            case EventTriggerType.PointerUp: e.m_OnPointerUp -= action; break;
            case EventTriggerType.BeginDrag: e.m_OnBeginDrag -= action; break;
            case EventTriggerType.EndDrag: e.m_OnEndDrag -= action; break;
        }
    }

    // Handlers read the tapped object from pointerDrag (SelectLevelPanel.InieLevel).
    private void Notify(Action<PointerEventData> action, PointerEventData eventData)
    {
        if (action == null) return;
        eventData.pointerDrag = gameObject;
        action(eventData);
    }

    public void OnPointerClick(PointerEventData eventData) { Notify(OnPointerClickrNotify, eventData); }
    public void OnPointerDown(PointerEventData eventData) { Notify(m_OnPointerDown, eventData); }
    public void OnPointerUp(PointerEventData eventData) { Notify(m_OnPointerUp, eventData); }
    public void OnBeginDrag(PointerEventData eventData) { Notify(m_OnBeginDrag, eventData); }
    // Unity begins a drag only on objects that handle IDragHandler; no listener needs the moves.
    public void OnDrag(PointerEventData eventData) { }
    public void OnEndDrag(PointerEventData eventData) { Notify(m_OnEndDrag, eventData); }
}
