/*
 * Decides which pointer events a full-screen guide mask lets through, so that the mask blocks
 * input everywhere except over one highlighted target. GuideData captures that target, either a UI
 * RectTransform or a scene SpriteRenderer. It also works out a centre and size, with a
 * half-diagonal radius for circles, that MaskPanel feeds to the mask shader. SetTarget stores the
 * GuideData, and IsRaycastLocationValid tests the pointer against it. Inside the target it reports
 * the mask as not hit, so the event reaches what lies beneath.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskEvent : MonoBehaviour, ICanvasRaycastFilter
{
    /// <summary>
    /// Null until SetTarget runs, and the same instance that MaskPanel.Mask writes BlurOffset into.
    /// </summary>
    private GuideData m_GuideData;

    public void SetTarget(GuideData data)
    {
        m_GuideData = data;
    }

    /// <summary>
    /// Returning false makes the canvas treat the mask as not hit at this point, so the event
    /// passes to graphics below; returning true lets the mask swallow it.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // With no target the whole mask blocks input.
        if(m_GuideData == null)
        {
            return true;
        }

        bool contains = false;
        // UI targets are tested directly in screen space against the RectTransform, using the
        // event camera.
        if (m_GuideData.UITarget != null)
        {
            contains = RectTransformUtility.RectangleContainsScreenPoint(m_GuideData.UITarget, sp, eventCamera);
        }

        if(m_GuideData.SceneTarge != null)
        {
            float scaleW = GlobalGameData.StandardW / Screen.width;
            // The pointer is scaled by StandardW / Screen.width and shifted so the screen centre
            // becomes the origin, the same frame the sprite constructor uses for CenterPos; a
            // pointer at the exact screen centre maps to (0, 0).
            Vector3 pointerPos = Input.mousePosition * scaleW;
            pointerPos = new Vector2(pointerPos.x - Screen.width * 0.5f * scaleW, pointerPos.y - Screen.height * 0.5f * scaleW);

            // The hit area is shrunk on each side by BlurOffset so the soft edge of the mask does
            // not count as inside; Rect.y is passed before Rect.x, as InRect takes the height first.
            // A circle's Rect holds only its radius, so it is hit within that radius.
            contains = m_GuideData.MaskType == GlobalEnum.MaskType.Circle ?
                   Vector2.Distance(m_GuideData.CenterPos, pointerPos) <= m_GuideData.Rect.x - m_GuideData.BlurOffset :
                   Tools.InRect(
                   m_GuideData.CenterPos, 
                   m_GuideData.Rect.y - m_GuideData.BlurOffset,
                   m_GuideData.Rect.x - m_GuideData.BlurOffset
                   , pointerPos
                   );
            if(contains)
            {
                Debug.Log("contains --->" + contains);
            }
        }

        // Inverted: inside the target the mask reports no hit.
        return !contains;
    }

    /// <summary>
    /// Describes the highlighted region; Rect holds (width, height) for a rectangle and (radius, 0)
    /// for a circle, and only BlurOffset can change after construction.
    /// </summary>
    public class GuideData
    {
        private Vector2 m_Rect;
        public Vector2 Rect
        {
            get { return m_Rect; }
        }

        private GlobalEnum.MaskType m_MaskType;
        public GlobalEnum.MaskType MaskType
        {
            get { return m_MaskType; }
        }
        
        private Vector3 m_CenterPos;
        public Vector3 CenterPos
        {
            get { return m_CenterPos; }
        }
        
        /// <summary>
        /// Subtracted from the hit size in IsRaycastLocationValid, and stays 0 until MaskPanel.Mask
        /// sets it.
        /// </summary>
        public float BlurOffset;
        
        private RectTransform m_UITarget;
        public RectTransform UITarget
        {
            get { return m_UITarget; }
        }

        private SpriteRenderer m_SceneTarget;
        public SpriteRenderer SceneTarge
        {
            get { return m_SceneTarget; }
        }

        /// <summary>
        /// Only UITarget is set here, so hit tests use the RectTransform, while CenterPos and Rect
        /// serve the shader.
        /// </summary>
        public GuideData(Canvas canvas, RectTransform target, GlobalEnum.MaskType maskType)
        {
            m_UITarget = target;
            Vector3[] corners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners[3]
            // minus corners[0] spans the width and corners[1] minus corners[0] spans the height.
            target.GetWorldCorners(corners);

            for (int i = 0; i < corners.Length; i++)
            {
                // Each corner is moved into the canvas's local space, so the centre and size below
                // are in canvas units, not world units.
                corners[i] = WorldToScreenToLocal(canvas, corners[i]);
            }

            m_CenterPos = new Vector3(
                corners[0].x + (corners[3].x - corners[0].x) * 0.5f,
                corners[0].y + (corners[1].y - corners[0].y) * 0.5f, 0);
            
            float width = corners[3].x - corners[0].x;
            float height = corners[1].y - corners[0].y;
            
            // The radius is half the diagonal so the circle encloses the whole rectangle: a 300 by
            // 400 target gives 250.
            m_Rect = maskType == GlobalEnum.MaskType.Circle ?
                new Vector2(Mathf.Sqrt(width * width + height * height) *  0.5f, 0) : new Vector2(width, height);
            m_MaskType = maskType;
        }
        
        public GuideData(SpriteRenderer spriteRenderer, GlobalEnum.MaskType maskType, Camera camera = null, GameObject go = null)
        {
            // A null sprite leaves every field at its default and sets neither target, so the mask
            // blocks everywhere.
            if(spriteRenderer == null)
            {
                return;
            }
            
            m_SceneTarget = spriteRenderer;

            if(camera == null)
            {
                camera = Camera.main;
            }
            
            var scale = spriteRenderer.transform.localScale;
            
            // The size is the sprite's pixel rect times the transform's own localScale.
            float width = spriteRenderer.sprite.rect.width * scale.x ;
            float height = spriteRenderer.sprite.rect.height * scale.y ;

            float scaleW = GlobalGameData.StandardW / Screen.width;
            m_CenterPos = Singleton<UIManager>.Instance.GetCamera().WorldToScreenPoint(spriteRenderer.transform.position) * scaleW;
            m_CenterPos = new Vector2(m_CenterPos.x - Screen.width * 0.5f * scaleW, m_CenterPos.y - Screen.height * 0.5f * scaleW);

            m_Rect = maskType == GlobalEnum.MaskType.Circle ?
                new Vector2(Mathf.Sqrt(width * width + height * height) *  0.5f, 0) : new Vector2(width, height);
                
            m_MaskType = maskType;
        }
        
        private Vector3 WorldToScreenToLocal(Canvas canvas, Vector3 pos)
        {
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, pos);
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(), screenPos, canvas.worldCamera, out localPos);

            return localPos;
        }
    }
}
