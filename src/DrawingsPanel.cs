/*
 * The withdrawal screen. It shows the balance, a grid of tier tiles and buttons for sign-in,
 * withdrawal and dividends. Tile states come from DrawingsDataMgr's record list and update through
 * its events, which are subscribed in Start and removed in OnDestroy. Button, tile and balance
 * handlers are instead tied to PreOpen and PreClose. Selecting a tile moves the frame and shows
 * the sign-in button only for the manager's current sign-in tier.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DrawingsPanel : CenterScaleOpenPanel
{
    #region 按钮
    [SerializeField] private UIButton m_QuitBtn;
    [SerializeField] private UIButton m_DrawingsBtn;

    /// <summary>
    /// 签到按钮
    /// </summary>
    [SerializeField] private UIButton m_SignInBtn;
    /// <summary>
    /// 提现金额
    /// </summary>
    [SerializeField] private Text moneytext;
    /// <summary>
    /// 签到条件
    /// </summary>
    [SerializeField] private Text conditionTextext;
    /// <summary>
    /// 实际提现金额
    /// </summary>
    [SerializeField] private Text realityMoney;
    [SerializeField] private UIButton m_DividendsBtn;
    #endregion

    #region UI

    /// <summary>
    /// Must be in the same order as DrawingsList. Each tile's ID is used as a 1-based index into
    /// DrawingsTable.
    /// </summary>
    [SerializeField] private List<DrawingsButtonItem> m_Items;
    private DrawingsButtonItem m_CurClickItem;
    public DrawingsButtonItem CurClickItem
    {
        get
        {
            return m_CurClickItem;
        }
        // Shows the sign-in button whenever a tile is selected; updateUI then narrows this to the
        // current sign-in tier.
        private set
        {
            m_CurClickItem = value;
            ShowSignBtn(m_CurClickItem != null);
        }
    }
    #endregion

    /// <summary>
    /// The balance texts are filled once here because the balance handlers are only attached when
    /// the panel opens.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        UpdateMoney(SingleDataMgr<WordManager>.Instance.CurPlayer.Balance);
        UpdaterealMoney(SingleDataMgr<WordManager>.Instance.CurPlayer.Balance);
    }
    /// <summary>
    /// Reads DrawingsData directly, so DrawingsDataMgr.InitData must already have finished.
    /// Clearing CurClickItem hides the sign-in button until a tile is picked.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        UpdateBtnList(SingleDataMgr<DrawingsDataMgr>.Instance.DrawingsData.DrawingsList);
        SetSignContidition(SingleDataMgr<DrawingsDataMgr>.Instance.DrawingsSingle);
        SingleDataMgr<DrawingsDataMgr>.Instance.OnCrashDataChangeNotify += UpdateBtnList;
        SingleDataMgr<DrawingsDataMgr>.Instance.OnSignChangeNotify += SetSignContidition;
        SingleDataMgr<DrawingsDataMgr>.Instance.OnCrashErroTipNotify += Tip;
        CurClickItem = null;
    }

    /// <summary>
    /// Removes the three manager handlers added in Start so the manager no longer calls into this
    /// panel.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleDataMgr<DrawingsDataMgr>.Instance.OnCrashDataChangeNotify -= UpdateBtnList;
        SingleDataMgr<DrawingsDataMgr>.Instance.OnSignChangeNotify -= SetSignContidition;
        SingleDataMgr<DrawingsDataMgr>.Instance.OnCrashErroTipNotify -= Tip;
    }

    private void Tip(string tip)
    {
        var panel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
        panel.InitData(tip);
        panel.Open();
    }

    /// <summary>
    /// Matches tiles to records by position. A list of a different length leaves every tile
    /// unchanged.
    /// </summary>
    private void UpdateBtnList(List<DrawingsNetData.DrawingsNetDatas> datas)
    {
        if (m_Items.Count != datas.Count)
            return;

        for (int i = 0; i < m_Items.Count; i++)
        {
            var item = m_Items[i];
            var data = datas[i];
            item.SetState((CrashState)data.Record);
        }
    }

    #region 响应事件
    private void OnQuitBtn(PointerEventData data)
    {

        Close();
    }
    /// <summary>
    /// Without a selected tile, only the tip is shown and no request is made.
    /// </summary>
    private void OnDrawingsBtn(PointerEventData data)
    {
        if(CurClickItem==null)
        {
            if (CurClickItem == null)
            {
                var tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
                tipPanel.InitData("请先选择提现金额");
                tipPanel.Open();
            }
            return;
        }
        SingleDataMgr<DrawingsDataMgr>.Instance.Ondrawingsing(CurClickItem.ID);   
    }
    /// <summary>
    /// Checks run in order: a tile must be selected, then the local daily counter, then the
    /// server-loaded IsSingle. The ad plays only when both counters are zero. On a successful ad,
    /// AddISsingle blocks a second sign-in. Addsingle goes through the DrawingsSingle setter, which
    /// updates the condition text and saves to the server. AddAds(1) counts toward the tiers' ad
    /// requirement.
    /// </summary>
    private void OnSignInBtn(PointerEventData data)
    {
       
        if (CurClickItem == null)
        {
            var tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
            tipPanel.InitData("请先选择提现金额");
            tipPanel.Open();
            return;
        }



        if (SingleDataMgr<DrawingsDataMgr>.Instance.DrawingsISSingle > 0)
        {
            var tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
            tipPanel.InitData("当天已经签到过了");
            tipPanel.Open();
            return;
        }

        if (SingleDataMgr<DrawingsDataMgr>.Instance.DrawingsData.IsSingle <= 0)
        {
            // A failed or skipped ad leaves every counter unchanged.
            SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, (state) =>
            {
                if (state)
                {
                    SingleDataMgr<DrawingsDataMgr>.Instance.AddISsingle();
                    SingleDataMgr<DrawingsDataMgr>.Instance.Addsingle();
                    SingleDataMgr<WordManager>.Instance.AddAds(1);
                }
            });

        }
       
    }

    private void OnDividendsBtn(PointerEventData data)
    {
        var panel = Singleton<UIManager>.Instance.GetPanel<DividendsPanel>();
        panel.Open();
    }

    private void ShowSignBtn(bool show)
    {
        m_SignInBtn.gameObject.SetActive(show);
    }
    #endregion

    #region 事件监听管理
    /// <summary>
    /// Every tile's OnClick goes to updateUI, and balance changes refresh both money texts.
    /// </summary>
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.AddListener(m_SignInBtn.gameObject, EventTriggerType.PointerClick, OnSignInBtn);
        UIEvent.AddListener(m_DrawingsBtn.gameObject, EventTriggerType.PointerClick, OnDrawingsBtn);
        UIEvent.AddListener(m_DividendsBtn.gameObject, EventTriggerType.PointerClick, OnDividendsBtn);
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].OnClick += updateUI;
        }

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify += UpdateMoney;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify += UpdaterealMoney;
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_QuitBtn.gameObject, EventTriggerType.PointerClick, OnQuitBtn);
        UIEvent.RemoveListener(m_SignInBtn.gameObject, EventTriggerType.PointerClick, OnSignInBtn);
        UIEvent.RemoveListener(m_DividendsBtn.gameObject, EventTriggerType.PointerClick, OnDividendsBtn);
        UIEvent.RemoveListener(m_DrawingsBtn.gameObject, EventTriggerType.PointerClick, OnDrawingsBtn);
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].OnClick -= updateUI;
        }
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify -= UpdateMoney;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify -= UpdaterealMoney;
    }

    #endregion 

    #region UI逻辑
    /// <summary>
    /// The order matters: assigning CurClickItem first shows the button, ShowSignBtn then restricts
    /// it to CurSignId, and SetSignContidition needs the selection to be set already.
    /// </summary>
    private void updateUI(DrawingsButtonItem item)
    {
        CurClickItem = item;
        ShowSignBtn(item.ID == SingleDataMgr<DrawingsDataMgr>.Instance.CurSignId);
        SetSignContidition(item.ID);
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].ShowFrame(item == m_Items[i]);
        }
    }

    /// <summary>
    /// The argument is not used; the text always describes the selected tile. Example: selected ID
    /// 2 with SingIn 5 and Surplus(2) = 3 shows "还需要签到：3/5". With nothing selected, the text is
    /// left as it is.
    /// </summary>
    private void SetSignContidition(int days)
    {
        if (CurClickItem == null)
            return;
        int singleBonus = SingleDataMgr<DrawingsDataMgr>.Instance.DrawingsTable[CurClickItem.ID-1].SingIn;
        conditionTextext.text = "还需要签到：" + SingleDataMgr<DrawingsDataMgr>.Instance.Surplus(CurClickItem.ID) + "/" + singleBonus;
    }

    /// <summary>
    /// Integer division truncates, so 999 shows as "999" and 1999 shows as "1k".
    /// </summary>
    private void UpdateMoney(int count)
    {
        if(count<1000)
        {
            moneytext.text = count.ToString();
        }
        else
        {
            int drawingnum = count / 1000;
            moneytext.text = drawingnum + "k";
        }
        

    }
    /// <summary>
    /// 实际提现金额
    /// </summary>
    private void UpdaterealMoney(int count)
    {
        realityMoney.text = "≈" + (count / 10000.0f) + "元";
    }

    private void Updatedrawingsstate()
    {

    }



    #endregion
    /// <summary>
    /// Handlers are attached on each open and removed in PreClose.
    /// </summary>
    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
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
