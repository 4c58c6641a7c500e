/*
 * List entry for one chapter. InitData binds a SectionData, loads its sprite, and uses the
 * player's SencenLv to decide whether the chapter is unlocked. Unlocked items forward clicks to
 * the given callback with the chapter id, while locked ones show the lock and mask icons and drop
 * all click subscribers. The button listener is attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SectionChapterItem : MonoBehaviour
{
    [SerializeField] private Transform lockIcon;
    [SerializeField] private Transform maskIcon;

    private SectionData m_Data;
    private UIButton m_button;
    public System.Action<int> OnBtnClickNotify;
    private Image m_Image;

    private void Awake()
    {
        m_button = Tools.GetComponent<UIButton>(gameObject);
        m_Image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        RegisterEvent();
    }
    private void OnDisable()
    {
        UnRegisterEvent();
    }

    public void InitData(SectionData data, System.Action<int> itemClickAction)
    {
        m_Data = data;
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        name = data.id.ToString();
        m_Image.sprite = ResourceMgr.GetManager(LoadType.Resource).Load<Sprite>(data.path, AssetType.Sprite);
        // Integer division groups twenty levels per chapter: SencenLv 0–19 gives 1, 20 gives 2,
        // and 45 gives 3 (45/20 = 2, plus 1). Chapters with an id up to that value are open.
        int sectionIndex = SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv / 20 + 1;
        if (m_Data.id <= sectionIndex)
        {
            // Adds to any existing subscribers rather than replacing them; only UnShow or a locked
            // InitData clears the list.
            OnBtnClickNotify += itemClickAction;
            UnLockChapter();
        }
        else
        {
            OnBtnClickNotify = null;
            LockChapter();
        }
    }

    private void LockChapter()
    {
        lockIcon.gameObject.SetActive(true);
        maskIcon.gameObject.SetActive(true);
    }

    private void UnLockChapter()
    {
        lockIcon.gameObject.SetActive(false);
        maskIcon.gameObject.SetActive(false);
    }

    public void UnShow()
    {
        gameObject.SetActive(false);
        OnBtnClickNotify = null;
    }

    #region 按钮事件
    private void RegisterEvent()
    {
        // Unity's overloaded bool test skips a button that is missing or destroyed.
        if (m_button)
        {
            m_button.onClick.AddListener(BtnClick);
        }
    }

    private void UnRegisterEvent()
    {
        if (m_button)
        {
            m_button.onClick.RemoveListener(BtnClick);
        }
    }

    private void BtnClick()
    {
        // Passes the chapter id from SectionData, not the item's position in the list.
        Tools.Notify(OnBtnClickNotify, m_Data.id);
    }

    #endregion
}
