/*
 * Builds the wheel's prize list from the turntable table and draws prizes from it by weighted
 * rejection. InitData appends entries for rows 1, 2 and 1 again, each with one amount picked at
 * random from that row's Vlaue array; each call adds three more entries to the existing list.
 */
using System.Collections.Generic;
using UnityEngine;

[SerializeField]
public class CannonKingDataMgr : SingleDataMgr<CannonKingDataMgr>
{
    private List<CannonKingData> m_turntables = new List<CannonKingData>();

    public List<CannonKingData> turntables { get => m_turntables; private set => m_turntables = value; }

    public void InitData()
    {
        Debug.Log(" CannonKingPanel InitData ");
        TurntableLeveUpTable turntable = Singleton<TableManager>.Instance.GetTableById<TurntableLeveUpTable>(1);
        CannonKingData cannonKingData =
            new CannonKingData(turntable.Type, turntable.probability, turntable.Vlaue[Random.Range(0,turntable.Vlaue.Length)]);
        turntables.Add(cannonKingData);
        TurntableLeveUpTable turntable2 = Singleton<TableManager>.Instance.GetTableById<TurntableLeveUpTable>(2);
        CannonKingData cannonKingData2 =
            new CannonKingData(turntable2.Type, turntable2.probability, turntable2.Vlaue[Random.Range(0,turntable2.Vlaue.Length)]);
        turntables.Add(cannonKingData2);
        TurntableLeveUpTable turntable3 = Singleton<TableManager>.Instance.GetTableById<TurntableLeveUpTable>(1);
        CannonKingData cannonKingData3 =
            new CannonKingData(turntable3.Type, turntable3.probability, turntable3.Vlaue[Random.Range(0,turntable3.Vlaue.Length)]);
        turntables.Add(cannonKingData3);
    }

    public CannonKingData GetRandomData()
    {
        // Random.Range with ints excludes the upper bound, so the roll is 0 to 99 and an entry
        // with probability 30 is accepted on 30 of 100 rolls; a rejection draws a new entry and a
        // new roll.
        var Probability = Random.Range(0,100);
        int index = Random.Range(0, turntables.Count);
        var Cdata = turntables[index];
        if (Cdata.probability > Probability)
        {
            return Cdata;
        }
        else
        {
            return GetRandomData();
        }
    }
}
