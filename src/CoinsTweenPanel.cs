/*
 * Flies a row of coin images from one point to another, one after another, then closes itself.
 * InitData takes a TweenData, and Open plays the flight only when one was given.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinsTweenPanel : UIBasePanel
{
	[SerializeField] private List<Image> Tweens;
	private TweenData m_TweenData;
	public class TweenData
	{
		private Vector3 fromPos;
		private Vector3 targetPos;
		private float time;
		public Vector3 FormPos => fromPos;
		public Vector3 TargetPos => targetPos;
		public float Time => time;
		public TweenData() { }
		public TweenData(Vector3 fromPos, Vector3 targetPos, float time)
		{
			this.fromPos = fromPos;
			this.targetPos = targetPos;
			this.time = time;
		}
	}
	public override void InitData(object objet)
	{
		m_TweenData = objet as TweenData;
	}
	protected override void InitPanel()
	{
		m_Mask = false;
	}

	public override void Open(System.Action callBack = null)
	{
		base.Open(callBack);
		if (m_TweenData != null)
		{
			PlayAnim(m_TweenData.FormPos,m_TweenData.TargetPos,m_TweenData.Time);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < Tweens.Count; i++)
		{
			Tweens[i].gameObject.SetActive(false);
		}
	}
    private void PlayAnim(Vector3 fromPos, Vector3 targetPos,float time = 2f)
    {
	    // The time is split evenly: with 2 seconds and 4 images each coin starts 0.5 seconds after
	    // the previous one and takes 0.5 seconds to arrive, so the last lands at 2 seconds.
	    var interval = time / Tweens.Count;
	    for (int i = 0; i < Tweens.Count; i++)
	    {
		    Image cur = Tweens[i]; 
		    // A per-iteration copy, since the lambdas would otherwise all see the final value of
		    // the shared loop variable; only the last coin's arrival closes the panel.
		    int index = i;
		    cur.transform.position = fromPos;
		    Singleton<TimeMgr>.Instance.AddTask(interval * i,false,()=>
		    {
			    cur.gameObject.SetActive(true);
			    cur.transform.DOMove(targetPos,interval).OnComplete(()=>
			    {
				    cur.gameObject.SetActive(false);
				    Singleton<AudioMgr>.Instance.Play("Audios/gold4");
				    if (index == Tweens.Count - 1)
				    {
					    Close();
				    }
			    });
		    });
	    }
    }
    private void PlayAnimSign(Vector3 fromPos, Vector3 targetPos, float time)
    {

    }
}
