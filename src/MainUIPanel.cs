/*
 * Drives the main game HUD: buttons that open feature panels, the coin balance, the player level
 * and avatar, a timed reward button, and a launcher that flies a new cannon onto an empty grid.
 * Awake subscribes to click events and to notifications from DefiniteHbMgr, BattleManager and the
 * current player. It then pulls their current values once, so the display is right before any
 * notification fires, and OnDestroy unsubscribes. The timed button stays unclickable until the
 * remaining-time notification reaches zero. The launcher removes its own click listener for the
 * length of its tween.
 */
using DG.Tweening;
using EventFrameWork;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MainUIPanel : UIBasePanel
{
    [SerializeField]
    private UIButton m_InvitateTakeMoneyBtn;
    [SerializeField]
    private UIButton m_TaskBtn;
    [SerializeField]
    private UIButton m_TurntableBtn;
    [SerializeField]
    private UIButton m_AttendanceBtn;
    [SerializeField]
    private UIButton m_InformationBtn;
    [SerializeField]
    private UIButton m_DrawingsBtn;
    
    [SerializeField]
    private UIBornButton m_batteryBtn;
    [SerializeField]
    private UIButton m_dividends;
    [SerializeField]
    private UIButton m_dividends2;
    [SerializeField]
    private Transform m_HbTrans;
    public Text m_HbValue;
    [SerializeField]
    private Text m_PwValue;
    [FormerlySerializedAs("m_HbTween")]
    [SerializeField]
    private CoinsTweenPanel mCoinsTweenPanel;
    [SerializeField]
    private Image m_LuncherCannon;
    [SerializeField]
    private Image m_NextCannon;
    [SerializeField]
    private Text m_NextCannonLevel;
    private GameObject m_LastCannonObj;
    private Sprite m_LastSprite;
    [SerializeField]
    private Text m_CannonCountTotel;
    [SerializeField]
    private Text m_CurCannonCount;
    [SerializeField]
    private Image m_CurCannonCountProgress;
    /// <summary>
    /// Captured in Awake before any tween runs; the launcher is reset to this scale before and
    /// after each flight.
    /// </summary>
    private Vector3 m_LuncherCannonOriginalScale;

    [SerializeField]
    private UIButton m_TimingMoneyBtn;
    /// <summary>
    /// Found in Awake as the button's second child; it shows either the countdown text or the
    /// completed label.
    /// </summary>
    private Text m_TimingMoneyRemainTime;
    /// <summary>
    /// Found in Awake as the button's first child; it is visible only while the timed reward can be
    /// taken.
    /// </summary>
    private GameObject m_TimingMoneyTake;
    /// <summary>
    /// Becomes null once DefiniteHbMgr reports no table left, and then the completed label is
    /// shown.
    /// </summary>
    private TimingHBTable m_CurTimingHBTable;
    public Image m_HeadImg;//头像
    public Text m_PlayerLv;//角色等级
    private MonsterActor curActor;
    private void RegisterEvents()
    {
        UIEvent.AddListener(m_InvitateTakeMoneyBtn.gameObject, EventTriggerType.PointerClick, OnInvitateTakeMoneyBtn);
        UIEvent.AddListener(m_TimingMoneyBtn.gameObject, EventTriggerType.PointerClick, OnTimingMoneyBtn);
        UIEvent.AddListener(m_batteryBtn.gameObject, EventTriggerType.PointerClick, OnBatteryBtn);
        UIEvent.AddListener(m_AttendanceBtn.gameObject, EventTriggerType.PointerClick, OnAttendanceBtn);
       
        UIEvent.AddListener(m_DrawingsBtn.gameObject, EventTriggerType.PointerClick, OnDrawingsBtn);
        UIEvent.AddListener(m_TaskBtn.gameObject, EventTriggerType.PointerClick, OnTaskBtn);
        UIEvent.AddListener(m_InformationBtn.gameObject, EventTriggerType.PointerClick, OnInformationBtn);
         UIEvent.AddListener(m_TurntableBtn.gameObject, EventTriggerType.PointerClick, OnTurntableBtn);
       UIEvent.AddListener(m_dividends.gameObject, EventTriggerType.PointerClick, OnDividends);
        UIEvent.AddListener(m_dividends2.gameObject, EventTriggerType.PointerClick, OnDividends2);

        // The timed reward button is driven by these two notifications rather than by polling.
        SingleDataMgr<DefiniteHbMgr>.Instance.RemainTimeNotify += DefiniteHbRemainTime;
        SingleDataMgr<DefiniteHbMgr>.Instance.TimingHBTableChangeNotify += TimingHBTableChange;

        Singleton<BattleManager>.Instance.OnRandomCannonLevelChangeNotify += OnRandomCannonLevelChange;

        SingleDataMgr<WordManager>.Instance.CurPlayer.OnGenerateCannonProgressNotify += OnGenerateCannonProgress;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurCannonCountChangeNotify += OnCurCannonCountChange;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify += UpdateHbValue;
        SingleDataMgr<WordManager>.Instance.CurPlayer.OnPlayerLvChangeOntify += UpdatePlayerLv;
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(m_InvitateTakeMoneyBtn.gameObject, EventTriggerType.PointerClick, OnInvitateTakeMoneyBtn);
       UIEvent.RemoveListener(m_TimingMoneyBtn.gameObject, EventTriggerType.PointerClick, OnTimingMoneyBtn);
        UIEvent.RemoveListener(m_batteryBtn.gameObject, EventTriggerType.PointerClick, OnBatteryBtn);
        UIEvent.RemoveListener(m_AttendanceBtn.gameObject, EventTriggerType.PointerClick, OnAttendanceBtn);
        UIEvent.RemoveListener(m_DrawingsBtn.gameObject, EventTriggerType.PointerClick, OnDrawingsBtn);
        UIEvent.RemoveListener(m_TaskBtn.gameObject, EventTriggerType.PointerClick, OnTaskBtn);
        UIEvent.RemoveListener(m_InformationBtn.gameObject, EventTriggerType.PointerClick, OnInformationBtn);
         UIEvent.RemoveListener(m_TurntableBtn.gameObject, EventTriggerType.PointerClick, OnTurntableBtn);
        UIEvent.RemoveListener(m_dividends2.gameObject, EventTriggerType.PointerClick, OnDividends2);

        SingleDataMgr<DefiniteHbMgr>.Instance.RemainTimeNotify -= DefiniteHbRemainTime;
        SingleDataMgr<DefiniteHbMgr>.Instance.TimingHBTableChangeNotify -= TimingHBTableChange;

        // Each singleton is checked for null first, so unsubscribing is skipped when an instance
        // is null.
        if (Singleton<BattleManager>.Instance != null)
        {
            Singleton<BattleManager>.Instance.OnRandomCannonLevelChangeNotify -= OnRandomCannonLevelChange;
        }
        if (SingleDataMgr<WordManager>.Instance != null)
        {
            SingleDataMgr<WordManager>.Instance.CurPlayer.OnGenerateCannonProgressNotify -= OnGenerateCannonProgress;
            SingleDataMgr<WordManager>.Instance.CurPlayer.OnCurCannonCountChangeNotify -= OnCurCannonCountChange;
            SingleDataMgr<WordManager>.Instance.CurPlayer.OnBalanceNotify -= UpdateHbValue;
            SingleDataMgr<WordManager>.Instance.CurPlayer.OnPlayerLvChangeOntify -= UpdatePlayerLv;
        }
        
    }
    private void OnAttendanceBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<SignInPanel>().Open(null);
    }
    private void OnDividends(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<MentoringSystemPanel>().Open(null);
    }
    private void OnDividends2(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<DividendsPanel>().Open(null);
    }
    private void OnTurntableBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<TurntablePanel>().Open(null);
    }
    private void OnDrawingsBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<DrawingsPanel>().Open(null);
    }
    private void OnTaskBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<TaskPanel>().Open(null);
    }
    private void OnInformationBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<UserPanel>().Open(null);

    }
    private void OnInvitateTakeMoneyBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Singleton<UIManager>.Instance.GetPanel<MentoringSystemPanel>().Open(null);
    }
    private void OnBatteryBtn(UnityEngine.EventSystems.PointerEventData data)
    {   
        var curCount = SingleDataMgr<WordManager>.Instance.CurPlayer.CurCannonCount;
        if (curCount <= 0)
        {
            var noneBatteryPanel = Singleton<UIManager>.Instance.GetPanel<NoneBatteryPanel>();
            // The int overload of Random.Range excludes its upper bound, so the panel receives a
            // value from 10 to 20.
            noneBatteryPanel.InitData(UnityEngine.Random.Range(10, 21));
            noneBatteryPanel.Open(null);
            return;
        }
        // A null result means no empty grid was found, which leads to the tip below.
        var gridEntity = Singleton<BattleManager>.Instance.GenRandomEmptyGrid();
        if (gridEntity != null)
        {
            // The click listener is removed for the flight so a second tap cannot start another
            // launch. The completion callback places the cannon, lowers the count by one and then
            // re-adds the listener.
            UIEvent.RemoveListener(m_batteryBtn.gameObject, EventTriggerType.PointerClick, OnBatteryBtn);
            // The grid position is scaled by CameraFactor to get the world position the launcher
            // image tweens to.
            LuncherCannon(gridEntity.Position * GlobalGameData.CameraFactor, 0.3f, () =>
            {
                Singleton<BattleManager>.Instance.GenerateEmptyGridCannon(gridEntity);
                SingleDataMgr<WordManager>.Instance.AddCannonCount(-1);
                UIEvent.AddListener(m_batteryBtn.gameObject, EventTriggerType.PointerClick, OnBatteryBtn);
            });
        }
        else
        {
            var tipPanel = Singleton<UIManager>.Instance.GetPanel<TipPanel>();
            // The text tells the player the field has no free slot and to merge or sell a cannon.
            tipPanel.InitData("场上没有空位，请合成或出售炮台！");
            tipPanel.Open(null);
        }
    }
    private void OnCloseBtnBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        Close(null);
    }

    #region PROGRESS 底发炮台进度条
    private void OnHpChange(Actor actor)
    {
    }
    #endregion


    protected override void Awake()
    {
        base.Awake();
        RegisterEvents();
        m_LuncherCannonOriginalScale = m_LuncherCannon.transform.localScale;
        // These two children must be looked up before OnTimingMoneyState, which toggles them.
        m_TimingMoneyRemainTime = m_TimingMoneyBtn.transform.GetChild(1).GetComponent<Text>();
        m_TimingMoneyTake = m_TimingMoneyBtn.transform.GetChild(0).gameObject;
        // RegisterEvents already added the timed-button listener; this removes it again and shows
        // the countdown, so the button starts unclickable until the remaining time reaches zero.
        OnTimingMoneyState(false);
        // Applies the current table once, because the change notification only reports later
        // changes.
        TimingHBTableChange(SingleDataMgr<DefiniteHbMgr>.Instance.TimingHBTable);
        UpdateHbValue(SingleDataMgr<WordManager>.Instance.CurPlayer.Balance);
        
        //获取头像
        Singleton<NetManager>.Instance.GetNetTex(SingleDataMgr<WordManager>.Instance.CurPlayer.HeadUrl, SetHead);
        //更新玩家等级
        UpdatePlayerLv(SingleDataMgr<WordManager>.Instance.CurPlayer.Lv);

        m_PwValue.text = SingleDataMgr<DividendsDataMag>.Instance.DividendsData.gunKing.ToString();
    }
    protected override void Start()
    {
        base.Start();
        // Start runs after every Awake, and here BattleManager's current random cannon level sets
        // the launcher and next-cannon sprites and the counts.
        OnRandomCannonLevelChange(Singleton<BattleManager>.Instance.CurRandomCannonLevel);
        m_CannonCountTotel.text = SingleDataMgr<WordManager>.Instance.CurPlayer.CannonMaxLimit.ToString();
        m_CurCannonCount.text = SingleDataMgr<WordManager>.Instance.CurPlayer.CurCannonCount.ToString();
    }

    protected override void OnDestroy()
    {
        // Unsubscribing here stops the singleton events from calling back into this destroyed
        // panel.
        UnRegisterEvents();
        base.OnDestroy();
    }
    protected override void PreOpen()
    {
        base.PreOpen();

    }

    protected override void PreClose()
    {
        base.PreClose();
        curActor.ActorChangeNotify -= OnHpChange;
    }

    public override void InitData(object objet)
    {
        // The subscription made here to ActorChangeNotify is undone in PreClose.
        curActor = objet as MonsterActor;
        curActor.ActorChangeNotify += OnHpChange;
        
    }

    protected override void InitPanel()
    {
        m_Mask = false;
        m_IsClose = false;
    }

    void OnCurCannonCountChange(int count)
    {
        m_CurCannonCount.text = count.ToString();
    }

    void OnGenerateCannonProgress(float pro)
    {
        m_CurCannonCountProgress.fillAmount = pro;
    }

    void UpdateHbValue(int count)
    {
        // Below one million the exact balance is shown; from one million up it is shown in
        // thousands using integer division, e.g. 2,345,678 becomes "2345k".
        if (count < 1000000)
        {
            m_HbValue.text = count.ToString();
        }
        else
        {
            var num = count / 1000;
            m_HbValue.text = num + "k";
        }
    }

    public void PlayHbTween(Vector3 fromPos)
    {
    }

    public void PlayAniSign(Vector3 fromPos)
    {
    }

    void OnRandomCannonLevelChange(int level)
    {
        // The previously loaded cannon object is destroyed before a new one replaces it, so only
        // one is kept at a time.
        if (m_LastCannonObj)
        {
            Destroy(m_LastCannonObj);
        }
        var cannonTable = SingleDataMgr<WordManager>.Instance.GetCannonTableByLv(level, 1);
        var gameObj = ResourceMgr.GetManager(LoadType.Resource).Load<GameObject>(cannonTable.Path, AssetType.Prefab);
        if (gameObj != null)
        {
            m_LastCannonObj = gameObj;
            // The loaded object is kept inactive; only its SpriteRenderer's sprite is used.
            gameObj.gameObject.SetActive(false);
            var sprite = gameObj.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                // Cached so LuncherCannon can reset the launcher image to this sprite at the start
                // of every flight.
                m_LastSprite = sprite.sprite;
                m_LuncherCannon.sprite = m_LastSprite;
                m_NextCannon.sprite = m_LastSprite;
                m_NextCannonLevel.text = level.ToString();
            }
        }
    }

    public void LuncherCannon(Vector3 targetPos, float time, Action callBack=null)
    {
        Sequence mSequence = DOTween.Sequence();
        // Auto-kill releases the sequence once it completes, so a new sequence is built for every
        // launch.
        mSequence.SetAutoKill(true);
        m_LuncherCannon.sprite = m_LastSprite;
        m_LuncherCannon.gameObject.SetActive(true);
        m_LuncherCannon.transform.localScale = m_LuncherCannonOriginalScale;
        mSequence.Append(m_LuncherCannon.transform.DOMove(targetPos, time));
        // Join runs the scale-up alongside the move, so over the given time the image both travels
        // and grows to 1.3 times its original scale; OnBatteryBtn passes 0.3 seconds.
        mSequence.Join(m_LuncherCannon.transform.DOScale(m_LuncherCannonOriginalScale * 1.3f, time));
        mSequence.OnComplete(()=>
        {
            // On completion the image goes back to its parent's origin at its original scale and
            // is hidden. The caller's callback then runs through Notify, and OnBatteryBtn uses
            // that callback to place the cannon.
            m_LuncherCannon.transform.localPosition = Vector3.zero;
            m_LuncherCannon.transform.localScale = m_LuncherCannonOriginalScale;
            m_LuncherCannon.gameObject.SetActive(false);
            callBack.Notify();
        });
    }

    void OnTimingMoneyBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        var panel = Singleton<UIManager>.Instance.GetPanel<TimingMoneyPanel>();
        // The panel receives the current table's Value, and closing it increments TakeTimingHbId
        // on DefiniteHbMgr.
        panel.InitData(m_CurTimingHBTable.Value);
        panel.SetCloseCallBack(()=>
        {
            SingleDataMgr<DefiniteHbMgr>.Instance.TakeTimingHbId++;
        });
        panel.Open(null);
    }

    void OnTimingMoneyState(bool take)
    {
        // The listener is added or removed together with the swap of the take and countdown
        // objects, so the button is clickable only while the take object is visible.
        if (take)
        {
            UIEvent.AddListener(m_TimingMoneyBtn.gameObject, EventTriggerType.PointerClick, OnTimingMoneyBtn);
        }
        else
        {
            UIEvent.RemoveListener(m_TimingMoneyBtn.gameObject, EventTriggerType.PointerClick, OnTimingMoneyBtn);
        }
        m_TimingMoneyTake.gameObject.SetActive(take);
        m_TimingMoneyRemainTime.gameObject.SetActive(!take);
    }

    void DefiniteHbRemainTime(int time)
    {
        m_TimingMoneyRemainTime.text = Tools.GetTime(time);
        // Zero switches to the take state. Any other value reverts it only if the take object is
        // still showing, so ordinary countdown ticks leave the listener alone.
        if (time == 0)
        {
            OnTimingMoneyState(true);
        }
        else if (m_TimingMoneyTake.gameObject.activeSelf)
        {
            OnTimingMoneyState(false);
        }
    }

    void TimingHBTableChange(TimingHBTable table)
    {
        m_CurTimingHBTable = table;
        // A null table means no timed reward remains. A non-null table only updates the field and
        // leaves the button state to the countdown.
        if (m_CurTimingHBTable == null)
        {
            OnTimingMoneyState(false);
            m_TimingMoneyRemainTime.text = "已完成";
        }
    }
    /// <summary>
    /// 设置头像
    /// </summary>
    /// <param name="tex"></param>
    public void SetHead(Texture tex)
    {   
        // Builds the sprite from the 100 by 100 region at the texture's lower-left corner with a
        // centred pivot; the texture is cast to Texture2D because Sprite.Create takes that type.
        var sp = Sprite.Create(tex as Texture2D, new Rect(0f, 0f, 100, 100), new Vector2(0.5f, 0.5f));
        m_HeadImg.sprite = sp;
    }
    /// <summary>
    /// 刷新玩家等级
    /// </summary>
    /// <param name="curPlayerLv"></param>
    private void UpdatePlayerLv(int curPlayerLv)
    {
        m_PlayerLv.text = curPlayerLv.ToString();
    }
}
