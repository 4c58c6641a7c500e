using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 界面管理: one panel per type, the stack of open panels, the shared mask, the UI camera and the
/// input switch. Lives across scenes; open panels sit under UIRoot/UI2D, closed ones under
/// UIRoot/DisUI, so a panel's child is found at "UIRoot/UI2D/&lt;Panel&gt;/&lt;path&gt;".
/// </summary>
public class UIManager : Singleton<UIManager>
{
    private Transform m_UI2DRoot;
    private Transform m_DisUIRoot;
    private Camera m_Camera;
    private Image m_Mask;
    private EventSystem m_EventSystem;

    // 打开的面板，最后一个在最上层
    private List<UIBasePanel> m_OpenPanels = new List<UIBasePanel>();
    private Dictionary<Type, UIBasePanel> m_Panels = new Dictionary<Type, UIBasePanel>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Transform root = CreateChild("UIRoot", transform);
        m_UI2DRoot = CreateChild(GlobalEnum.CanvasType.UI2D.ToString(), root);
        m_DisUIRoot = CreateChild(GlobalEnum.CanvasType.DisUI.ToString(), root);
        m_Camera = CreateChild("UICamera", transform).gameObject.AddComponent<Camera>();
        GetEventSystem();
    }

    private Transform CreateChild(string name, Transform parent)
    {
        Transform t = new GameObject(name).transform;
        Tools.SetParent(t, parent);
        return t;
    }

    /// <summary>
    /// The panel of type T: the one already made or placed in the scene, else a new one from its
    /// prefab ([UIPath] or Prefabs/UI/T/T), kept closed under the DisUI root until opened.
    /// </summary>
    public T GetPanel<T>() where T : UIBasePanel
    {
        UIBasePanel panel;
        if (m_Panels.TryGetValue(typeof(T), out panel) && panel != null)
            return (T)panel;

        T t = FindObjectOfType(typeof(T)) as T;
        if (t == null)
        {
            UIPathAttribute attr = (UIPathAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(UIPathAttribute));
            string path = attr != null ? attr.Path : "Prefabs/UI/" + typeof(T).Name + "/" + typeof(T).Name;
            GameObject go = ResourceMgr.GetManager().Load<GameObject>(path, AssetType.Prefab);
            if (go == null) return null;
            Tools.SetParent(go.transform, m_DisUIRoot);
            // UIBasePanel.Awake reads the Canvas, so it comes first.
            Tools.GetComponent<Canvas>(go);
            t = Tools.GetComponent<T>(go);
            // Left active on the DisUI layer (not drawn): InitData before the first Open walks awake content.
            go.layer = LayerMask.NameToLayer(GlobalEnum.CanvasType.DisUI.ToString());
        }
        m_Panels[typeof(T)] = t;
        return t;
    }

    #region 面板栈
    public void PushPanel(UIBasePanel panel)
    {
        m_OpenPanels.Add(panel);
    }

    public void PopPanel(UIBasePanel panel)
    {
        m_OpenPanels.Remove(panel);
    }

    public bool IsOpen(UIBasePanel panel)
    {
        return m_OpenPanels.Contains(panel);
    }

    public UIBasePanel GetTopPanel()
    {
        // Panels destroyed with their scene drop out.
        m_OpenPanels.RemoveAll(p => p == null);
        return m_OpenPanels.Count > 0 ? m_OpenPanels[m_OpenPanels.Count - 1] : null;
    }

    /// <summary>
    /// 关闭所有打开的面板，从最上层开始
    /// </summary>
    public void ClearPanel()
    {
        List<UIBasePanel> panels = new List<UIBasePanel>(m_OpenPanels);
        for (int i = panels.Count - 1; i >= 0; i--)
        {
            if (panels[i] != null)
                panels[i].Close();
        }
    }

    /// <summary>
    /// Sorting order for a panel being opened: above the top panel.
    /// </summary>
    public int GetPlayerIndex()
    {
        UIBasePanel top = GetTopPanel();
        return top != null ? top.SortingOrder + 10 : 10;
    }
    #endregion

    /// <summary>
    /// Moves the shared modal mask under the panel, behind its content (first child).
    /// </summary>
    public void SetMask(Transform panel)
    {
        if (m_Mask == null)
        {
            m_Mask = new GameObject("Mask").AddComponent<Image>();
            m_Mask.color = new Color(0, 0, 0, 0.7f);
        }
        Tools.SetParent(m_Mask.transform, panel);
        m_Mask.transform.SetAsFirstSibling();
        m_Mask.gameObject.SetActive(true);
    }

    public Camera GetCamera()
    {
        return m_Camera;
    }

    public Transform GetRootByType(GlobalEnum.CanvasType type)
    {
        return type == GlobalEnum.CanvasType.UI2D ? m_UI2DRoot : m_DisUIRoot;
    }

    /// <summary>
    /// true blocks the player's input (ads, cannon drags), false gives it back.
    /// </summary>
    public void ActiveEvent(bool value)
    {
        GetEventSystem().enabled = !value;
    }

    private EventSystem GetEventSystem()
    {
        if (m_EventSystem == null)
            m_EventSystem = EventSystem.current;
        if (m_EventSystem == null)
            m_EventSystem = CreateChild("EventSystem", transform).gameObject.AddComponent<EventSystem>();
        return m_EventSystem;
    }
}
