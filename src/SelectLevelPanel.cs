/*
 * Shows the 20 levels of one chapter, with the same coin, energy and countdown texts as
 * SectionPanel. InitData rebuilds the level buttons and keeps the unlocked ones in LevelBtnList,
 * and RegisterEvents, called from PreOpen, hooks only those buttons to InieLevel. A click on a
 * level either spends energy and loads that level, or in guide mode loads level 0 without
 * spending. PlayUnlockAnim makes the highest unlocked level blink.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 关卡选择界面
/// </summary>
public class SelectLevelPanel : UIBasePanel
{
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextMeshProUGUI energyText;
    [SerializeField] private TextMeshProUGUI CoinText;
    [SerializeField] private Transform itemParent;
    [SerializeField] private Button backBtn;
    [SerializeField] private Transform levelItem;
    
    public LevelData m_levelData;
    [SerializeField] private Button GetEnergyBtn;
    /// <summary>
    /// 当前最大开启关卡
    /// </summary>
    private int maxLevel;
    
    [SerializeField] private Image m_CoinImage;

    /// <summary>
    /// 关卡界面等级buttons
    /// </summary>
    List<UIButton> LevelBtnList = new List<UIButton>();

    /// <summary>
    /// World position of the coin icon.
    /// </summary>
    public Vector3 CoinPos
    {
        get
        {
            
            return m_CoinImage.transform.position;
        }
    }
    
    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        Debug.Log("SelectLevelPanel--------------PreOpen----------->" + name);
        CoinText.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Coins.ToString();
        energyText.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Energy + "/" + SingleDataMgr<SelectTreeDataMgr>.Instance.MaxEnergy;
        timerText.text = Tools.GetTime(SingleDataMgr<SelectTreeDataMgr>.Instance.RemainTime);
        timerText.gameObject.SetActive(SingleDataMgr<SelectTreeDataMgr>.Instance.ShowCountDown);
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }
    
    /// <summary>
    /// The chapter number is read by parsing objet.ToString(), so an int or a numeric string works,
    /// and any other text throws.
    /// </summary>
    public override void InitData(object objet)
    {
        maxLevel = SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv;
        
        // Old buttons are removed while the template, matched by name, is kept. Object.Destroy is
        // deferred, so this loop over indices stays valid.
        for (var i = 0; i < itemParent.childCount; i++)
        {
            var child = itemParent.GetChild(i);
            if (!child.name.Equals(levelItem.name))
            {
                Object.Destroy(child.gameObject);
            }
        }

        int curSection = int.Parse(objet.ToString());
        
        // Chapter n covers levels 20n-19 to 20n; for example, chapter 2 gives levels 21 to 40.
        int id = 20 * curSection;
        int startID = id - 19;
        
        //清空容器
        LevelBtnList.Clear();
        for (int i = startID; i <= id; i++)
        {
            var item = GameObject.Instantiate(levelItem.gameObject, itemParent).transform;
            item.localScale = Vector3.one;
            item.gameObject.SetActive(true);
            item.name = i.ToString();
            var btn = item.GetComponent<UIButton>();
            btn.ID = i;

            // A level is unlocked when its ID is at or below maxLevel. With maxLevel 23 in chapter
            // 2, levels 21 to 23 are open and 24 to 40 are locked.
            if (btn.ID <= maxLevel)
            {
                LevelBtnList.Add(btn);
                // Child 0 holds the number label and child 1 the locked marker, so the prefab's
                // child order matters here.
                item.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();
                item.GetChild(1).gameObject.SetActive(false);
            }
            else if (maxLevel == 0 && btn.ID == 1)
            {
                LevelBtnList.Add(btn);
            
                item.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();
                item.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                // A locked button is disabled for both raycasts and interaction, and its locked
                // marker is shown instead of its number.
                item.GetComponent<Image>().raycastTarget = false;
                btn.interactable = false;
                item.GetChild(0).gameObject.SetActive(false);
                item.GetChild(1).gameObject.SetActive(true);
            }
        }
    }
    
    protected override void InitPanel()
    {
    }
    
    /// <summary>
    /// Hooks InieLevel only to the unlocked buttons in LevelBtnList; locked ones get no handler.
    /// </summary>
    public void RegisterEvents()
    {
        UIEvent.AddListener(GetEnergyBtn.gameObject, EventTriggerType.PointerClick, OpenEnergyPanel);
        UIEvent.AddListener(backBtn.gameObject, EventTriggerType.PointerClick, BackSectionPanel);
        for (int i = 0; i < LevelBtnList.Count; i++)
        {
            UIEvent.AddListener(LevelBtnList[i].gameObject, EventTriggerType.PointerClick, InieLevel);
        }
        
        //监听体力变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnEnergyChangeNorify += ShowEnergyText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyTimerNotify += ShowEnergyTmerText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyFullNotify += DisEnergyEnergyText;
        //监听货币变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCoinsChangeNorify += UpdateCoinText;
    }
    
    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(GetEnergyBtn.gameObject, EventTriggerType.PointerClick, OpenEnergyPanel);
        UIEvent.RemoveListener(backBtn.gameObject, EventTriggerType.PointerClick, BackSectionPanel);
        
        // Unhooks the buttons that are in LevelBtnList when this runs.
        for (int i = 0; i < LevelBtnList.Count; i++)
        {
            UIEvent.RemoveListener(LevelBtnList[i].gameObject, EventTriggerType.PointerClick, InieLevel);
        }

        //监听体力变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnEnergyChangeNorify -= ShowEnergyText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyTimerNotify -= ShowEnergyTmerText;
        SingleDataMgr<SelectTreeDataMgr>.Instance.OnEnergyFullNotify -= DisEnergyEnergyText;
        //监听货币变化
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCoinsChangeNorify -= UpdateCoinText;
    }
    
    public void PlayUnlockAnim()
    {
        // The button is looked up by the name maxLevel, so nothing happens when the highest level
        // is not in the chapter now shown.
        var item = itemParent.Find(maxLevel.ToString());
        if (item != null)
        {
            var img = item.GetComponent<Image>();
            // Fades to alpha 0.2 over 0.5 s three times, restarting from the starting alpha each
            // time, then returns to full alpha over 0.2 s.
            img.DOFade(0.2f, 0.5f).SetLoops(3).OnComplete(() =>
            {
                img.DOFade(1, 0.2f);
            });
        }
    }
    
    private void BackSectionPanel(PointerEventData data)
    {
        Close();
        Singleton<UIManager>.Instance.GetPanel<SectionPanel>().Open();
    }
    
    private void InieLevel(PointerEventData data)
    {

        // Guide mode loads level 0 without spending energy and ignores which button was clicked.
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
        {
            Singleton<UIManager>.Instance.GetPanel<GuidePanel>().ClosePanel();
            SingleDataMgr<WordManager>.Instance.ChangeSeceneLevel(0);
            Close();
            
            return;
        }
        
        // Energy is spent before the level loads. When SubEnergy returns false, the tip panel
        // opens and the panel stays open.
        if (SingleDataMgr<SelectTreeDataMgr>.Instance.SubEnergy())
        {
            Close();
            // The level ID is read from the UIButton on data.pointerDrag and was set to the
            // button's level number in InitData.
            int id = data.pointerDrag.GetComponent<UIButton>().ID;
            SingleDataMgr<WordManager>.Instance.ChangeSeceneLevel(id);
        }
        else
        {
            NotEnergyTipPanel panel = Singleton<UIManager>.Instance.GetPanel<NotEnergyTipPanel>();
            panel.InitData("");
            panel.Open();
        }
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

    private void OpenEnergyPanel(PointerEventData data)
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
