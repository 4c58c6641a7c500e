/*
 * Particle-system effect: Init finds the ParticleSystem on the object or its first child and stops
 * it playing on awake. PlayAnim plays it and, unless it loops, schedules a release after the main
 * module's duration, so looping effects get no scheduled release. The panel overload puts it on
 * the UI2D layer one sorting order above the panel, while the transform overload puts it on
 * Default.
 */
using UnityEngine;

public class ParticleEffectEntity : EffectEntity
{
    protected ParticleSystem m_ParticleSystem;

    /// <summary>
    /// Takes a layer enum, resolves its name to a sorting layer ID, and does nothing when there is
    /// no renderer.
    /// </summary>
    public GlobalEnum.EntityLayer SortingLayer
    {
        set
        {
            if (m_Renderer != null)
            {
                m_Renderer.sortingLayerID = UnityEngine.SortingLayer.NameToID(value.ToString());
            }
        }
    }

    protected Renderer m_Renderer;
    protected ParticleSystem.MainModule m_MainModule;
    // The pending auto-release, kept so that it and not the method is what gets removed.
    private System.Action m_ReleaseTask;

    protected override void Init()
    {
        originalScale = 1;
        m_ParticleSystem = GetComponent<ParticleSystem>();
        if (m_ParticleSystem == null)
        {
            // Falls back to the first child only; deeper children are not searched.
            m_ParticleSystem = transform.GetChild(0).GetComponent<ParticleSystem>();
        }

        if (m_ParticleSystem == null)
        {
            throw new System.Exception("例子特效初始化失败！！！");
        }

        m_Renderer = m_ParticleSystem.GetComponent<Renderer>();
        m_MainModule = m_ParticleSystem.main;
        // 禁用播放时启动
        m_MainModule.playOnAwake = false;
    }


    #region 重写实体相关

    public override void InitEffect(string path, Transform parent, bool isChild = false, float yOffset = 0f, int loop = 0,GlobalEnum.EntityLayer sorttingLayer = GlobalEnum.EntityLayer.None)
    {
        base.InitEffect(path, parent, isChild, yOffset, loop,sorttingLayer);
        Layer = GlobalEnum.Layer.Default;
    }

    public override void InitEffect(string path, UIBasePanel panel, bool isChild = false, float yOffset = 0f, int loop = 0,GlobalEnum.EntityLayer sorttingLayer = GlobalEnum.EntityLayer.None)
    {
        base.InitEffect(path, panel, isChild, yOffset, loop,GlobalEnum.EntityLayer.None);
        if (sorttingLayer != GlobalEnum.EntityLayer.None)
        {
            SortingLayer = sorttingLayer;
        }
        Layer = GlobalEnum.Layer.UI2D;
        // One above the panel's order so it draws over the panel: a panel order of 10 gives 11.
        m_Renderer.sortingOrder = panel.SortingOrder + 1;
    }

    protected override void Release()
    {
        base.Release();
        Singleton<TimeMgr>.Instance.RemoveTask(m_ReleaseTask);
    }

    #endregion

    public override void PlayAnim(System.Action callBack = null)
    {
        m_MainModule.loop = loop;
        // Cancels any release still pending from an earlier play, so replaying a pooled effect
        // does not release it early.
        Singleton<TimeMgr>.Instance.RemoveTask(m_ReleaseTask);
        // 播放粒子效果
        m_ParticleSystem.Play();
        if (!m_MainModule.loop)
        {
            m_ReleaseTask = () =>
            {
                ReleaseEffect();
                Tools.Notify(callBack);
            };
            Singleton<TimeMgr>.Instance.AddTask(m_MainModule.duration, false, m_ReleaseTask);
        }
    }
}
