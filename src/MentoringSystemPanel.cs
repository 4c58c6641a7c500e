/*
 * Shows the invitation screen: invited players' heads loaded from URLs, a progress bar and a claim
 * button, all read from MentoringSystemDataMgr. InitPanel fills the view through ShowPanel.
 * PreOpen and PreClose add and remove the listeners, and PreClose also sends the share counts.
 * Each head slot shares on tap until its picture loads, and sharing or claiming updates the
 * manager's counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MentoringSystemPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private UIButton m_ShareBtn;
    [SerializeField] private UIButton m_ReceiveBtn;
    [SerializeField] private UIButton m_showDrawingsPanelBtn;
    [SerializeField] private UIButton m_DescriptionBtn;
    [SerializeField] private UIButton m_UnknownBtn;
    [SerializeField] private UIButton m_ShowDescriptionBtn;

    [SerializeField] private Image myHead;
    [SerializeField] private Transform StageBg;
    /// <summary>
    /// ShowPanel appends the Head/Icon image of each StageBg child here, in child order.
    /// </summary>
    private List<Image> headList = new List<Image>();
    [SerializeField] private Image progressImage;
    [SerializeField] private Text numText;

    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
        SingleDataMgr<MentoringSystemDataMgr>.Instance.SendData();
    }

    public override void InitData(object objet)
    {
        base.InitData(objet);
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
        ShowPanel();
    }

    private void OnQuitBtn(PointerEventData data)
    {
        Close();
    }

    private void RegisterEvents()
    {
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
        UIEvent.AddListener(m_ShareBtn.gameObject, EventTriggerType.PointerDown, ShareWX);
        UIEvent.AddListener(m_showDrawingsPanelBtn.gameObject, EventTriggerType.PointerDown, ShowDrawingsPanel);
        UIEvent.AddListener(m_ReceiveBtn.gameObject, EventTriggerType.PointerDown, Receive);
        UIEvent.AddListener(m_UnknownBtn.gameObject, EventTriggerType.PointerDown, ShowDescription);
        UIEvent.AddListener(m_DescriptionBtn.gameObject, EventTriggerType.PointerDown, ShowDescription);
        UIEvent.AddListener(m_ShowDescriptionBtn.gameObject, EventTriggerType.PointerDown, DisDescription);
        // When the player's reset notification fires, the current share count goes back to zero.
        WordManager.Instance.CurPlayer.OnResetNotify += DayTaskReset;
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
        UIEvent.RemoveListener(m_ShareBtn.gameObject, EventTriggerType.PointerDown, ShareWX);
        UIEvent.RemoveListener(m_showDrawingsPanelBtn.gameObject, EventTriggerType.PointerDown, ShowDrawingsPanel);
        UIEvent.RemoveListener(m_ReceiveBtn.gameObject, EventTriggerType.PointerDown, Receive);
        UIEvent.RemoveListener(m_UnknownBtn.gameObject, EventTriggerType.PointerDown, ShowDescription);
        UIEvent.RemoveListener(m_DescriptionBtn.gameObject, EventTriggerType.PointerDown, ShowDescription);
        UIEvent.RemoveListener(m_ShowDescriptionBtn.gameObject, EventTriggerType.PointerDown, DisDescription);
        // ShowPanel gave every head slot a ShareWX listener, so those are removed here too.
        for (int i = 0; i < StageBg.childCount; i++)
        {
            UIEvent.RemoveListener(StageBg.GetChild(i).gameObject, EventTriggerType.PointerDown, ShareWX);
        }
    }

    private void DayTaskReset()
    {
        SingleDataMgr<MentoringSystemDataMgr>.Instance.ResetCurShareTime();
    }

    private void ShareWX(PointerEventData data)
    {
        // The counters rise as soon as the share is requested, without waiting for any result.
        Singleton<UnityWX>.Instance.WXshare(SingleDataMgr<MentoringSystemDataMgr>.Instance.shareUrl, SingleDataMgr<MentoringSystemDataMgr>.Instance.shareTitle, SingleDataMgr<MentoringSystemDataMgr>.Instance.shareImage);
        MentoringSystemDataMgr.Instance.AddShareTimes();
    }
    private void ShowDrawingsPanel(PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<DrawingsPanel>().Open();
    }

    private void ShowDescription(PointerEventData data)
    {
        m_ShowDescriptionBtn.gameObject.SetActive(true);
    }

    private void DisDescription(PointerEventData data)
    {
        m_ShowDescriptionBtn.gameObject.SetActive(false);
    }

    IEnumerator LoadHead(string headUrl, Image headImage)
    {
        WWW _www = new WWW(headUrl);
        // Yielding the WWW suspends the coroutine until the download ends.
        yield return _www;
        if (_www.error == null)
        {
            headImage.sprite = Sprite.Create(_www.texture, new Rect(0, 0, _www.texture.width, _www.texture.height), new Vector2(0.5f, 0.5f));
            headImage.transform.parent.gameObject.SetActive(true);
            // A slot with a picture stops acting as a share button, while failed slots keep it.
            UIEvent.RemoveListener(headImage.gameObject, EventTriggerType.PointerDown, ShareWX);
        }
        else
        {
            Debug.LogError(_www.error);
        }
        // Disposed after success and failure alike.
        _www.Dispose();
    }

    IEnumerator LoadHeadList(List<string> headUrl, List<Image> imageList)
    {
        // With more URLs than slots nothing loads: 3 URLs into 10 slots fill slots 0 to 2, but 11
        // URLs load none.
        if (headUrl.Count <= imageList.Count)
        {
            for (int i = 0; i < headUrl.Count; i++)
            {
                // Heads load one after another, each waiting for the previous download.
                yield return StartCoroutine(LoadHead(headUrl[i], imageList[i]));
            }
        }
    }

    private void ShowPanel()
    {
        myHead.transform.parent.Find("PeopleNum").GetComponent<Text>().text = MentoringSystemDataMgr.Instance.offer.ToString();
        // Claimable only when offer is not a whole hundred: 250 leaves 50 and enables it, while
        // 200 or 0 leave 0 and disable it.
        m_ReceiveBtn.interactable = MentoringSystemDataMgr.Instance.offer % 100 > 0;
        for (int i = 0; i < StageBg.childCount; i++)
        {
            var obj = StageBg.GetChild(i).Find("Head/Icon").GetComponent<Image>();
            headList.Add(obj);
            UIEvent.AddListener(obj.gameObject, EventTriggerType.PointerDown, ShareWX);
        }
        // An offer of 50 fills half the bar; fillAmount is clamped to 0..1, so 100 and above show
        // full.
        progressImage.fillAmount = MentoringSystemDataMgr.Instance.offer / 100f;
        StartCoroutine(LoadHead(MentoringSystemDataMgr.Instance.myHead, myHead));
        StartCoroutine(LoadHeadList(MentoringSystemDataMgr.Instance.headList, headList));
        // Shows the number of head URLs out of a fixed 10.
        numText.text = MentoringSystemDataMgr.Instance.headList.Count + "/10";
    }

    private void Receive(PointerEventData eventData)
    {
        // Pointer events come even when the button is not interactable; a claim is recorded and
        // turns the button off.
        if (!m_ReceiveBtn.interactable) return;
        m_ReceiveBtn.interactable = false;
        MentoringSystemDataMgr.Instance.AddReward();
        WordManager.Instance.CurPlayer.AddCannonCount(600);
    }
}
