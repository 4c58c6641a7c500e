/*
 * Scales the panel's second child up from zero with a 0.5 s OutBack tween on open and shrinks it
 * back in 0.2 s on close, and runs a caller-supplied action when closing.
 */
using System;
using DG.Tweening;
using UnityEngine;

    public class CenterScaleOpenPanel : UIBasePanel
    {
        private Transform scaleTrans;

        protected Action m_CloseAction;

        public override void InitData(object objet) { }

        protected override void InitPanel() { }

        public virtual void SetCloseCallBack(Action callBack)
        {
            m_CloseAction = callBack;
        }

        protected override void PreOpen()
        {
            // base.PreOpen must run first: it calls InitOpenTween, which looks up scaleTrans
            // before it is zeroed here.
            base.PreOpen();
        
            scaleTrans.localScale = Vector3.zero;
        }

        protected override void InitOpenTween()
        {
            base.InitOpenTween();
        
            if(scaleTrans == null)
                scaleTrans = transform.GetChild(1);
            
            AppendOpenTween(scaleTrans.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        }
    

        public override void Close(Action callBack = null)
        {
            base.Close(callBack);
            // Runs as soon as base.Close returns, not when the close tween finishes.
            Tools.Notify(m_CloseAction);
        }

        protected override void InitCloseTween()
        {
            base.InitCloseTween();
            AppendCloseTween(scaleTrans.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear));
        }
    }
