/*
 * Drives a fruit that rides one bone of a tree's Spine skeleton and grows with a progress value.
 * Awake sets it to half scale and hides it. InitFruit attaches a BoneFollower for the given
 * skeleton and bone, shows the fruit and sets its growth to zero. After that, ShowFruit(float)
 * scales the fruit by progress and, from 0.95 up, switches it to the shining idle loop.
 */
using static GlobalEnum;
using UnityEngine;
using Spine.Unity;

public class FruitItem : MonoBehaviour
{
    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    private BoneFollower m_BoneFollower;
    private MeshRenderer m_AnimRenderer;
    private SkeletonAnimation m_Anim;

    /// <summary>
    /// Set once the plain idle loop has started, so repeated calls below the threshold don't
    /// restart that loop every time.
    /// </summary>
    private bool m_HavedIdle = false;
    /// <summary>
    /// Base scale that progress multiplies, so progress 1 gives 0.5.
    /// </summary>
    private float scaleFactor = 0.5f;

    private void Awake()
    {
        m_AnimRenderer = GetComponent<MeshRenderer>();
        m_Anim = GetComponent<SkeletonAnimation>();
        transform.localScale = Vector3.one * scaleFactor;
        ShowFruit(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (m_AnimRenderer)
        {
            m_AnimRenderer.sortingLayerName = GlobalEnum.EntityLayer.Monster.ToString();
            m_AnimRenderer.sortingOrder = 1;
        }
    }


    public void InitFruit(SkeletonAnimation skeletonAnim, string followName)
    {
        m_BoneFollower = Tools.GetComponent<BoneFollower>(this.gameObject);
        m_BoneFollower.skeletonRenderer = skeletonAnim;
        m_BoneFollower.boneName = followName;
        m_BoneFollower.followBoneRotation = false; //跟随旋转
        ShowFruit(true);
        ShowFruit(0f);
    }

    public void ShowFruit(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// 放大果子
    /// </summary>
    /// <param name="progress">进度</param>
    public void ShowFruit(float progress)
    {
        // E.g. progress 0.4 gives a localScale of 0.5 × 0.4 = 0.2 on each axis.
        transform.localScale = Vector3.one * scaleFactor * progress;
        if (progress >= 0.95f)
        {
            if (m_Anim)
            {
                m_Anim.state.SetAnimation(0, AniState.Idle_Young_Shine.ToString(), true);
                // Cleared so that the plain idle loop is set again if progress later drops below
                // 0.95.
                m_HavedIdle = false;
            }
        }
        else
        {
            if (m_Anim && !m_HavedIdle)
            {
                m_Anim.state.SetAnimation(0, AniState.Idle.ToString(), true);
                m_HavedIdle = true;
            }
        }
    }
}
