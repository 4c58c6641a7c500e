/*
 * Fetches the dividend summary through NetManager.GetGunKing, parses the response into
 * DividendsData and only then runs the callback; DividendsData stays null until that happens, and
 * DividendsPanel reads it when it opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DividendsDataMag : SingleDataMgr<DividendsDataMag>
{
	private DividendsDataMag m_Turntabledata;

	public DividendsNetData DividendsData;

	public void InitData(Action callBack)
	{
		Singleton<NetManager>.Instance.GetGunKing(content =>
		{
			OnInit(content);
			Tools.Notify(callBack);
		});
	}

	private void OnInit(string initdata)
	{
		DividendsData =  NetHelper.GetObject<DividendsNetData>(initdata);
	}

	[Serializable]
	public class DividendsNetData
	{
		public int Always;
		public int gunKing;
		public int gunKingAll;
		public int gunKingDay;
		public List<DividendsNetDatas> gunKingList;
		[Serializable]
		public class DividendsNetDatas
		{
			public string name;
			public int time;
		}
	}
}
