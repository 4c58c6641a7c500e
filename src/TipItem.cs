/*
 * Shows one floating text tip: after a 0.5 s delay it rises to local y 300 over 0.5 s, then hides,
 * snaps back to its local origin and reports completion through the callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 组件_提示字符
/// </summary>
public class TipItem : MonoBehaviour
{
    [SerializeField] private Text m_Tip;

    public void Show(string info,Action callBack)
    {
        m_Tip.text = info;
        gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.SetAutoKill(true);
        seq.SetDelay(0.5f);
        seq.Append(transform.DOLocalMoveY(300, 0.5f));
        seq.OnComplete(()=> {
            gameObject.SetActive(false);
            transform.localPosition = Vector3.zero;
            Tools.Notify(callBack);
        });
    }
}
