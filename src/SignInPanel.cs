/*
 * Shows the daily sign-in rewards and the online red-packet track, driven by SignDataMgr. Opening
 * attaches the button handlers and subscribes to SignDataMgr's notify events, then draws the
 * current state into the views; closing undoes both. Claiming a daily reward opens
 * NextOnSignInPanel, whose callback advances SignDays and clears SignState. Claiming an online
 * packet raises OnLienRedId and opens OnLinePanel. Each claim button drops its listener when
 * nothing can be claimed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SignInPanel : CenterScaleOpenPanel
{
    [SerializeField]
    private UIButton m_SignInBtn;
    [SerializeField]
    private UIButton m_LineBtn;
    [SerializeField]
    private UIButton m_QuitBtn;

    [SerializeField]
    private List<SignItem> m_SignItems;
    private List<SingInHBTable> m_SingInHBTables;

    //签到状态
    [SerializeField]
    private Image m_CurTake;

    [SerializeField]
    private UnityEngine.UI.Text m_NextCount;
    private const string NextInfo = "明日可领取";


    [SerializeField]
    private List<SignOnLineItem> m_SignOnlineItems;

    private List<OnLineHBTable> m_OnLineHBTables;

    [SerializeField]
    private Image m_ProgressBarFg;

    [SerializeField]
    private Image m_NoTakeBtn;
    private Text NoTakeTime;

    /// <summary>
    /// True while OnLineBtn is attached to m_LineBtn. LineBtnState reads it so the online button
    /// never gets a second listener.
    /// </summary>
    private bool m_LineBtnClickState;

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_SignInBtn.gameObject, EventTriggerType.PointerUp, OnSignInBtn);
        UIEvent.AddListener(m_LineBtn.gameObject, EventTriggerType.PointerUp, OnLineBtn);
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerUp, OnQuitBtn);
        SingleDataMgr<SignDataMgr>.Instance.OnSignStateNotify += SignBtnState;
        SingleDataMgr<SignDataMgr>.Instance.OnOnLineTimeNotify += OnOnLineTime;
        SingleDataMgr<SignDataMgr>.Instance.OnSignDaysNotify += SignDaysChange;
        SingleDataMgr<SignDataMgr>.Instance.OnLienRedIdChangeNotify += OnlineHb;
        SingleDataMgr<SignDataMgr>.Instance.OnNextOnlineHbTimeNotify += OnNextlineHbtime;

        m_LineBtnClickState = true;
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_SignInBtn.gameObject, EventTriggerType.PointerUp, OnSignInBtn);
        UIEvent.RemoveListener(m_LineBtn.gameObject, EventTriggerType.PointerUp, OnLineBtn);
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerUp, OnQuitBtn);
        SingleDataMgr<SignDataMgr>.Instance.OnSignStateNotify -= SignBtnState;
        SingleDataMgr<SignDataMgr>.Instance.OnSignDaysNotify -= SignDaysChange;
        SingleDataMgr<SignDataMgr>.Instance.OnOnLineTimeNotify -= OnOnLineTime;
        SingleDataMgr<SignDataMgr>.Instance.OnLienRedIdChangeNotify -= OnlineHb;
        SingleDataMgr<SignDataMgr>.Instance.OnNextOnlineHbTimeNotify -= OnNextlineHbtime;
    }

    //每日签到
    private void OnSignInBtn(PointerEventData data)
    {
        // SignState true means today's reward has not been taken yet. Row SignDays is the next
        // reward because SignDays counts claimed days; for example, 3 claimed days read row 3.
        // From 7 days on, the last row is reused.
        if (SingleDataMgr<SignDataMgr>.Instance.SignState)
        {
            var nextSignPanel = Singleton<UIManager>.Instance.GetPanel<NextOnSignInPanel>();
            if (SingleDataMgr<SignDataMgr>.Instance.SignDays < 7)
            {
                nextSignPanel.InitData(m_SingInHBTables[SingleDataMgr<SignDataMgr>.Instance.SignDays].Value);
            }
            else
            {
                nextSignPanel.InitData(m_SingInHBTables[m_SingInHBTables.Count - 1].Value);
            }
            nextSignPanel.Open(() =>
            {
                ++SingleDataMgr<SignDataMgr>.Instance.SignDays;
                SingleDataMgr<SignDataMgr>.Instance.SignState = false;
            });
        }
    }
    
    //在线红包领取
    private void OnLineBtn(PointerEventData data)
    {
        // Claims only when a packet is unlocked but not yet taken. Raising OnLienRedId fires
        // OnlineHb, and the new id picks the row: with packet 0 claimed and 2 unlocked, row 1's
        // Value is opened.
        if (SingleDataMgr<SignDataMgr>.Instance.CurRedTakeMaxId > SingleDataMgr<SignDataMgr>.Instance.OnLienRedId)
        {
            SingleDataMgr<SignDataMgr>.Instance.OnLienRedId++;
            var onLinePanel = Singleton<UIManager>.Instance.GetPanel<OnLinePanel>();
            onLinePanel.InitData(m_OnLineHBTables[SingleDataMgr<SignDataMgr>.Instance.OnLienRedId].Value);
            onLinePanel.Open(null);
        }
    }

    private void OnQuitBtn(PointerEventData data)
    {
        Close(null);
    }


    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        // Listeners are attached first, then each view is drawn from the current values, because
        // the notify events fire only on later changes.
        SignBtnState(SingleDataMgr<SignDataMgr>.Instance.SignState);
        SignDaysChange(SingleDataMgr<SignDataMgr>.Instance.SignDays);
        OnlineHb(SingleDataMgr<SignDataMgr>.Instance.OnLienRedId, SingleDataMgr<SignDataMgr>.Instance.CurRedTakeMaxId);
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
        m_SingInHBTables = Singleton<TableManager>.Instance.GetTables<SingInHBTable>();
        m_OnLineHBTables = Singleton<TableManager>.Instance.GetTables<OnLineHBTable>();

        // The countdown text is the first child of the no-take image.
        NoTakeTime = m_NoTakeBtn.transform.GetChild(0).GetComponent<Text>();
    }

    private void SignDaysChange(int days)
    {
        for (int i = 0; i < m_SignItems.Count; i++)
        {
            var item = m_SignItems[i];
            item.InitData(m_SingInHBTables[i].Value);
            // Item i shows row i's reward and is grayed once more than i days are claimed, so 3
            // days grays items 0 to 2. The loop expects at least as many table rows as items.
            item.Gray(days > i);
        }
    }

    private void SignBtnState(bool state)
    {
        m_CurTake.gameObject.SetActive(state);
        m_NextCount.gameObject.SetActive(!state);
        // Once signed, the button stops taking clicks and the label shows NextInfo followed by
        // twice the next row's Value. It uses the same day index and the same clamp to the last
        // row as OnSignInBtn.
        if (!state)
        {
            UIEvent.RemoveListener(m_SignInBtn.gameObject, EventTriggerType.PointerUp, OnSignInBtn);
            if (SingleDataMgr<SignDataMgr>.Instance.SignDays < 7)
            {
                m_NextCount.text = NextInfo + m_SingInHBTables[SingleDataMgr<SignDataMgr>.Instance.SignDays].Value * 2;
            }
            else
            {
                m_NextCount.text = NextInfo + m_SingInHBTables[m_SingInHBTables.Count - 1].Value * 2;
            }
        }
    }

    private void LineBtnState(bool show,string noTakeInfo)
    {
        m_LineBtn.gameObject.SetActive(show);
        m_NoTakeBtn.gameObject.SetActive(!show);
        if (!show)
        {
            UIEvent.RemoveListener(m_LineBtn.gameObject, EventTriggerType.PointerUp, OnLineBtn);
            m_LineBtnClickState = false;
            NoTakeTime.text = noTakeInfo;
        }
        else
        {
            // Adding the listener only when the flag is false keeps a single listener on the
            // button across repeated shows.
            if (!m_LineBtnClickState)
            {
                UIEvent.AddListener(m_LineBtn.gameObject, EventTriggerType.PointerUp, OnLineBtn);
                m_LineBtnClickState = true;
            }
        }
    }

    private void OnlineHb(int curId, int MaxId)
    {
        //根据唯一标识判断是否可以进行领取
        for (int i = 0; i < m_SignOnlineItems.Count; i++)
        {
            var item = m_SignOnlineItems[i];
            var data = m_OnLineHBTables[i];
            item.InitData(data.Value, data.Time);
            // A point marks a packet that is unlocked but not claimed: with curId 0 and MaxId 2,
            // points 1 and 2 show.
            if (i > curId && i <= MaxId)
            {
                item.SetProgressPoint(true);
            }
            else
            {
                item.SetProgressPoint(false);
            }
        }

        LineBtnState(MaxId > curId, "签到完成");
        // When no next time remains and the last row is claimed, every packet is done, so the
        // claim button stays hidden with the completion text.
        if (SingleDataMgr<SignDataMgr>.Instance.NextOnlineHbTotleTime == 0 && SingleDataMgr<SignDataMgr>.Instance.OnLienRedId == m_OnLineHBTables.Count-1)
        {
            LineBtnState(false, "签到完成");
        }
    }

    private void OnOnLineTime(int time)
    {
        // The bar fills in two segments. Below index 2, fill is time divided by the max, times
        // 1.4: a max of 600 and a time of 150 give 0.35. From index 2, fill starts at 5/7 and the
        // remaining 2/7 grows over the second half of the max: a time of 450 gives 5/7 + 1/7,
        // about 0.857.
        float offit = SingleDataMgr<SignDataMgr>.Instance.CurRedTakeMaxId >= 2 ? (5f / 7f) : (1.5f - 0.1f);

        float secTime = SingleDataMgr<SignDataMgr>.Instance.OnlineHbMaxTime * 0.5f;
        if (SingleDataMgr<SignDataMgr>.Instance.CurRedTakeMaxId < 2)
        {
            m_ProgressBarFg.fillAmount = (float)time / SingleDataMgr<SignDataMgr>.Instance.OnlineHbMaxTime * offit;
        }
        else
        {
            m_ProgressBarFg.fillAmount = offit + ((1 - offit) * (time - secTime) / secTime);
        }
    }

    private void OnNextlineHbtime(int time)
    {
        // Shows the remaining wait, formatted by Tools.GetTime, on the disabled-button image.
        NoTakeTime.text = Tools.GetTime(time);
    }

}
