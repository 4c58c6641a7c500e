/*
 * Plays a click sound but does not call the base handler, so a click does not invoke the onClick
 * listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBornButton : Button
{
    [HideInInspector]
    public int ID;

    public override void OnPointerClick(PointerEventData eventData)
    {
        Singleton<AudioMgr>.Instance.Play("Audios/button2");
    }
}
