/*
 * Entity holding a Direct and a notify callback, whose BoxCollider2D becomes a trigger on Init.
 */
using UnityEngine;

public class DirectEntity : Entity
{
    public System.Action<Direct> OnDirectTriggerNotify;
    public Direct Direct;

    protected override void Init()
    {
        base.Init();
        Tools.GetComponent<BoxCollider2D>(gameObject).isTrigger = true;
    }
}
