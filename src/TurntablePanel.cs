/*
 * Spins the lucky wheel. Pressing start opens the ad panel while the cooldown runs; otherwise it
 * reads the stop angle from TurntableDataMgr and enters SpeedUp. Update runs a state machine:
 * SpeedUp ramps the turn rate to MaxSpeed over accelerateTime and keeps turning until speedUpTime,
 * then SpeedDown eases the z rotation toward the stop angle. On arrival, ClosePanel closes the
 * wheel and opens the reward panel if a reward is pending. PreOpen resets the rotation and timers,
 * so each opening starts from rest.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TurntablePanel : CenterScaleOpenPanel
{
    /// <summary>
    /// 转动状态
    /// </summary>
    public enum RollState
    {
        None,//停
        SpeedUp,// 加速中
        SpeedDown,// 减速中
    }

    [SerializeField] private UIButton StartBtn;
    [SerializeField] private UIButton QuitBtn;
    
    [SerializeField] private Transform RollPanel; // 转动面板
    private RollState curState = RollState.None;
    private float allTime = 0;
    private float MaxSpeed = 1000;//最终速度
    private float accelerateTime = 3;//加速时间
    private float speedUpTime = 5;//匀速转动时间 用于构造奖励
    private float endAngle = 0;// 每次匀速转动时间均不一样，导致每次奖励角度不一样，
                               //在匀速转动时获取角度已经晚了从匀速转换到减速，故在开始匀速转动时就开始计算奖励角度
    private float downFactor = 2;
    /// <summary>
    /// The current eased z angle during SpeedDown, seeded from the wheel's Euler z when slowing
    /// starts.
    /// </summary>
    private float m_StartSpeedDownAngle = 0;
    
    public override void InitData(object objet)
    {
        base.InitData(objet);
    }

    protected override void InitPanel()
    {
        base.InitPanel();
        m_Mask = true;
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        allTime = 0;
        m_StartSpeedDownAngle = 0;
        endAngle = 0;
        RollPanel.rotation = Quaternion.identity;
        curState = RollState.None;
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }

    private void RegisterEvents()
    {
        UIEvent.AddListener(StartBtn.gameObject, EventTriggerType.PointerDown, StartTurnWheel);
        UIEvent.AddListener(QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(StartBtn.gameObject, EventTriggerType.PointerDown, StartTurnWheel);
        UIEvent.RemoveListener(QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
    }

    private void OnQuitBtn(PointerEventData data)
    {
        ClosePanel();
    }

    /// <summary>
    /// 开始转动轮盘
    /// </summary>
    public void StartTurnWheel(PointerEventData data)
    {
        // Ignores presses while the wheel is already turning.
        if (curState != RollState.None)
            return;

        if (SingleDataMgr<TurntableDataMgr>.Instance.VisibleCountDown)
        {
            Debug.Log($"观看广告 停止倒计时");
            var panel = Singleton<UIManager>.Instance.GetPanel<AdLuckyDrawPanel>();
            panel.InitData(SingleDataMgr<TurntableDataMgr>.Instance.CountDown);
            panel.Open();
        }
        else
        {
            // Reading this property draws the reward and restarts the cooldown as a side effect,
            // so it is read only once per spin.
            endAngle = SingleDataMgr<TurntableDataMgr>.Instance.TurntableEndAngle;
            curState = RollState.SpeedUp;
        }
    }

    void Update()
    {
        if (curState != RollState.None)
        {
            PlayTurnAnim();
        }
    }

    void PlayTurnAnim()
    {
        allTime += Time.deltaTime;
        switch (curState)
        {
            case RollState.SpeedUp: // 加速阶段
                TurnSpeedUp();
                break;
            case RollState.SpeedDown: // 减速阶段
                TurnSpeedDown();
                break;
        }
    }

    /// <summary>
    /// 加速阶段
    /// </summary>
    void TurnSpeedUp()
    {
        // E.g. at 1.5 s the factor is 0.5, so the wheel turns 500 degrees per second; from 3 s to
        // 5 s it holds 1000.
        float factor = allTime / accelerateTime;

        factor = factor > 1 ? 1 : factor;

        RollPanel.Rotate(new Vector3(0, 0, -1) * factor * MaxSpeed * Time.deltaTime, Space.Self);

        if (allTime >= speedUpTime) // 加速完成，进入减速阶段
        {
            curState = RollState.SpeedDown;
            // Starts the ease from the wheel's current Euler z (0 to 360), which lies above endAngle
            // (0 down to -329), so the wheel slows down turning on the same way without a jump.
            m_StartSpeedDownAngle = GetTempAngle();
            Debug.Log($"tempAngle:{m_StartSpeedDownAngle}");
        }
    }

    /// <summary>
    /// 减速阶段
    /// </summary>
    void TurnSpeedDown()
    {
        // Lerp by deltaTime × downFactor closes a fixed fraction of the remaining gap each frame,
        // about 0.033 at 60 fps, so the wheel slows smoothly. The spin stops once it is within 1
        // degree of the target.
        m_StartSpeedDownAngle = Mathf.Lerp(m_StartSpeedDownAngle, endAngle, Time.deltaTime * downFactor);
        RollPanel.rotation = Quaternion.Euler(0, 0, m_StartSpeedDownAngle);
        if (Mathf.Abs(m_StartSpeedDownAngle - endAngle) <= 1f)
        {
            curState = RollState.None;
            //关闭界面
            ClosePanel();
        }
    }
    
    /// <summary>
    /// 转动最后角度值
    /// </summary>
    float GetTempAngle()
    {
        Debug.Log($"RollPanel.eulerAngles.z: {RollPanel.eulerAngles.z}");
        return RollPanel.eulerAngles.z;
    }
    
    private void ClosePanel()
    {
        Close();
        // The reward panel opens only while the cooldown is on and the drawn gold is non-zero;
        // ResetRewardGold runs in the callback given to Open.
        if(SingleDataMgr<TurntableDataMgr>.Instance.VisibleCountDown 
           && SingleDataMgr<TurntableDataMgr>.Instance.RewardGold != 0)
        {
            Debug.Log($"奖励界面");
            LuckyDrawRewardPanel panel = Singleton<UIManager>.Instance.GetPanel<LuckyDrawRewardPanel>();
            panel.InitData(SingleDataMgr<TurntableDataMgr>.Instance.RewardGold);
            panel.Open(() =>
            {
                SingleDataMgr<TurntableDataMgr>.Instance.ResetRewardGold();
            });

        }
    }
    
}
