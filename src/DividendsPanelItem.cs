/*
 * One dividend row: Awake hides it and caches Text components from children 1 to 3, and SetData
 * shows it and fills the name, the time and a fixed message, skipping any child that has no Text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DividendsPanelItem : MonoBehaviour
{
	private  Text m_Name;
	private Text m_Time;
	private Text m_Text;
	
	private static string textInfo = "成功获得分红炮";
    private void Awake()
    {
	    gameObject.SetActive(false);
	    m_Name = transform.GetChild(1).GetComponent<Text>();
	    m_Time = transform.GetChild(2).GetComponent<Text>();
	    m_Text = transform.GetChild(3).GetComponent<Text>();
    }

    

    public void SetData(string name, string time)
    {
	    gameObject.SetActive(true);
	    if (m_Name)
	    {
		    m_Name.text = name;
	    }
	    if (m_Time)
	    {
		    m_Time.text = time;
	    }    
	    
	    if (m_Text)
	    {
		    m_Text.text = textInfo;
	    }
    }

}
