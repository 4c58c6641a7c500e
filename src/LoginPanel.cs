/*
 * Runs the login screen. Awake wires the buttons, hides the progress bar, tips and login controls,
 * and asks the server for version data. A version that matches VersionContent reveals the login
 * controls; a mismatch shows an update button that opens the version's URL. WeChat login and guest
 * login both need the agreement toggle to be on. Each one swaps the buttons for the progress bar,
 * starts loading the Main scene and calls LoadMgr. The scene is entered by whichever arrives
 * second, the login success or a progress report of at least 95%. Failures bring the buttons back
 * and show a scaling tip.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoginPanel : UIBasePanel
{
    [SerializeField] private Transform m_TermsOfServicePanel;
    [SerializeField] private Transform m_PrivacyPolicyPanel;
    [SerializeField] private UIButton m_TermsOfServiceBtn;
    [SerializeField] private UIButton m_PrivacyPolicyBtn;
    // 微信登陆
    [SerializeField] private UIButton m_LoginBtn;
    // 提交状态
    [SerializeField] private UIButton m_CommitBtn;
    private Transform m_CommitImage;
    // 游客登陆
    [SerializeField] private UIButton m_LoginGuestBtn;
    [SerializeField] private Transform m_ProgressBar;
    [SerializeField] private Text m_Tips;
    [SerializeField] private Transform m_Login;
    [SerializeField] private UIButton m_UpdateBtn;

    private Tweener m_TipTween;

    /// <summary>
    /// Latest scene-load progress as a 0–1 fraction, taken from SceneMgr's integer percent.
    /// </summary>
    private float m_ProgressValue;
    /// <summary>
    /// Becomes true on a successful login; together with m_ProgressValue it decides when
    /// ComeInScene runs.
    /// </summary>
    private bool m_LoginState;
    // A failed login leaves the Main scene's load waiting; a second try enters with that load.
    private bool m_SceneLoading;
    private VersionData m_CurVersion;

    /// <summary>
    /// Starts true, so the agreement tick shows as checked and login is allowed straight away.
    /// </summary>
    private bool m_UserAgreeAnnounce = true;

    /// <summary>
    /// Compared with the server's version string; any difference, including this empty default,
    /// shows the update button.
    /// </summary>
    public string VersionContent = "";

    protected override void Awake()
    {
        base.Awake();

        UIEvent.AddListener(m_LoginBtn.gameObject, EventTriggerType.PointerClick, this.LoginBtnClick);
        UIEvent.AddListener(m_LoginGuestBtn.gameObject, EventTriggerType.PointerClick, this.LoginGuestBtnClick);

        UIEvent.AddListener(m_CommitBtn.gameObject, EventTriggerType.PointerClick, this.CommitBtnClick);
        UIEvent.AddListener(m_UpdateBtn.gameObject, EventTriggerType.PointerClick, this.UpdateBtnClick);
        UIEvent.AddListener(m_TermsOfServiceBtn.gameObject, EventTriggerType.PointerClick, this.OpenTermsOfServicePanel);
        UIEvent.AddListener(m_PrivacyPolicyBtn.gameObject, EventTriggerType.PointerClick, this.OpenPrivacyPolicyPanel);

        Singleton<SceneMgr>.Instance.ProgressValueNotify += OnProgressBarChange;
        m_ProgressBar.parent.gameObject.SetActive(false);
        // The commit button's first child is the tick image that mirrors m_UserAgreeAnnounce.
        m_CommitImage = m_CommitBtn.transform.GetChild(0);
        m_CommitImage.gameObject.SetActive(m_UserAgreeAnnounce);
        m_Tips.gameObject.SetActive(false);
        
        m_CommitBtn.transform.parent.gameObject.SetActive(true);
        m_UpdateBtn.transform.parent.gameObject.SetActive(false);
        ShowLogin(false);
        Singleton<NetManager>.Instance.GetVersion(this.OnVersion);
    }

    protected override void OnDestroy()
    {
        UIEvent.RemoveListener(m_LoginBtn.gameObject, EventTriggerType.PointerClick, this.LoginBtnClick);
        UIEvent.RemoveListener(m_LoginGuestBtn.gameObject, EventTriggerType.PointerClick, this.LoginGuestBtnClick);
        UIEvent.RemoveListener(m_CommitBtn.gameObject, EventTriggerType.PointerClick, this.CommitBtnClick);
        UIEvent.RemoveListener(m_UpdateBtn.gameObject, EventTriggerType.PointerClick, this.UpdateBtnClick);
        UIEvent.RemoveListener(m_TermsOfServiceBtn.gameObject, EventTriggerType.PointerClick, this.OpenTermsOfServicePanel);
        UIEvent.RemoveListener(m_PrivacyPolicyBtn.gameObject, EventTriggerType.PointerClick, this.OpenPrivacyPolicyPanel);


        // Skips unsubscribing when the scene manager instance is already gone.
        if (Singleton<SceneMgr>.Instance)
        {
            Singleton<SceneMgr>.Instance.ProgressValueNotify -= OnProgressBarChange;
        }

        base.OnDestroy();
    }


    private void OpenTermsOfServicePanel(PointerEventData data)
    {
        m_TermsOfServicePanel.gameObject.SetActive(true);
        m_PrivacyPolicyPanel.gameObject.SetActive(false);
    }

    private void OpenPrivacyPolicyPanel(PointerEventData data)
    {
        m_TermsOfServicePanel.gameObject.SetActive(false);
        m_PrivacyPolicyPanel.gameObject.SetActive(true);
    }


    private void UpdateBtnClick(PointerEventData obj)
    {
        Application.OpenURL(m_CurVersion.url);
    }

    private void OnVersion(string version)
    {
        // If the reply does not parse, the method returns early, and neither the login controls
        // nor the update button are shown.
        m_CurVersion = NetHelper.GetObject<VersionData>(version);
        if (m_CurVersion == null)
        {
            return;
        }
        GlobalGameData.PackageDays = m_CurVersion.PackageDays;
        GlobalGameData.RedMoneyMaxEveryDay = m_CurVersion.GameConfig.RedMoneyMaxEveryDay;
        // 表明不要重置
        GlobalGameData.ResetData = false;
        if (this.VersionContent != m_CurVersion.version)
        {
            Debug.Log("need to update");
            m_UpdateBtn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            ShowLogin(true);
            Debug.Log(" not need to update");
        }
    }

    private void CommitBtnClick(PointerEventData obj)
    {
        // Each click flips agreement and the tick image together.
        m_UserAgreeAnnounce = !m_UserAgreeAnnounce;
        m_CommitImage.gameObject.SetActive(m_UserAgreeAnnounce);
    }

    private void LoginGuestBtnClick(PointerEventData obj)
    {
        if (m_UserAgreeAnnounce)
        {
            // A guest login uses the device's unique identifier as the player code.
            this.LoginGuestCallBack(SystemInfo.deviceUniqueIdentifier);
        }
        else
        {
            PlayTips("请先同意用户协议及隐私政策！");
        }
    }

    private void LoginGuestCallBack(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            ShowCommitState(false);
            // 设置用户code
            GlobalGameData.PlayerCode = code;
            // The scene load starts before the guest login request. The flag makes sure a retry
            // after failure reuses the load already in progress.
            if (!m_SceneLoading) Singleton<SceneMgr>.Instance.LoadSceneAsync("Main",false); 
            m_SceneLoading = true;
            Singleton<LoadMgr>.Instance.LoginGuest(() =>
            {
                m_LoginState = true;
                // If loading had already passed 95% when login succeeded, the scene is entered
                // now; otherwise OnProgressBarChange enters it later.
                if (m_ProgressValue >= 0.95f)
                {
                    Singleton<SceneMgr>.Instance.ComeInScene();
                }
            }, this.OnLoginFailed);
        }
        else
        {
            ShowCommitState(true);
            PlayTips("微信登陆失败！");
        }
    }

    private void OnLoginFailed()
    {
        ShowCommitState(true);
        PlayTips("登陆失败！");
    }

    private void LoginBtnClick(PointerEventData obj)
    {
        if (m_UserAgreeAnnounce)
        {
            try
            {
                Singleton<UnityWX>.Instance.LoginWX(this.LoginCallBack);
            }
            catch (Exception e)
            {
                Debug.Log(e);
                PlayTips("微信登陆失败！");
            }
        }
        else
        {
            PlayTips("请先同意用户协议及隐私政策！");
        }
    }

    private void LoginCallBack(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            int num = -100;
            // A reply that parses as an integer other than -100 is treated as an error code. For
            // example, "-1" fails, while "-100" and any non-numeric code go ahead.
            if (int.TryParse(code, out num) && num != -100)
            {
                ShowCommitState(true);
                PlayTips("微信登陆失败！");
                return;
            }
            ShowCommitState(false);
            // 设置用户code
            GlobalGameData.PlayerCode = code;
            // Unlike the guest path, the login request goes out before the scene load starts.
            Singleton<LoadMgr>.Instance.Login(() =>
            {
                m_LoginState = true;
                if (m_ProgressValue >= 0.95f)
                {
                    Singleton<SceneMgr>.Instance.ComeInScene();
                }
            }, this.OnLoginFailed);
            if (!m_SceneLoading) Singleton<SceneMgr>.Instance.LoadSceneAsync("Main",false);
            m_SceneLoading = true;
        }
        else
        {
            ShowCommitState(true);
            PlayTips("微信登陆失败！");
        }
    }

    /// <summary>
    /// True shows the login buttons and agreement row and hides the progress bar; false does the
    /// opposite.
    /// </summary>
    private void ShowCommitState(bool state = true)
    {
        m_LoginBtn.gameObject.SetActive(state);
        m_LoginGuestBtn.gameObject.SetActive(state);
        m_CommitBtn.transform.parent.gameObject.SetActive(state);
        m_ProgressBar.parent.gameObject.SetActive(!state);
    }

    private void ShowLogin(bool show)
    {
        m_Login.gameObject.SetActive(show);
    }

    private void PlayTips(string content)
    {
        // Killing the previous tween stops overlapping tips from fighting over the scale, and
        // removing the hide task queued by an earlier tip stops it hiding this one early.
        if (m_TipTween != null)
        {
            m_TipTween.Kill();
        }
        Singleton<TimeMgr>.Instance.RemoveTask(HideTips);
        m_Tips.text = content;
        // The tip grows from zero to 0.6 scale over half a second, then hides half a second after
        // that.
        m_Tips.transform.localScale = Vector3.zero;
        m_Tips.gameObject.SetActive(true);
        m_TipTween = m_Tips.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.5f).OnComplete(() =>
        {
            Singleton<TimeMgr>.Instance.AddTask(0.5f, false, HideTips);
        });
    }

    private void HideTips()
    {
        m_Tips.gameObject.SetActive(false);
    }

    private void OnProgressBarChange(int progress)
    {
        // Progress arrives as a whole percent, so a report of 95 or more meets the entry
        // threshold.
        m_ProgressValue = progress / 100f;
        // The bar fills by stretching its x scale from 0 to 1.
        m_ProgressBar.localScale = new Vector3(m_ProgressValue, 1, 1);
        if (m_LoginState)
        {
            if (m_ProgressValue >= 0.95f)
            {
                Singleton<SceneMgr>.Instance.ComeInScene();
            }
        }
    }


    public override void InitData(object objet)
    {
    }

    protected override void InitPanel()
    {
    }
}
