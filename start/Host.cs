// The host's part of the Unity player: it boots the first scene, steps frames and plays the player's
// typed lines on the phone's screen (tap, drag, wait, screen, focus, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    public const float Frame = 1f / 30;
    readonly TextWriter m_Out;

    public Host(TextWriter output)
    {
        m_Out = output;
    }

    /// <summary>Registers the scenes, loads the first one and lets it settle.</summary>
    public void Boot()
    {
        EngineLoop.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        Scenes.Register();
        SceneManager.LoadScene("Login");
        EngineLoop.RunFor(1f, Frame);
    }

    /// <summary>Plays one typed line; false once the player quits.</summary>
    public bool Run(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap": Tap(arg); break;
            case "drag":
                var ends = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (ends.Length == 2) Drag(ends[0], ends[1]);
                else m_Out.WriteLine("usage: drag FROM TO");
                break;
            case "wait": EngineLoop.RunFor(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), Frame); break;
            case "screen": Screen(); break;
            case "focus": EngineLoop.SetFocus(arg != "off"); EngineLoop.RunFor(0.5f, Frame); break;
            case "quit": return false;
            default: m_Out.WriteLine("commands: tap PATH | drag PATH PATH | wait SECONDS | screen | focus off|on | quit"); break;
        }
        return true;
    }

    /// <summary>The active object whose path ends with the given one, the one on the topmost canvas first.</summary>
    public GameObject Find(string path)
    {
        string tail = "/" + path;
        return Objects().Where(o => o.t.gameObject.activeInHierarchy && (o.path == path || o.path.EndsWith(tail)))
            .OrderByDescending(o => SortingOrder(o.t)).FirstOrDefault().t?.gameObject;
    }

    // The sorting order of the canvas the object is drawn on; scene objects lie below every canvas.
    static int SortingOrder(Transform t)
    {
        for (; t != null; t = t.parent)
            foreach (var canvas in t.GetComponents<Canvas>()) return canvas.sortingOrder;
        return int.MinValue;
    }

    /// <summary>What the phone shows: not the closed panels kept under UIManager's DisUI root.</summary>
    static IEnumerable<(Transform t, string path)> Objects()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => (t, path: PathOf(t))).Where(o => !o.path.Contains("/DisUI/"));
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    bool InputBlocked()
    {
        return EventSystem.current != null && !EventSystem.current.enabled;
    }

    void Tap(string path)
    {
        var go = Find(path);
        if (go == null) { m_Out.WriteLine("no active object " + path); return; }
        if (InputBlocked()) { m_Out.WriteLine("input is blocked"); EngineLoop.RunFor(0.5f, Frame); return; }
        Input.SetMousePosition(go.transform.position);
        var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
        data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        data.pointerDrag = data.pointerPress;
        EngineLoop.Step(Frame);
        if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
        var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        if (click != null) ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
        EngineLoop.RunFor(0.5f, Frame);
    }

    void Drag(string from, string to)
    {
        var go = Find(from);
        var target = Find(to);
        if (go == null || target == null) { m_Out.WriteLine("no active object " + (go == null ? from : to)); return; }
        if (InputBlocked()) { m_Out.WriteLine("input is blocked"); return; }
        Vector3 start = go.transform.position, end = target.transform.position;
        Input.SetMousePosition(start);
        var data = new PointerEventData(EventSystem.current) { position = start };
        var handler = ExecuteEvents.GetEventHandler<IBeginDragHandler>(go) ?? go;
        data.pointerDrag = handler;
        data.pointerPress = handler;
        ExecuteEvents.Execute(handler, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(handler, data, ExecuteEvents.beginDragHandler);
        for (int i = 1; i <= 10; i++)
        {
            Vector3 p = Vector3.Lerp(start, end, i / 10f);
            Input.SetMousePosition(p);
            data.position = p;
            ExecuteEvents.Execute(handler, data, ExecuteEvents.dragHandler);
            EngineLoop.Step(Frame);
        }
        ExecuteEvents.Execute(handler, data, ExecuteEvents.endDragHandler);
        ExecuteEvents.Execute(handler, data, ExecuteEvents.pointerUpHandler);
        EngineLoop.RunFor(0.5f, Frame);
    }

    void Screen()
    {
        // Open panels: those on UIManager's stack, and the scene's own (LoginPanel, the MainUIPanel HUD).
        var ui = UIManager.Instance;
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<UIBasePanel>().Where(p => p.gameObject.activeInHierarchy && (ui.IsOpen(p) || p.transform.parent == null)))
            m_Out.WriteLine("[panel] " + panel.GetType().Name);
        foreach (var (t, path) in Objects().Where(o => o.t.gameObject.activeInHierarchy))
        {
            var comps = t.GetComponents<Component>();
            string text = comps.OfType<Text>().FirstOrDefault()?.text ?? comps.OfType<TMP_Text>().FirstOrDefault()?.text;
            if (!string.IsNullOrEmpty(text)) m_Out.WriteLine(path + ": " + text);
        }
    }
}
