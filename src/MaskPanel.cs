/*
 * Drives the guide mask panel. Awake caches the material of the Image on the MaskEvent object, and
 * Mask(data) hands the target to MaskEvent for hit testing and writes its centre and size into
 * that material.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MaskPanel : UIBasePanel
{
    [SerializeField] private MaskEvent m_MaskEvent;

    private Material m_MaskMat;

    protected override void Awake()
    {
        base.Awake();
        
        m_MaskMat = m_MaskEvent.GetComponent<Image>().material;

        if (m_MaskMat == null)
        {
            throw new Exception("MaskPanel Material 初始化失败");
        }
    }

    public override void InitData(object objet)
    {
    }

    protected override void InitPanel()
    {
    }

    protected override void PreOpen()
    {
        m_Mask = false;
        
        base.PreOpen();
    }

    public void Mask(MaskEvent.GuideData data)
    {
        // The click area shrinks by the same blur margin the shader uses.
        data.BlurOffset = m_MaskMat.GetFloat("_BlurRate");
        
        m_MaskEvent.SetTarget(data);
        
        m_MaskMat.SetVector("_Center", new Vector4(data.CenterPos.x, data.CenterPos.y, 0, 0));
        // _toggle picks circle (1) or rectangle (0); only the chosen shape's values are written,
        // and the others keep earlier ones.
        if (data.MaskType == GlobalEnum.MaskType.Circle)
        {
            m_MaskMat.SetFloat("_Radius", data.Rect.x);
            m_MaskMat.SetInt("_toggle", 1);
        }
        else
        {
            m_MaskMat.SetFloat("_toggle", 0);
            m_MaskMat.SetFloat("_RectW", data.Rect.x);
            m_MaskMat.SetFloat("_RectH", data.Rect.y);
        }
    }
}
