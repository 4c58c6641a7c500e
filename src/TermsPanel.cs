/*
 * Hides its own GameObject when the close button is clicked, with the click listener added in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TermsPanel : MonoBehaviour
{
    [SerializeField]
    private UIButton close;
    protected void Awake()
    {
        UIEvent.AddListener(close.gameObject, EventTriggerType.PointerClick, ClosePanel);
    }

    protected void OnDestroy()
    {
        UIEvent.RemoveListener(close.gameObject, EventTriggerType.PointerClick, ClosePanel);
    }

    private void ClosePanel(PointerEventData data)
    {
        this.gameObject.SetActive(false);
    } 
}
