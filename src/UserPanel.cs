/*
 * Player profile popup. PreOpen wires up the five buttons, copies the head image, level and
 * currency text from MainUIPanel, and takes the name from the current player; PreClose unwires the
 * buttons. The crash, invite and share buttons each close this panel and open another one, Quit
 * just closes it, and the music button toggles all audio.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UserPanel : CenterScaleOpenPanel
{
    [SerializeField] private UIButton QuitBtn;
    [SerializeField] private UIButton CrashBtn;
    [SerializeField] private UIButton InviteBtn;
    [SerializeField] private UIButton ShareCannonBtn;
    [SerializeField] private UIButton MusicBtn;

    private GameObject musicOff;
    private GameObject musicOn;
    /// <summary>
    /// Starts as on whenever the panel object is created and isn't read back from AudioMgr, so the
    /// first press always pauses.
    /// </summary>
    private bool curMusicState = true;

    [SerializeField] private Text HbCount;
    [SerializeField] private Image HeadImg;
    [SerializeField] private Text PlayerName;
    [SerializeField] private Text PlayerLv;

    private void OnQuitBtn(PointerEventData da)
    {
        Close();
    }

    private void OnCrashBtn(PointerEventData obj)
    {
        Close();
        Singleton<UIManager>.Instance.GetPanel<DrawingsPanel>().Open();
    }


    private void OnInviteBtn(PointerEventData obj)
    {
        Close();
        Singleton<UIManager>.Instance.GetPanel<MentoringSystemPanel>().Open();
    }

    private void OnMusicBtn(PointerEventData obj)
    {
        SetMusic();
    }

    private void OnShareCannonBtn(PointerEventData obj)
    {
        Close();
        Singleton<UIManager>.Instance.GetPanel<DividendsPanel>().Open();
    }


    private void RegisterEvents()
    {
        UIEvent.AddListener(QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
        UIEvent.AddListener(CrashBtn.gameObject, EventTriggerType.PointerDown, OnCrashBtn);
        UIEvent.AddListener(InviteBtn.gameObject, EventTriggerType.PointerDown, OnInviteBtn);
        UIEvent.AddListener(ShareCannonBtn.gameObject, EventTriggerType.PointerDown, OnShareCannonBtn);
        UIEvent.AddListener(MusicBtn.gameObject, EventTriggerType.PointerDown, OnMusicBtn);
    }

    private void UnRegisterEvents()
    {
        UIEvent.RemoveListener(QuitBtn.gameObject, EventTriggerType.PointerDown, OnQuitBtn);
        UIEvent.RemoveListener(CrashBtn.gameObject, EventTriggerType.PointerDown, OnCrashBtn);
        UIEvent.RemoveListener(InviteBtn.gameObject, EventTriggerType.PointerDown, OnInviteBtn);
        UIEvent.RemoveListener(ShareCannonBtn.gameObject, EventTriggerType.PointerDown, OnShareCannonBtn);
        UIEvent.RemoveListener(MusicBtn.gameObject, EventTriggerType.PointerDown, OnMusicBtn);
    }

    protected override void Awake()
    {
        base.Awake();
        // The music button needs at least two children, the off icon first and then the on icon;
        // GetChild throws otherwise.
        musicOff = MusicBtn.transform.GetChild(0).gameObject;
        musicOn = MusicBtn.transform.GetChild(1).gameObject;
    }

    private void SetMusic()
    {
        // Flips the flag first, then shows the matching icon and pauses or resumes all sounds
        // through AudioMgr.
        curMusicState = !curMusicState;
        musicOn.SetActive(curMusicState);
        musicOff.SetActive(!curMusicState);
        if (!curMusicState)
        {
            Singleton<AudioMgr>.Instance.PauceAll();
        }
        else
        {
            Singleton<AudioMgr>.Instance.ResumeAll();
        }
    }

    protected override void PreOpen()
    {
        base.PreOpen();
        RegisterEvents();
        //设置属性
        var panel = Singleton<UIManager>.Instance.GetPanel<MainUIPanel>();
        // These values are copied from MainUIPanel's current display rather than recomputed, so
        // that panel must already be up to date.
        HeadImg.sprite = panel.m_HeadImg.sprite;
        PlayerLv.text = panel.m_PlayerLv.text;
        HbCount.text = panel.m_HbValue.text;
        PlayerName.text = SingleDataMgr<WordManager>.Instance.CurPlayer.Name;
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
