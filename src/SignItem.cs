/*
 * Shows one daily sign-in slot. Awake caches the gray overlay (child 2) and the count text (child
 * 3), then clears the gray; Gray and InitData skip their update while a reference is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignItem : MonoBehaviour
{
    public int index;

    //签到标志
    private GameObject m_Gray;

    //签到领取的红包
    private Text m_HbCount;

    void Awake()
    {
        m_Gray = transform.GetChild(2).gameObject;
        m_HbCount = transform.GetChild(3).GetComponent<Text>();
        Gray(false);
    }

    public void Gray(bool gray)
    {
        if (m_Gray)
        {
            m_Gray.SetActive(gray);
        }
    }

    public void InitData(int count)
    {
        if (m_HbCount)
        {
            m_HbCount.text = count.ToString();
        }
    }
}
