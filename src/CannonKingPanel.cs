/*
 * Runs a one-spin prize wheel. PreOpen rebuilds the prize list, attaches the listeners and enables
 * the spin button; StartLottery draws a prize, spins the wheel and, when the tweens finish, shows
 * the prize text in a TipPanel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CannonKingPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private UIButton m_lotteryBtn;
    [SerializeField] private Transform turntable;
    protected override void PreOpen()
    {
        base.PreOpen();
        SingleDataMgr<CannonKingDataMgr>.Instance.InitData();
        RegisterEvents();
        // Each opening gives one spin, so the button takes hits again.
        m_lotteryBtn.GetComponent<Image>().raycastTarget = true;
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

    private void OnQuitBtn(PointerEventData data)
    {
        Close(null);
    }

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.AddListener(m_lotteryBtn.gameObject, EventTriggerType.PointerClick, StartLottery);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.RemoveListener(m_lotteryBtn.gameObject, EventTriggerType.PointerClick, StartLottery);
    }

    private void StartLottery(PointerEventData data)
    {
        // Turns off hits on the button so it cannot start a second spin; the next opening turns
        // them back on.
        m_lotteryBtn.GetComponent<Image>().raycastTarget = false;
        var cannon = SingleDataMgr<CannonKingDataMgr>.Instance.GetRandomData();
        // One landing range per prize type, indexed by type minus one, so type must be 1 to 3:
        // type 1 lands between -170 and -30 degrees, type 2 between 30 and 170, type 3 within 15
        // of zero.
        float[] sectorAngles = new float[] {Random.Range(-170f,-30f),Random.Range(30f,170f), Random.Range(-15f,15f)};
        float endAngle = sectorAngles[cannon.type - 1];
        // Resetting to zero makes the final angle depend only on the added rotation: three linear
        // full turns of one second each, then 360 plus endAngle, so an end angle of 90 finishes at
        // 90 degrees.
        turntable.eulerAngles=Vector3.zero;
        turntable.DORotate(new Vector3(0,0,360), 1,
            RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(3, LoopType.Restart).OnComplete(()=>
        {
            endAngle = 360 + endAngle;
            turntable.DORotate(new Vector3(0,0,endAngle),1.5f,
                RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(() =>
            {
                TipPanel tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
                tipPanel.InitData(cannon.titleStr);
                tipPanel.Open(null);
            });
        });
    }
}
