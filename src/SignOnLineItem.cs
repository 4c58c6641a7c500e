/*
 * Shows one point on the online red-packet track. Awake caches the progress point, count text and
 * time text by child order, and InitData fills both texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignOnLineItem : MonoBehaviour
{
    private GameObject m_ProgressPoint;

    private Text m_Count;

    //显示时间
    private Text m_Time;

    private const string Time = "分钟";

    void Awake()
    {
        m_ProgressPoint = transform.GetChild(0).gameObject;
        m_Count = transform.GetChild(1).GetComponent<Text>();
        m_Time = transform.GetChild(2).GetComponent<Text>();
    }

    public void InitData(int count, int senconds)
    {
        if (m_Count)
        {
            m_Count.text = count.ToString();
        }

        if (m_Time)
        {
            // Integer division drops the leftover seconds: 150 seconds shows as 2 followed by the
            // Time suffix.
            m_Time.text = (senconds / 60) + Time;
        }
    }

    public void SetProgressPoint(bool show)
    {
        m_ProgressPoint.gameObject.SetActive(show);
    }
}
