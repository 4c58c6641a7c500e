/*
 * One selectable tier tile in the withdrawal grid. It reads its grey sprite, selection frame and
 * "checking" marker from fixed child positions and forwards clicks through OnClick. SetState turns
 * a CrashState into visuals and decides whether clicks still reach OnClick. The addedListener flag
 * tracks whether the click handler is attached, so it is never added twice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class DrawingsButtonItem : MonoBehaviour
{
  
    private Image OriginalImage;
    private Sprite m_GraySprite;
    private Sprite m_OriginalSprite;
    public System.Action<DrawingsButtonItem> OnClick;

    private UIButton btn;
    public int ID;
    private CrashState _mCurCrashState;
    private bool addedListener = false;
    public CrashState CrashState { get { return _mCurCrashState; } }
    /// <summary>
    /// Depends on child order: child 0 supplies the grey sprite and is then hidden, child 2 is the
    /// frame and child 3 the checking marker. The click handler is attached here, so the flag
    /// starts out true.
    /// </summary>
    private void Awake()
    {
        btn = gameObject.GetComponent<UIButton>();
        UIEvent.AddListener(btn.gameObject, EventTriggerType.PointerClick, OnBtnBack);
        addedListener = true;
        var obj = transform.GetChild(0).gameObject;
        m_GraySprite = obj.GetComponent<Image>().sprite;
        obj.SetActive(false);
        OriginalImage = GetComponent<Image>();
        m_OriginalSprite = OriginalImage.sprite;
        m_Frame = transform.GetChild(2).gameObject;
        ShowFrame(false);
        m_Checking = transform.GetChild(3).gameObject;
        ShowCheck(false);
    }

    private void OnBtnBack(PointerEventData obj)
    {
        Tools.Notify(OnClick,this);
    }

    /// <summary>
    /// Crashed shows the grey sprite, and Checking shows the check marker over the normal sprite.
    /// In both cases the button is disabled and the handler is removed, so the tile can no longer
    /// be picked. Any other state restores the normal sprite and clickability; for example,
    /// SetState(None) after Checking re-adds the handler once.
    /// </summary>
    public void SetState(CrashState state)
    {
        _mCurCrashState = state;
        Gray(state == CrashState.Crashed);
        ShowCheck(state == CrashState.Checking);
        if (state == CrashState.Crashed || state == CrashState.Checking)
        {
            btn.enabled = false;
            ActiveBtn(false);
            return;
        }
        else
        {
            ActiveBtn(true);
            btn.enabled = true;
        }
    }

    /// <summary>
    /// Adding only when the flag is false prevents duplicate handlers when SetState is called
    /// repeatedly with clickable states. Removing always clears the flag so that a later activation
    /// attaches the handler again.
    /// </summary>
    private void ActiveBtn(bool active)
    {
        if (active)
        {
            if (!addedListener)
            {
                UIEvent.AddListener(btn.gameObject, EventTriggerType.PointerClick, OnBtnBack);
                addedListener = true;
            }
        }
        else
        {
            addedListener = false;
            UIEvent.RemoveListener(btn.gameObject, EventTriggerType.PointerClick, OnBtnBack);
        }
    }


    private void Gray(bool gray)
    {
        if (gray)
            OriginalImage.sprite = m_GraySprite;
        else
            OriginalImage.sprite = m_OriginalSprite;
    }


    private GameObject m_Frame;
    public void ShowFrame(bool show)
    {
        m_Frame.SetActive(show);
    }

    private GameObject m_Checking;

    public void ShowCheck(bool show)
    {
        m_Checking.SetActive(show);
    }

}
