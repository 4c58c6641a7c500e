/*
 * UIBasePanel drives a panel's lifecycle. Awake puts its Canvas in screen-space-camera mode on the
 * UI camera, adds AdaptUICamera and calls InitPanel. Open pushes the panel onto the UIManager
 * stack, parents it under the UI2D root and runs PreOpen, which sets the mask, resets the panel
 * and rebuilds the open tween. Close pops it, rebuilds the close tween, moves it to the DisUI root
 * and finally deactivates it. Subclasses add animation by appending to the newly built sequences
 * in their tween overrides; with nothing appended, the callback runs at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBasePanel : MonoBehaviour
{
    /// <summary>
    /// 面板是否关闭
    /// </summary>
    protected bool m_IsClose = true;
    /// <summary>
    /// 是否有遮罩
    /// </summary>
    protected bool m_Mask = true;
    
    private Sequence m_OpenSequence;
    private Sequence m_CloseSequence;

    private Image m_MaskImage;

    private UIManager m_UIMgr;
    
    protected Canvas m_Canvas;
    
    /// <summary>
    /// Set by the Append and Join helpers and never cleared in this class, so once a panel has
    /// appended a tween it always waits for its sequence.
    /// </summary>
    private bool m_CustomOpenSequence = false;
    private bool m_CustomCloseSequence = false;

    /// <summary>
    /// 是否关闭
    /// </summary>
    public bool IsClose { get {return m_IsClose;} }    
    /// <summary>
    /// 是否有遮罩
    /// </summary>
    public bool Mask{get { return m_Mask; }}
    
    /// <summary>
    /// 所在的排序层级
    /// </summary>
    public int SortingOrder {get { return m_Canvas.sortingOrder; }}
    
    /// <summary>
    /// 初始化数据
    /// </summary>
    public abstract void InitData(object objet);
    /// <summary>
    /// 初始化面板
    /// </summary>
    protected abstract void InitPanel();

    protected virtual void Awake ()
    {
        m_UIMgr = UIManager.Instance;
        
        
        m_Canvas = GetComponent<Canvas>();
        // A panel without a Canvas is logged and left unconfigured, and InitPanel is not called.
        if (m_Canvas == null)
        {
            Tools.Debug(GlobalEnum.DebugColor.Red, "当前面板没有canvas组件:" + name);
            return;
        }
        m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_Canvas.worldCamera = m_UIMgr.GetCamera();
        m_Canvas.sortingLayerName = GlobalEnum.EntityLayer.UI.ToString();

        gameObject.AddComponent<AdaptUICamera>();
        InitPanel();
    }
    
    protected virtual void Start ()
    {

        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.CanvasType.UI2D.ToString());
    }

    protected virtual void OnDestroy ()
    {
        m_CloseSequence = null;
    }
    
    // 重置面板
    protected virtual void ResetPanel()
    {

    }
    
    /// <summary>
    /// 初始化打开动画
    /// </summary>
    protected virtual void InitOpenTween()
    {
        m_OpenSequence = DOTween.Sequence();
        // Paused so it does not start on its own before the Append calls fill it. Auto-kill
        // removes it once it completes, which is why PreOpen builds a new one on each open.
        m_OpenSequence.Pause();
        m_OpenSequence.SetAutoKill(true);
    }

    protected Sequence AppendOpenTween(Tween t)
    {
        m_CustomOpenSequence = true;
        m_OpenSequence.Append(t);
        return m_OpenSequence;
    }
    
    protected Sequence JoinOpenTween(Tween t)
    {
        m_CustomOpenSequence = true;
        m_OpenSequence.Join(t);
        return m_OpenSequence;
    }

    /// <summary>
    /// 打开之前的设置
    /// </summary>
    protected virtual void PreOpen()
    {
        if(m_Mask)
            m_UIMgr.SetMask(this.transform);
        
        // 重置
        ResetPanel();
        
        // 动态创建打开的动作
        InitOpenTween();
    }
    
    /// <summary>
    /// 打开面板
    /// </summary>
    public virtual void Open(Action callBack = null)
    {
        // The sorting order is assigned before the already-open check, so calling Open on an open
        // panel still moves it to the index GetPlayerIndex returns.
        m_Canvas.sortingOrder = m_UIMgr.GetPlayerIndex();
        
        if(m_UIMgr.IsOpen(this))
            return;
        
        UIManager.Instance.PushPanel(this);
        this.gameObject.SetActive(true);
        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.CanvasType.UI2D.ToString());
        
        SetParent(this.transform, m_UIMgr.GetRootByType(GlobalEnum.CanvasType.UI2D));
        
        PreOpen();
      
        if (m_CustomOpenSequence)
        {
            m_OpenSequence.OnComplete(() =>
            {
                callBack?.Invoke();
                
            });

            m_OpenSequence.Play();
        }
        else
        {
            callBack?.Invoke();
        }    
    }
    
    /// <summary>
    /// 初始化关闭动画
    /// </summary>
    protected virtual void InitCloseTween()
    {
        m_CloseSequence = DOTween.Sequence();
        m_CloseSequence.Pause();
        m_CloseSequence.SetAutoKill(true);
    }
    
    protected Sequence AppendCloseTween(Tween t)
    {
        m_CustomCloseSequence = true;
        m_CloseSequence.Append(t);
        return m_CloseSequence;
    }
    
    protected Sequence JoinCloseTween(Tween t)
    {
        m_CustomCloseSequence = true;
        m_CloseSequence.Join(t);
        return m_CloseSequence;
    }

    /// <summary>
    /// 关闭之前的设置
    /// </summary>
    protected virtual void PreClose()
    {
        // 动态创建关闭的动作
        InitCloseTween();
        
        UIBasePanel topPanel = m_UIMgr.GetTopPanel();
        // After this panel leaves the stack, the mask moves to the new top panel when that panel's
        // IsClose and Mask flags are both set.
        if (topPanel && topPanel.IsClose && topPanel.Mask)
        {
            m_UIMgr.SetMask(topPanel.transform);
        }
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public virtual void Close(Action callBack = null)
    {
        // Close proceeds only while m_IsClose is true, which is its initial value.
        if(m_IsClose == false)
            return;
        
        UIManager.Instance.PopPanel(this);

        PreClose();
        
        // The panel moves under the DisUI root at once, before any close tween runs.
        SetParent(this.transform, m_UIMgr.GetRootByType(GlobalEnum.CanvasType.DisUI));

        if (m_CustomCloseSequence)
        {
            m_CloseSequence.OnComplete(() =>
            {
                callBack?.Invoke();
                
                // On the animated path the callback runs before the panel is deactivated and
                // reset; on the immediate path below it runs after them.
                DisableLayer();
                ResetPanel();
            });

            m_CloseSequence.Play();
        }
        else
        {
            DisableLayer();
            ResetPanel();
            callBack?.Invoke();
        }    
    }

    /// <summary>
    /// 关闭所有弹框
    /// </summary>
    public void CloseAll()
    {
        UIManager.Instance.ClearPanel();
    }

    private void SetParent(Transform trans, Transform parentTrans)
    {
        // World position is kept during reparenting, then local position, rotation and scale are
        // reset, so the panel sits at the new root's origin.
        trans.SetParent(parentTrans, true);
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        trans.localEulerAngles = Vector3.zero;
    }
    
    /// <summary>
    /// 失能层级
    /// </summary>
    private void DisableLayer()
    {
        gameObject.layer = LayerMask.NameToLayer(GlobalEnum.CanvasType.DisUI.ToString());
        SetParent(this.transform, m_UIMgr.GetRootByType(GlobalEnum.CanvasType.DisUI));
        this.gameObject.SetActive(false);
    }
}

public class AdaptUICamera : MonoBehaviour
{
    /// <summary>
    /// Portrait reference size given to the CanvasScaler.
    /// </summary>
    private float StandardH = 1920f;
    private float StandardW = 1080f;
    
    private void Awake()
    {
        if (GetComponent<Canvas>() != null)
        {
            float width = Screen.width;
            float height = Screen.height;
            
            float radio = width / height;
            float standardRadio = StandardW / StandardH;
            
            CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
            if (canvasScaler)
            {
                canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
                canvasScaler.referenceResolution = new Vector2(StandardW,StandardH);
                // Screens wider than 9:16 match height and narrower ones match width: 1920 × 1080
                // gives 1.78 > 0.5625, so 1; 720 × 1600 gives 0.45, so 0.
                canvasScaler.matchWidthOrHeight = radio > standardRadio ? 1 : 0;
            }
        }
    }
}
