/*
 * Shows the chapter list together with coins, energy out of the maximum and the energy countdown.
 * InitData builds one SectionChapterItem per chapter and reuses those items when it is called
 * again. PreOpen subscribes the button and data events and PreClose removes the same set. Picking
 * a chapter opens SelectLevelPanel for that chapter, and the back button returns to
 * SelectTreePanel.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SectionPanel : UIBasePanel
{
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextMeshProUGUI energyText;
    [SerializeField] private TextMeshProUGUI CoinText;
    
    [SerializeField] private Button backBtn;
    
    [SerializeField] private Transform itemParent;
    [SerializeField] private Transform item;
    
    [SerializeField] private Button GetEnergyBtn;
    
    /// <summary>
    /// Lives as long as the panel. It grows when chapters are added but is never cut back, so
    /// surplus items are reused on later calls.
    /// </summary>
    private List<SectionChapterItem> chapterBtnList = new List<SectionChapterItem>();

    /// <summary>
    /// Fills the texts from the current values before subscribing, because the events only report
    /// later changes.
    /// </summary>
    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        CoinText.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Coins.ToString();
        energyText.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Energy + "/" + SingleDataMgr<SelectTreeDataMgr>.Instance.MaxEnergy;
        timerText.text = Tools.GetTime(SingleDataMgr<SelectTreeDataMgr>.Instance.RemainTime);
        // The countdown shows only when SelectTreeDataMgr.ShowCountDown is true;
        // DisEnergyEnergyText and ShowEnergyTmerText change it later.
        timerText.gameObject.SetActive(SingleDataMgr<SelectTreeDataMgr>.Instance.ShowCountDown);
    }
    
    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }
    
    /// <summary>
    /// 实例化添加关卡界面按钮
    /// </summary>
    /// <param name="data"></param>
    private void AddNewItem(SectionData data)
    {
        // Clones the template under itemParent and passes SelectLevel as the callback the item
        // uses when picked.
        SectionChapterItem chapterItem = Tools.GetComponent<SectionChapterItem>(GameObject.Instantiate(item.gameObject, itemParent));
        chapterItem.InitData(data, SelectLevel);
        chapterBtnList.Add(chapterItem);
    }
    
    /// <summary>
    /// The argument is ignored, and items are matched to chapters by index. For example, with 5
    /// items and 3 chapters, the first 3 are refreshed and the last 2 get UnShow. With 5 items and
    /// 7 chapters, all 5 are refreshed and 2 are added. Equal counts take the else branch, where
    /// the adding loop runs zero times.
    /// </summary>
    public override void InitData(object objet)
    {
        if (chapterBtnList.Count == 0)
        {
            for (int i = 0; i < SingleDataMgr<SectionDataMgr>.Instance.chapterDataList.Count; i++)
            {
                AddNewItem(SingleDataMgr<SectionDataMgr>.Instance.chapterDataList[i]);
            }
        }
        else
        {
            //多了几关
            if (chapterBtnList.Count > SingleDataMgr<SectionDataMgr>.Instance.chapterDataList.Count)
            {
                for (int i = 0; i < SingleDataMgr<SectionDataMgr>.Instance.chapterDataList.Count; i++)
                {
                    SectionChapterItem chapterItem = chapterBtnList[i];
                    // Each item goes through UnShow before InitData fills it with the chapter at
                    // the same index.
                    chapterItem.UnShow();
                    //刷新数据
                    SectionData sectiondata = SingleDataMgr<SectionDataMgr>.Instance.chapterDataList[i];
                    chapterItem.InitData(sectiondata, SelectLevel);
                }
                
                //让剩余的按钮处于不可见状态
                for (int i = SingleDataMgr<SectionDataMgr>.Instance.chapterDataList.Count; i < chapterBtnList.Count; i++)
                {
                    // Surplus items stay in the list, so a later, longer chapter list refreshes
                    // them again in the else branch.
                    chapterBtnList[i].UnShow();
                }
            }
            else
            {
                for (int i = 0; i < chapterBtnList.Count; i++)
                {
                    SectionChapterItem chapterItem = chapterBtnList[i];
                    chapterItem.UnShow();
                    //刷新数据
                    SectionData sectiondata = SingleDataMgr<SectionDataMgr>.Instance.chapterDataList[i];
                    chapterItem.InitData(sectiondata, SelectLevel);
                }
                //新添加的关卡
                for (int i = chapterBtnList.Count; i < SingleDataMgr<SectionDataMgr>.Instance.chapterDataList.Count; i++)
                {
                    AddNewItem(SingleDataMgr<SectionDataMgr>.Instance.chapterDataList[i]);
                }
            }
        }
    }
    
    protected override void InitPanel()
    {
    }
    
    /// <summary>
    /// Each call adds another subscription to the data events, so calls must pair with
    /// UnRegisterEvents; PreOpen and PreClose keep that pairing.
    /// </summary>
    public void RegisterEvents()
    {
        UIEvent.AddListener(GetEnergyBtn.gameObject, EventTriggerType.PointerClick, OpenEnergyPanel);
        UIEvent.AddListener(backBtn.gameObject, EventTriggerType.PointerClick, BackMainUi);
        
        //监听体力变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnEnergyChangeNorify += ShowEnergyText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyTimerNotify += ShowEnergyTmerText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyFullNotify += DisEnergyEnergyText;
        //监听货币变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCoinsChangeNorify += UpdateCoinText;
    }
    
    /// <summary>
    /// Removes exactly the handlers that RegisterEvents added; a handler left on the player or data
    /// manager would keep calling into this panel after it closes.
    /// </summary>
    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(GetEnergyBtn.gameObject, EventTriggerType.PointerClick, OpenEnergyPanel);
        UIEvent.RemoveListener(backBtn.gameObject, EventTriggerType.PointerClick, BackMainUi);
        //监听体力变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnEnergyChangeNorify -= ShowEnergyText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyTimerNotify -= ShowEnergyTmerText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyFullNotify -= DisEnergyEnergyText;
        //监听货币变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCoinsChangeNorify -= UpdateCoinText;
    }

    /// <summary>
    /// Closes this panel before opening the tree-selection panel.
    /// </summary>
    private void BackMainUi(PointerEventData data)
    {
        Close();
        Singleton<UIManager>.Instance.GetPanel<SelectTreePanel>().Open();
    }
    
    /// <summary>
    /// The id comes from the chapter item's callback. In guide mode the guide panel is closed
    /// first, so it is not left over the panel being replaced.
    /// </summary>
    private void SelectLevel(int id)
    {
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
        {
            Singleton<UIManager>.Instance.GetPanel<GuidePanel>().ClosePanel(); 
        }
        
        Close();
        SelectLevelPanel panel = Singleton<UIManager>.Instance.GetPanel<SelectLevelPanel>();
        // InitData runs before Open so the level buttons are built for this chapter first.
        panel.InitData(id);
        // After the level panel opens in guide mode, a mask panel is opened and passed to a new
        // guide panel, and the guide moves to step 9.
        panel.Open(() =>
        {
            if (Singleton<BattleManager>.Instance.m_NeedGuide)
            {
                MaskPanel maskPanel = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
                maskPanel.InitData("");
                maskPanel.Open();
        
                GuidePanel guidePanel = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
                guidePanel.InitData(maskPanel);
                guidePanel.Open();
                
                SingleDataMgr<GuideMgr>.Instance.GuideStep(9);
            }
        });
    }

    private void UpdateCoinText(int num)
    {
        CoinText.text = num.ToString();
    }

    /// <summary>
    /// 是否显示倒计时
    /// </summary>
    /// <param name="isFull"></param>
    private void DisEnergyEnergyText(bool isFull)
    {
        // A full energy bar hides the countdown and any other state shows it.
        timerText.gameObject.SetActive(!isFull);
    }

    /// <summary>
    /// 显示当前体力值
    /// </summary>
    /// <param name="energy"></param>
    private void ShowEnergyText(int energy)
    {
        // Shows the energy as energy/MaxEnergy, with the maximum read again on every change.
        energyText.text = energy + "/" + SingleDataMgr<SelectTreeDataMgr>.Instance.MaxEnergy;
    }
    
    /// <summary>
    /// 体力倒计时
    /// </summary>
    /// <param name="timer"></param>
    private void ShowEnergyTmerText(int timer)
    {
        // Each tick shows the timer again, so the countdown returns once energy starts refilling.
        timerText.gameObject.SetActive(true);
        timerText.text = Tools.GetTime(timer);
    }

    private void OpenEnergyPanel(UnityEngine.EventSystems.PointerEventData data)
    {
        // The tip panel opens only when energy is zero or below; otherwise the click does nothing.
        if (SingleDataMgr<WordManager>.Instance.CurPlayer.Energy <= 0)
        {
            NotEnergyTipPanel panel = Singleton<UIManager>.Instance.GetPanel<NotEnergyTipPanel>();
            panel.InitData("");
            panel.Open();
        }
    }
}
