/*
 * Shows the dividend summary loaded by DividendsDataMag. PreOpen attaches listeners and fills one
 * row per entry in gunKingList whose timestamp is already past, then writes the four counters;
 * both hint buttons open DividendsNextPanel, and the cash button shows a notice for two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DividendsPanel : CenterScaleOpenPanel
{
	[SerializeField] private UIButton m_QuitBtn;
	[SerializeField] private UIButton m_hint1Btn;
	[SerializeField] private UIButton m_hint2Btn;

	[SerializeField] private Text back1_text;

	[SerializeField] private Text back2_text1;
	[SerializeField] private Text back2_text2;
	[SerializeField] private Text back2_text3;
	
	[SerializeField] private Text back3_text;

	[SerializeField] private List<DividendsPanelItem> m_DividendsPanelItems;

	[SerializeField] private UIButton GetCashBtn;
	[SerializeField] private GameObject GetCashPanl; 
    private void OnQuitBtn(PointerEventData data)
	{
		Close();
	}

	private void OnHint(PointerEventData data)
	{
		Singleton<UIManager>.Instance.GetPanel<DividendsNextPanel>().Open();
	}

	private void RegisterEvents()
    {
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.AddListener(m_hint1Btn.gameObject, EventTriggerType.PointerClick, OnHint);
        UIEvent.AddListener(m_hint2Btn.gameObject, EventTriggerType.PointerClick, OnHint);
        UIEvent.AddListener(GetCashBtn.gameObject, EventTriggerType.PointerClick, OnGetCashBtn);
    }
    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.RemoveListener(m_hint1Btn.gameObject, EventTriggerType.PointerClick, OnHint);
        UIEvent.RemoveListener(m_hint2Btn.gameObject, EventTriggerType.PointerClick, OnHint);
        UIEvent.RemoveListener(GetCashBtn.gameObject, EventTriggerType.PointerClick, OnGetCashBtn);
    }
    protected override void PreOpen()
    {
	    RegisterEvents();
	    base.PreOpen();
	    // Seconds since the Unix epoch in UTC, compared with each entry's time, so entries whose
	    // time has not yet passed leave their row untouched.
	    TimeSpan ts = DateTime.UtcNow-new DateTime(1970,1,1,0,0,0,0);
	    for (int i = 0; i < SingleDataMgr<DividendsDataMag>.Instance.DividendsData.gunKingList.Count; i++)
	    {
		    var data = SingleDataMgr<DividendsDataMag>.Instance.DividendsData.gunKingList[i];
		    // Row i shows entry i, so gunKingList must not have more entries than
		    // m_DividendsPanelItems.
		    var item = m_DividendsPanelItems[i];
		    if ((int)ts.TotalSeconds > data.time)
		    {
			    // The long time pattern T prints only the local time of day.
			    item.SetData(data.name, GetDateTime(data.time).ToString("T"));
		    }

	    }
	    
	    back1_text.text = SingleDataMgr<DividendsDataMag>.Instance.DividendsData.Always.ToString();
	    back2_text1.text = SingleDataMgr<DividendsDataMag>.Instance.DividendsData.gunKing.ToString();
	    back2_text2.text = SingleDataMgr<DividendsDataMag>.Instance.DividendsData.gunKingAll.ToString();
	    back2_text3.text = SingleDataMgr<DividendsDataMag>.Instance.DividendsData.gunKingDay.ToString();
    }

    private DateTime GetDateTime(int timeStamp)
    {
	    // The epoch shifted to the local zone plus the timestamp as ticks, at 10,000,000 per
	    // second; a timestamp of 3600 gives one hour past the local epoch.
	    DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); 
	    long lTime = timeStamp* 10000000L;
	    var toNow = new TimeSpan(lTime);
	    return dateTimeStart.Add(toNow);
    }
    
    private void OnGetCashBtn(PointerEventData data)
    {
	    GetCashPanl.gameObject.SetActive(true);
	    // Each click schedules its own hide, so a notice shown by a second click can be hidden
	    // early by the task from an earlier click.
	    Singleton<TimeMgr>.Instance.AddTask(2,false,()=> { GetCashPanl.gameObject.SetActive(false);});
    }
    protected override void PreClose()
    {
	    base.PreClose();
        UnRegisterEvents();
    }

    public override void InitData(object objet)
    {
	    base.InitData(objet);
	    
	    
    }

    protected override void InitPanel()
    {
	    base.InitPanel();
	    m_Mask = true;
    }
}
