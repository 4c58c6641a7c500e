/*
 * Shows an int with up to three digit sprites and a K, M or B suffix. SetNum fills five slots
 * (leading, three digits, suffix) with sprite indices, and a negative index hides that slot's
 * renderer.
 */
using System.Collections.Generic;
using UnityEngine;


public class NumberComp : MonoBehaviour
{
    /// <summary>
    /// Indices 0 to 9 are digits, 10 to 14 the unit suffixes and 15 a point, matching the constants
    /// below.
    /// </summary>
    [SerializeField] private Sprite[] m_ResSprites;
    /// <summary>
    /// One renderer per slot of res; SetNum indexes five of them.
    /// </summary>
    [SerializeField] private SpriteRenderer[] m_Numbers;
    
    private long K;
    private long M;
    private long B;
    private long G;
    private long T;
    List<int> res = new List<int>(5);

    private const int K_Index = 10;
    private const int M_Index = 11;
    private const int B_Index = 12;
    private const int G_Index = 13;
    private const int T_Index = 14;
    
    private const int Point_Index = 15;
    
    
    private void Awake()
    {
        // These multipliers must be set before SetNum runs, since it divides by them.
        K = 1000;
        M = 1000 * K;
        B = 1000 * M;
        G = 1000 * B;
        T = 1000 * G;
        
        SetNum(106);
    }

    public void SetNum(int num)
    {
        res.Clear();
        int leadIndex = -1;
        int LWeiIndex = 0, RWeiIndex = 0; // 左右两位
        int next = 0;

        int suffixIndex = -1;

        // The largest unit an int reaches is B; for example 106 gives k = 0, 25300 gives k = 25
        // thousands, and 25300000 gives k = 25 millions.
        long unit = num >= B ? B : num >= M ? M : K;
        long k = num / unit;

        if (k > 0)
        {
            leadIndex = -1;
            // For k = 25 thousands this gives digits 0, 2 and 5 with suffix K.
            LWeiIndex = (int)(k / 100);
            RWeiIndex = (int)(k % 100 / 10);
            next = (int)(k % 10);
            
            
            if (LWeiIndex < 0)
            {
                LWeiIndex = RWeiIndex;
                RWeiIndex = next;
                next = Point_Index;
            }

            suffixIndex = unit == B ? B_Index : unit == M ? M_Index : K_Index;
        }
        else
        {
            leadIndex = -1;
            // Below 1000 the number is shown as it is: 106 gives slots -1, 1, 0, 6, -1.
            LWeiIndex = num / 100;
            RWeiIndex = num % 100 / 10;
            next = num % 100 % 10;
            suffixIndex = -1;
        }

        res.Add(leadIndex);
        res.Add(LWeiIndex);
        res.Add(RWeiIndex);
        res.Add(next);
        res.Add(suffixIndex);


        int _resetNum = 0;
        // A zero is shown only when the count of hidden or zero slots up to and including it
        // equals its index. For 106 the 0 at slot 2 makes that count 2, so it shows; for 25 the 0
        // at slot 1 makes the count 2, so it stays hidden.
        for (int i = 0; i < 5; i++)
        {
            if (res[i] < 0)
            {
                m_Numbers[i].enabled = false;
                _resetNum++;
            }
            else
            {
                m_Numbers[i].enabled = true;
                if (res[i] == 0)
                {
                    _resetNum++;
                    m_Numbers[i].enabled = _resetNum == i;
                }

                m_Numbers[i].sprite = m_ResSprites[res[i]];
                
            }
        }
    }
}
