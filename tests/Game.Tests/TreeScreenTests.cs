using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class TreeScreenTests
{
    [Fact]
    public void Explore()
    {
        File.WriteAllText("/tmp/ts/out.txt", "");
        GameRun.Play(nameof(TsExplore1), "ts-explore-a1");
        Thread.Sleep(11000);
        GameRun.Play(nameof(TsExplore2), "ts-explore-a1");
    }

    static void TsExplore1(Session s)
    {
        var log = new StringWriter(); Console.SetError(log);
        log.WriteLine(s.Do("tap GuestLoginBtn"));
        var p = SingleDataMgr<WordManager>.Instance.CurPlayer;
        p.GuideState = 1; p.SencenLv = 2;
        log.WriteLine(s.Do("wait 5"));
        SingleDataMgr<GanerrayDataMgr>.Instance.RandomCollectItem();
        p.ChangeCoin(500);
        log.WriteLine(s.Do("tap Item_0/Tree1/buyBtn", "tap BuyAndUpTreePanel/buyBtn", "tap BuyAndUpTreePanel/UpBtn", "tap BuyAndUpTreePanel/closeBtn"));
        log.WriteLine(s.Do("tap Item_0/Tree0/11", "wait 10", "focus off", "screen"));
        File.AppendAllText("/tmp/ts/out.txt", log.ToString());
    }

    static void TsExplore2(Session s)
    {
        var log = new StringWriter(); Console.SetError(log);
        log.WriteLine(s.Do("tap GuestLoginBtn", "wait 5", "screen"));
        log.WriteLine(s.Do("tap m_TakeCoinBtn", "screen"));
        log.WriteLine(s.Do("tap GetCoinPanel/okBtn", "wait 2", "screen"));
        var p = SingleDataMgr<WordManager>.Instance.CurPlayer;
        log.WriteLine("COINS " + p.Coins + " online " + p.OnlineCoins + " have " + SingleDataMgr<OnlineDataMgr>.Instance.HaveOnLineCoins);
        foreach (var g in SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList) log.WriteLine("G " + g.ID + " " + g.IsGot + " " + g.Rank);
        File.AppendAllText("/tmp/ts/out.txt", log.ToString());
    }
}
