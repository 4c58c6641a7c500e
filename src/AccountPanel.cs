/*
 * Shows the end-of-level result and pays out or restarts. InitData takes a LevelData and toggles
 * the success or failure visuals and buttons, while PreOpen and PreClose attach and detach the
 * click handlers. Paying out closes this panel and may raise the player's scene level. It then
 * opens panels one after another: level select, coin gain, an optional fruit unlock and, during
 * the guide, a mask and a guide step. The handlers read m_data without null checks, so InitData
 * must have received a LevelData before any click.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AccountPanel : CenterScaleOpenPanel
{
    [SerializeField] private Transform success;
    [SerializeField] private Transform failure;
    [SerializeField] private TextMeshProUGUI coinNum;
    [SerializeField] private UIButton closeBtn;
    [SerializeField] private UIButton adGetBtn;
    [SerializeField] private UIButton getBtn;
    [SerializeField] private UIButton restartBtn;

    /// <summary>
    /// Set only by InitData; an argument that is not a LevelData leaves the previous value in
    /// place.
    /// </summary>
    private LevelData m_data;



    protected override void PreOpen()
    {
        base.PreOpen();
        // The null check covers opening before any LevelData was supplied.
        if(m_data != null && m_data.isSuccess)
        {
            PlayEffect();
        }
        // Handlers are added on every open and removed in PreClose, so the two lists must stay
        // matched button for button.
        RegisterEvents();
        
    }

    private void PlayEffect()
    {
    }

    protected override void PreClose()
    {
        base.PreClose();
        UnRegisterEvents();
    }

    public override void InitData(object objet)
    {
        if(objet is LevelData data)
        {
            m_data = data;
            // Success shows the ad button and the delayed claim button; failure shows restart
            // instead. getBtn starts hidden, and the timed task reveals it 1.5 s later only when
            // isSuccess is true.
            success.gameObject.SetActive(m_data.isSuccess);
            failure.gameObject.SetActive(!m_data.isSuccess);
            restartBtn.gameObject.SetActive(!m_data.isSuccess);
            adGetBtn.gameObject.SetActive(m_data.isSuccess);
            getBtn.gameObject.SetActive(false);
            Singleton<TimeMgr>.Instance.AddTask(1.5f, false, () =>
            {
                getBtn.gameObject.SetActive(m_data.isSuccess);
            });

            // For example, Reward 50 shows "+ 50".
            coinNum.text = "+ " + m_data.Reward;
        }
    }

    protected override void InitPanel()
    {
        m_Mask = true;
    }

    public void RegisterEvents()
    {
        // The close button pays the base reward exactly as getBtn does, so it does not dismiss
        // without a reward.
        UIEvent.AddListener(closeBtn.gameObject, EventTriggerType.PointerClick, GetReward);
        UIEvent.AddListener(adGetBtn.gameObject, EventTriggerType.PointerClick, ShowAds);
        UIEvent.AddListener(getBtn.gameObject, EventTriggerType.PointerClick, GetReward);
        UIEvent.AddListener(restartBtn.gameObject, EventTriggerType.PointerClick, RestartLevel);
    }

    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(closeBtn.gameObject, EventTriggerType.PointerClick, GetReward);
        UIEvent.RemoveListener(adGetBtn.gameObject, EventTriggerType.PointerClick, ShowAds);
        UIEvent.RemoveListener(getBtn.gameObject, EventTriggerType.PointerClick, GetReward);
        UIEvent.RemoveListener(restartBtn.gameObject, EventTriggerType.PointerClick, RestartLevel);
    }

    private void ClosePanel(PointerEventData data)
    {
        Close( () =>
        {
            SetLevel();
            Singleton<UIManager>.Instance.GetPanel<SelectTreePanel>().Open(null);
        });
    }

    private void ShowAds(PointerEventData data)
    {
        // The doubled amount is computed up front, so Reward 50 gives 100.
        int rewardCoin = m_data.Reward * 2;
        Singleton<UIManager>.Instance.ActiveEvent(true);
        // During the guide the ad is skipped and the doubled reward is granted at once.
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
        {
            ///广告引导
            Singleton<UIManager>.Instance.ActiveEvent(false);
            GoldAward(rewardCoin);
            return;
        }

        SingleDataMgr<AD_CSJ_Manager>.Instance.PlayReward(AD_CSJ_Manager.RewardADType.Reward1, (state) =>
        {
            Singleton<UIManager>.Instance.ActiveEvent(false);
            // A failed or skipped ad still pays the base reward.
            if (state)
            {
                GoldAward(rewardCoin);
            }
            else
            {
                GoldAward(m_data.Reward);
            }
        });

    }

    private void GetReward(PointerEventData data)
    {
        GoldAward(m_data.Reward);
    }
    private void GoldAward(int gold)
    {
        if (Singleton<BattleManager>.Instance.m_NeedGuide)
        {
            Singleton<UIManager>.Instance.GetPanel<GuidePanel>().ClosePanel();
        }

        Close(null);
        // SetLevel runs after this panel is told to close and before the level select panel is set
        // up.
        SetLevel();
        SelectLevelPanel levelPanel =  Singleton<UIManager>.Instance.GetPanel<SelectLevelPanel>();
        levelPanel.m_levelData = m_data;
        levelPanel.InitData(m_data.levelType);
        // Each later panel opens inside the previous one's open callback, so they appear strictly
        // in order.
        levelPanel.Open(() => 
        {
            levelPanel.PlayUnlockAnim();
            GetCoinPanel panel_getCoin = Singleton<UIManager>.Instance.GetPanel<GetCoinPanel>();
            panel_getCoin.InitData(gold);
            panel_getCoin.Open(() => 
            {
                // A value of -1 means there is no fruit to unlock, and the chain stops after the
                // coin panel.
                if (m_data.LockFruit != -1)
                {
                    UnlockFruitPanel panel_unlock = Singleton<UIManager>.Instance.GetPanel<UnlockFruitPanel>();
                    panel_unlock.InitData(m_data.LockFruit);
                    panel_unlock.Open(()=> 
                    {
                        // The mask panel is opened first and passed to the guide panel, which then
                        // moves the guide to step 15.
                        if (Singleton<BattleManager>.Instance.m_NeedGuide)
                        {
                            MaskPanel panel_mask = Singleton<UIManager>.Instance.GetPanel<MaskPanel>();
                            panel_mask.InitData("");
                            panel_mask.Open(null);

                            GuidePanel panel_guide = Singleton<UIManager>.Instance.GetPanel<GuidePanel>();
                            panel_guide.InitData(panel_mask);
                            panel_guide.Open(() => 
                            {
                                SingleDataMgr<GuideMgr>.Instance.GuideStep(15);
                            });

                        }
                    });
                }
            });
        });

    }

    private void RestartLevel(PointerEventData data)
    {
        Close(null);
        // This restarts the same level from m_data.Level without granting coins or changing level
        // progress.
        SingleDataMgr<WordManager>.Instance.ChangeSeceneLevel(m_data.Level);
    }

    private void SetLevel()
    {
        //通关
        if (m_data.isSuccess)
        {
            // Level 0 always advances the counter; otherwise only clearing the current highest
            // level does. With SencenLv 3, Level 3 raises it to 4, while Level 1 leaves it at 3.
            if (m_data.Level == 0 || m_data.Level >= SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv)
            {
                SingleDataMgr<WordManager>.Instance.CurPlayer.SencenLv += 1;
            }
        }
    }


}
