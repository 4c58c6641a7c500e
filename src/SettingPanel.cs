/*
 * In-game settings panel: opening it attaches pointer-up handlers to its four buttons and closing
 * detaches them, so the handlers exist only while the panel is shown. One button swaps the sound
 * on/off icons and pauses or resumes all audio. The other three close the panel and resume play,
 * return to the tree selection panel, or clear and reload the current level, and each of these
 * sets Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingPanel : CenterScaleOpenPanel
{
    [SerializeField]
    private UIButton Btn;


    [SerializeField]
    private Transform open;
    [SerializeField]
    private Transform close;

    [SerializeField]
    private UIButton backBtn;

    [SerializeField]
    private UIButton goBtn;

    [SerializeField]
    private UIButton anginBtn;

    public void RegisterEvents()
    {
        UIEvent.AddListener(Btn.gameObject, EventTriggerType.PointerUp, OpenMusic);
        UIEvent.AddListener(backBtn.gameObject, EventTriggerType.PointerUp, BackMainUi);
        UIEvent.AddListener(goBtn.gameObject, EventTriggerType.PointerUp, ContinueGame);
        UIEvent.AddListener(anginBtn.gameObject, EventTriggerType.PointerUp, AnginGame);
    }

    public void UnRegisterEvents()
    {
        UIEvent.RemoveListener(Btn.gameObject, EventTriggerType.PointerUp, OpenMusic);
        UIEvent.RemoveListener(backBtn.gameObject, EventTriggerType.PointerUp, BackMainUi);
        UIEvent.RemoveListener(goBtn.gameObject, EventTriggerType.PointerUp, ContinueGame);
        UIEvent.RemoveListener(anginBtn.gameObject, EventTriggerType.PointerUp, AnginGame);
    }

    public override void InitData(object objet)
    {

    }


    protected override void InitPanel()
    {
        m_Mask = true;
    }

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



    private void OpenMusic(PointerEventData data)
    {
        // Both icons are flipped first, and the audio call is chosen from their new state. If open
        // was showing, close now shows and PauceAll runs; the next click reverses it. This relies
        // on exactly one of the two icons being active.
        open.gameObject.SetActive(!open.gameObject.activeInHierarchy);
        close.gameObject.SetActive(!close.gameObject.activeInHierarchy);
        if (close.gameObject.activeInHierarchy)
        {
            Singleton<AudioMgr>.Instance.PauceAll();
        }

        if (open.gameObject.activeInHierarchy)
        {
            Singleton<AudioMgr>.Instance.ResumeAll();
        }
    }

    private void BackMainUi(PointerEventData data)
    {
        Close(null);
        Singleton<BattleManager>.Instance.ClearLevelObj();
        Singleton<UIManager>.Instance.GetPanel<SelectTreePanel>().Open(null);
        Time.timeScale = 1;
    }

    private void ContinueGame(PointerEventData data)
    {
        Close(null);
        Time.timeScale = 1;
    }

    private void AnginGame(PointerEventData data)
    {
        Singleton<BattleManager>.Instance.ClearLevelObj();
        // Reloads the level numbered CurLevelData.Level, after the current level's objects have
        // been cleared.
        SingleDataMgr<WordManager>.Instance.ChangeSeceneLevel(SingleDataMgr<WordManager>.Instance.CurLevelData.Level);
        Close(null);
        Time.timeScale = 1;
    }
}
