/*
 * Runs the normal Button click handling, which invokes onClick, then plays the click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButton : Button
{
    [HideInInspector]
    public int ID;

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        
        Singleton<AudioMgr>.Instance.Play("Audios/button");
    }
}
