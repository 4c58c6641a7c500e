/*
 * Holds one prize of the cannon wheel: its type, its chance out of 100 and its amount, all set
 * once by the constructor. titleStr builds the prize text from the type.
 */
using UnityEngine;

[SerializeField]
public class CannonKingData
{
    private int m_type;
    private int m_probability;
    private int m_vlaue;

    public int type { get => m_type; private set => m_type = value; }
    public int probability { get => m_probability; private set => m_probability = value; }
    public int vlaue { get => m_vlaue; private set => m_vlaue = value; }

    public string titleStr
    {
        get
        {
            string str = "";
            // Types 1 and 2 include the amount, type 3 ignores it, and any other type yields an
            // empty string.
            switch (type)
            {
                case 1:
                    str = "获得" + vlaue + "个红包";
                    break;
                case 2:
                     str = "获得" + vlaue + "个炮台";
                    break;
                case 3:
                     str = "获得炮王";
                    break;
            }

            return str;
        }
    }

    public CannonKingData(int _type, int _probability, int _value)
    {
        m_type = _type;
        m_probability = _probability;
        m_vlaue = _value;
    }
}
