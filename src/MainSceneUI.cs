/*
 * Keeps a text label showing the current level's Reveal string, filling it at Start when level
 * data already exists and on every level-change notification until the object is destroyed.
 */
using DG;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public  class MainSceneUI : MonoBehaviour
{
    [SerializeField] private Text m_GameLevel;


    void Start()
    {
        SingleDataMgr<WordManager>.Instance.OnLevelChangeNotify += OnLevelChange;
        if(SingleDataMgr<WordManager>.Instance.CurLevelData != null)            
            m_GameLevel.text = SingleDataMgr<WordManager>.Instance.CurLevelData.Reveal;
    }

    void OnDestroy()
    {
        SingleDataMgr<WordManager>.Instance.OnLevelChangeNotify -= OnLevelChange;
    }

    void OnLevelChange(LevelData levelData)
    {
        m_GameLevel.text = levelData.Reveal;
    }
}
