/*
 * Drives the tutorial overlay for the step that GuideMgr currently holds. Opening on step 1 types
 * out the story text with a typing sound, waits a second, shows the guide background and moves
 * GuideMgr to step 2. Other steps show the background at once. While the panel is open it follows
 * GuideMgr's step-change and finish notifications. Each new step either masks the screen with text
 * only, or points the hand at a UI element or a battle sprite and applies the mask after a
 * 0.05-second delay. The MaskPanel must arrive through InitData before a step is shown.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuidePanel : UIBasePanel
{
    [SerializeField] private Transform m_StoryTrans;
    [SerializeField] TextMeshProUGUI m_StoryText;

    [SerializeField] Transform m_GuideBg;
    [SerializeField] TextMeshProUGUI showText;
    [SerializeField] Transform hand;
    /// <summary>
    /// Set only when InitData receives a MaskPanel; ClosePanel closes it along with this panel.
    /// </summary>
    private MaskPanel m_MaskPanel;
    public override void InitData(object objet)
    {
        if (objet is MaskPanel)
        {
            this.m_MaskPanel = (MaskPanel)objet;
        }
    }
    public override void Open(System.Action callBack = null)
    {
        m_Mask = false;
        base.Open(callBack);
        if (SingleDataMgr<GuideMgr>.Instance.CurGuideStepData.Id == 1)
        {
            m_GuideBg.gameObject.SetActive(false);
            m_StoryTrans.gameObject.SetActive(true);
            Singleton<AudioMgr>.Instance.Play("Audios/dazi");
            // The story types in over 5 seconds. When it finishes, the sound stops, and a
            // one-second timer swaps to the guide background and advances to step 2.
            Tools.DOText(m_StoryText, SingleDataMgr<GuideMgr>.Instance.CurGuideStepData.GuideInfo, 5f, () => {
                Singleton<AudioMgr>.Instance.Stop("Audios/dazi");
                Singleton<TimeMgr>.Instance.AddTask(1f, false, () =>
                {
                    m_GuideBg.gameObject.SetActive(true);
                    m_StoryTrans.gameObject.SetActive(false);
                    SingleDataMgr<GuideMgr>.Instance.GuideStep(2);
                });
            });
        }
        else
        {
            m_GuideBg.gameObject.SetActive(true);
            m_StoryTrans.gameObject.SetActive(false);
        }
    }
    protected override void PreOpen()
    {
        base.PreOpen();
        SingleDataMgr<GuideMgr>.Instance.OnChangeGuideNotify += OnPlayGuide;
        SingleDataMgr<GuideMgr>.Instance.OnGuideFinishFNotify += ClosePanel;
    }
    protected override void PreClose()
    {
        base.PreClose();
        SingleDataMgr<GuideMgr>.Instance.OnChangeGuideNotify -= OnPlayGuide;
        SingleDataMgr<GuideMgr>.Instance.OnGuideFinishFNotify -= ClosePanel;
    }
    protected override void InitPanel()
    {

    }
    // 默认引导
    public void OnPlayGuide(GuideStepData stepData)
    {
        this.showText.text = stepData.GuideInfo;
        hand.localPosition = Vector3.zero;
        MaskEvent.GuideData maskData = null;
        // A mask path that is empty or the literal "null" marks a text-only step. That step ends
        // through its own finish notification, which GuideStepFnish handles.
        if (string.IsNullOrEmpty(stepData.MaskPath) || stepData.MaskPath.Equals("null"))
        {
            stepData.OnGuideStepFnishNotify += GuideStepFnish;
            hand.gameObject.SetActive(false);
            RectTransform t = showText.transform.parent.GetComponent<RectTransform>();
            maskData = new MaskEvent.GuideData(null, GlobalEnum.MaskType.Rect, null, null);
            m_MaskPanel.Mask(maskData);
        }
        else
        {
            // 默认都是取 battle对象，如果是ui就去Canvas找
            hand.gameObject.SetActive(true);
            hand.GetComponentInChildren<Animation>().Play(stepData.HandAnimName);
            // 如果为ui
            if (stepData.IsGuideUi == 1)
            {
                RectTransform r = null;
                // UI targets are looked up by path under "UIRoot/" beneath the UI manager. If the
                // target is not found, the method returns before StartPlayGuide, so the step is
                // never started.
                Transform go = Singleton<UIManager>.Instance.transform.Find("UIRoot/"+ stepData.MaskPath);
                if (go)
                {
                    r = go.transform as RectTransform;
                }
                if (r == null)
                {
                    return;
                }
                // The mask and hand placement wait 0.05 seconds. The canvas comes from the Image
                // component on the target element.
                Singleton<TimeMgr>.Instance.AddTask(0.05f,false,()=> {
                    Canvas canvas = Tools.GetComponent<Image>(r.gameObject).canvas;
                    // 有圆形mask
                    if (stepData.Id == 4 || stepData.Id == 5 || stepData.Id == 6 || stepData.Id == 9)
                    {
                        maskData = new MaskEvent.GuideData(canvas, r, GlobalEnum.MaskType.Circle);
                    }
                    else
                    {
                        maskData = new MaskEvent.GuideData(canvas, r, GlobalEnum.MaskType.Rect);
                    }
                    // The hand sits 1.5 world units below the target element.
                    hand.position = r.transform.position + new Vector3(0, -1.5f, 0);
                    RectTransform textRect = showText.transform.parent as RectTransform;
                    // Steps 6 and 8 slide the text box down to (0, -277); every other UI step
                    // slides it back to (0, 0) over half a second.
                    if(stepData.Id == 6 || stepData.Id == 8)
                    {
                        textRect.DOAnchorPos(new Vector2(0, -277), 0.5f).SetEase(Ease.OutCirc);
                    }
                    else
                    {
                        textRect.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.OutCirc);
                    }
                    if (stepData.Id == 14)
                    {
                        hand.localEulerAngles = new Vector3(0,0,180);
                    }
                    m_MaskPanel.Mask(maskData);
                });
            }
            else
            {
                // 如果是摄像机下面的对象
                string prePath = stepData.MaskPath.Replace("BattleManager/","");
                SpriteRenderer spriteRender = Singleton<BattleManager>.Instance.transform.Find(prePath).GetComponent<SpriteRenderer>();
                if(spriteRender == null)
                {
                    return;
                }
                spriteRender.gameObject.SetActive(true);
                // In guide type 2 a click on the sprite finishes the step and hides the sprite.
                // The handler is declared as null first so the lambda can unsubscribe itself,
                // which means it runs only once.
                if (stepData.GuideType == 2)
                {
                    UIEvent u = spriteRender.GetComponent<UIEvent>();
                    System.Action<PointerEventData> action = null;
                    action = (PointerEventData data) =>
                    {
                        stepData.FinishGuide();
                        spriteRender.gameObject.SetActive(false);
                        u.OnPointerClickrNotify -= action;
                    };
                    u.OnPointerClickrNotify += action;
                }
                Singleton<TimeMgr>.Instance.AddTask(0.05f, false, () =>
                {
                    // The mask and hand wait 0.05 seconds, like the UI branch. The hand sits 1.2
                    // units below the sprite.
                    maskData = new MaskEvent.GuideData(spriteRender, GlobalEnum.MaskType.Rect, null, null);
                    hand.position = spriteRender.transform.position + new Vector3(0, -1.2f, 0);
                    if (stepData.Id == 12)
                    {
                        // Step 12 also slides the hand one unit to the left.
                        float hPos = hand.position.x - 1;
                        hand.DOMoveX(hPos,0.5f,false).SetEase(Ease.OutCirc);
                    }
                    
                    if (stepData.Id == 13)
                    {
                        RectTransform textRect = showText.transform.parent as RectTransform;
                        textRect.DOAnchorPos(new Vector2(0, 90), 0.5f).SetEase(Ease.OutCirc);
                    }
                    // The rotation is reset before the step-specific turns: steps 11 and 12 turn
                    // the hand 180 degrees and step 13 turns it -90.
                    hand.localEulerAngles = Vector3.zero;
                    if (stepData.Id == 11 || stepData.Id == 12)
                    {
                        hand.localEulerAngles = new Vector3(0, 0, 180);
                    }
                    if (stepData.Id == 13)
                    {
                        hand.localEulerAngles = new Vector3(0, 0, -90);
                    }
                    m_MaskPanel.Mask(maskData);
                });
            }
        }
        // This runs straight away, before the delayed mask and hand placement.
        stepData.StartPlayGuide();
    }
    // 引导完成
    private void GuideStepFnish(GuideStepData stepData)
    {
        // Advances only if GuideMgr has not already moved past this step. For example, finishing
        // step 3 while step 3 is current calls GuideStep(4); if step 4 is already current, an
        // error is logged instead. The handler unsubscribes in both cases.
        int nextIndex = stepData.Id + 1;
        if(SingleDataMgr<GuideMgr>.Instance.CurGuideStepData.Id < nextIndex)
        {
            SingleDataMgr<GuideMgr>.Instance.GuideStep(nextIndex);
        }
        else
        {
            Debug.LogError("出错了！！！");
        }
        stepData.OnGuideStepFnishNotify -= GuideStepFnish;
    }
    // 关闭面板
    public void ClosePanel()
    {
        // Also subscribed to GuideMgr's finish notification, so the end of the guide closes both
        // the mask and this panel.
        if(this.m_MaskPanel != null)
        {
            m_MaskPanel.Close();
        }
        this.Close();
    }
}
