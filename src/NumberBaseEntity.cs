using UnityEngine;

/// <summary>
/// Pooled number badge (the cannon level); the digits are drawn by the NumberComp on this object.
/// </summary>
public class NumberBaseEntity : NoActorEntity
{
    private NumberComp m_NumberComp;

    public void ShowNum(int value)
    {
        if (m_NumberComp == null)
            m_NumberComp = Tools.GetComponent<NumberComp>(gameObject);
        m_NumberComp.SetNum(value);
    }
}
