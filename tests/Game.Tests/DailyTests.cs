/*
 * Plays the main HUD and the daily reward systems after a returning login. Each fact passes a
 * named static scenario to GameRun.Play, and the scenarios tap panels, wait, and read the screen
 * dump, the player and the sign, wheel and timed-packet managers. TakeEndTip is the shared last
 * step of a paid reward: it confirms EndTipPanel and checks the balance and the HUD. Ad and
 * analytics checks count the success reply Ok in the session output and read GameRun.ServerLog.
 * The later facts set manager fields directly, seed Random or walk the tables to pin the counting,
 * timing and odds rules.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main HUD and the daily systems, played from the start as a player would.</summary>
public class DailyTests
{
    /// <summary>
    /// These accessors are re-read on each use, so each assert sees the state after the latest
    /// step.
    /// </summary>
    static Player Me => SingleDataMgr<WordManager>.Instance.CurPlayer;
    static SignDataMgr Sign => SingleDataMgr<SignDataMgr>.Instance;
    static TurntableDataMgr Wheel => SingleDataMgr<TurntableDataMgr>.Instance;
    /// <summary>
    /// The text a report prints when the server answers ok; counting it in the output tells how
    /// many reports succeeded.
    /// </summary>
    const string Ok = "发送成功: {\"code\":200,\"msg\":\"ok\"}";

    static void Login(Session s) => s.LogInReturning();

    /// <summary>
    /// Escaping makes the braces and quotes in Ok match literally instead of being read as regex
    /// syntax.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    // Balance credited by EndTipPanel when it closes.
    static void TakeEndTip(Session s, string value)
    {
        // The panel's value string is the expected credit: "4000" must raise Balance by 4000, and
        // m_HbValue must then show the new total.
        Assert.Contains("EndTipPanel/m_Value: " + value, s.Screen());
        int before = Me.Balance;
        s.Do("tap EndTipPanel/m_YesBtn", "wait 1");
        Assert.Equal(before + int.Parse(value), Me.Balance);
        Assert.Contains("MainUIPanel/m_HbValue: " + Me.Balance, s.Screen());
    }

    [Fact]
    public void HudShowsThePlayer() => GameRun.Play(nameof(Hud));

    static void Hud(Session s)
    {
        Login(s);
        var screen = s.Screen();
        foreach (var line in new[] { "m_HbValue: 0", "m_CurCannonCount: 10", "m_CannonCountTotel: 10", "m_PlayerLv: 1", "m_NextCannonLevel: 1" })   // CannonTable 101's RandomLevel "1": a new player's CannonMax is 1
            Assert.Contains("MainUIPanel/" + line, screen);
        var hud = s.Host.Find("MainUIPanel").GetComponent<MainUIPanel>();
        // The head image must have a loaded sprite at least 100 px wide.
        Assert.NotNull(hud.m_HeadImg.sprite);
        Assert.True(hud.m_HeadImg.sprite.texture.width >= 100);
    }

    [Fact]
    public void ProfileShowsThePlayerAndLeadsOn() => GameRun.Play(nameof(Profile));

    static void Profile(Session s)
    {
        Login(s);
        var screen = s.Do("tap MainUIPanel/m_InformationBtn", "wait 1", "screen");
        Assert.Contains("UserPanel/PlayerName: " + Me.Name, screen);
        Assert.Contains("UserPanel/PlayerLv: 1", screen);
        Assert.Contains("UserPanel/HbCount: 0", screen);
        // Each tap swaps which child MusicBtn shows: after one tap Child0 is present and Child1 is
        // gone, and a second tap brings Child1 back.
        s.Do("tap UserPanel/MusicBtn");
        Assert.NotNull(s.Host.Find("UserPanel/MusicBtn/Child0"));
        Assert.Null(s.Host.Find("UserPanel/MusicBtn/Child1"));
        s.Do("tap UserPanel/MusicBtn");
        Assert.NotNull(s.Host.Find("UserPanel/MusicBtn/Child1"));
        // Each profile button replaces UserPanel with its own panel, so the profile is reopened
        // before every tap.
        foreach (var (btn, panel) in new[] { ("CrashBtn", "DrawingsPanel"), ("InviteBtn", "MentoringSystemPanel"), ("ShareCannonBtn", "DividendsPanel") })
        {
            screen = s.Do("tap MainUIPanel/m_InformationBtn", "wait 1", "tap UserPanel/" + btn, "wait 1", "screen");
            Assert.Contains("[panel] " + panel, screen);
            Assert.DoesNotContain("[panel] UserPanel", screen);
        }
    }

    [Fact]
    public void BatteryLaunchesOntoAFreeGridAndRefills() => GameRun.Play(nameof(Battery));

    static void Battery(Session s)
    {
        Login(s);
        // The level the tree screen leads to (its own tests play that part).
        BattleManager.Instance.m_NeedGuide = false;
        SingleDataMgr<WordManager>.Instance.ChangeSeceneLevel(1);
        s.Do("wait 2");
        // The random cannon level is read before launching, and the launched cannon must have that
        // level.
        int level = BattleManager.Instance.CurRandomCannonLevel;
        s.Do("tap MainUIPanel/m_batteryBtn", "wait 1");
        var grids = BattleManager.Instance.GetGrids().Take(BattleManager.Instance.arderGridslenght).Where(g => g.CurCannonEntity != null).ToList();
        var cannon = Assert.Single(grids).CurCannonEntity;
        Assert.Equal(level, cannon.Lv);
        // The launched cannon stands at its grid's position, and one of the 10 charges is spent.
        Assert.Equal(grids[0].Position, cannon.Position);
        Assert.Equal(9, Me.CurCannonCount);
        // Recharge: 15 s later the count is still 9 with the progress bar near half, and 16 s more
        // bring it back to 10, so one charge takes about 30 s.
        Assert.Contains("MainUIPanel/m_CurCannonCount: 9", s.Do("wait 15", "screen"));
        Assert.InRange(s.Host.Find("MainUIPanel/m_CurCannonCountProgress").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Assert.Contains("MainUIPanel/m_CurCannonCount: 10", s.Do("wait 16", "screen"));

        // With the charges emptied, the battery button opens an ad offer whose count is read from
        // the panel text and must lie in 10..20.
        SingleDataMgr<WordManager>.Instance.AddCannonCount(-10);
        var text = s.Do("tap MainUIPanel/m_batteryBtn", "wait 1", "screen");
        int offer = int.Parse(Regex.Match(text, @"NoneBatteryPanel/m_Text: (\d+)").Groups[1].Value);
        Assert.InRange(offer, 10, 20);
        // The watched ad sets the charges to the offer and also records it in CurCannonCountByAd.
        s.Do("tap NoneBatteryPanel/m_AD_stimulateBtn", "wait 3");
        Assert.Equal(offer, Me.CurCannonCount);
        Assert.Equal(offer, Me.CurCannonCountByAd);
    }

    [Fact]
    public void DailySignInPaysTheDayDoubledByAd() => GameRun.Play(nameof(SignIn));

    static void SignIn(Session s)
    {
        Login(s);
        // Day 1 shows 2000 on the sheet and on the claim panel. The ad then doubles the payout to
        // 4000 through EndTipPanel.
        Assert.Contains("SignItems/Day1/Child3: 2000", s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1", "screen"));
        Assert.Contains("NextOnSignInPanel/m_HbCount: 2000", s.Do("tap SignInPanel/m_SignInBtn", "wait 1", "screen"));
        s.Do("tap NextOnSignInPanel/m_AD_stimulateBtn", "wait 3");
        TakeEndTip(s, "4000");
        // One ad is counted, and Child2 marks day 1 as taken but not day 2.
        Assert.Equal(1, Me.Ads);
        Assert.NotNull(s.Host.Find("SignItems/Day1/Child2"));
        Assert.Null(s.Host.Find("SignItems/Day2/Child2"));
    }

    [Fact]
    public void OnlinePacketUnlocksAndPays() => GameRun.Play(nameof(Online));

    static void Online(Session s)
    {
        Login(s);
        s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1");
        // The online packet button stays hidden until enough online time has passed; after 10 s it
        // opens a 300 packet.
        Assert.Null(s.Host.Find("SignInPanel/m_LineBtn"));
        s.Do("wait 10");
        Assert.Contains("OnLinePanel/m_HbCount: 300", s.Do("tap SignInPanel/m_LineBtn", "wait 1", "screen"));
        s.Do("tap OnLinePanel/m_getBtn", "wait 1");
        TakeEndTip(s, "300");
        Assert.Null(s.Host.Find("SignInPanel/m_LineBtn"));
        // Once the packet is taken, the button hides again and OnLienRedId is 0.
        Assert.Equal(0, Sign.OnLienRedId);
    }

    [Fact]
    public void TurntableSpinsPaysAndAdSkipsTheCooldown() => GameRun.Play(nameof(Turntable));

    static void Turntable(Session s)
    {
        Login(s);
        // The start tap's output is later joined with the next second's, so the RewardGold line is
        // found whichever step prints it.
        var text = s.Do("tap MainUIPanel/m_TurntableBtn", "wait 1", "tap TurntablePanel/StartBtn");
        // Frame by frame the wheel turns at most its top speed, also where it starts slowing down.
        var wheel = s.Host.Find("TurntablePanel/RollPanel").transform;
        float step = 0;
        for (int i = 0; i < 240; i++)
        {
            float z = wheel.eulerAngles.z;
            s.Do("wait 0");
            // The angle change per frame is wrapped into -180..180 before its size is taken: z
            // from 350 to 20 gives (20 - 350 + 540) % 360 - 180 = 30.
            step = Math.Max(step, Math.Abs((wheel.eulerAngles.z - z + 540) % 360 - 180));
        }
        // Over 240 frames the largest step must reach 30 degrees and never exceed 50.
        Assert.InRange(step, 30, 50);
        text += s.Do("wait 1", "screen");
        int prize = int.Parse(Regex.Match(text, @"RewardGold == (\d+)").Groups[1].Value);
        Assert.Contains("LuckyDrawRewardPanel/m_TakeCoinTxt: " + prize, text);
        s.Do("tap LuckyDrawRewardPanel/m_AdBtn", "wait 3");
        Assert.Contains("GetCoinPanel/coinNum: " + prize * 2, s.Screen());
        s.Do("tap GetCoinPanel/okBtn", "wait 2");
        // The player starts this run with 100 coins, so after the doubled payout the total is 100
        // + 2 × prize.
        Assert.Equal(100 + prize * 2, Me.Coins);

        // A second spin during the cooldown draws nothing and offers AdLuckyDrawPanel. Its ad
        // clears the countdown, so StartBtn draws again.
        text = s.Do("tap MainUIPanel/m_TurntableBtn", "wait 1", "tap TurntablePanel/StartBtn", "wait 1", "screen");
        Assert.DoesNotContain("RewardGold", text);
        Assert.Contains("[panel] AdLuckyDrawPanel", text);
        s.Do("tap AdLuckyDrawPanel/m_OkBtn", "wait 3");
        Assert.False(Wheel.VisibleCountDown);
        Assert.Contains("RewardGold", s.Do("tap TurntablePanel/StartBtn", "wait 9"));
    }

    [Fact]
    public void TimedMoneyOpensWhenItsCountdownEnds() => GameRun.Play(nameof(TimedMoney));

    static void TimedMoney(Session s)
    {
        Login(s);
        // Before its 30 s countdown ends, the button opens nothing; afterwards the panel offers
        // 500.
        Assert.DoesNotContain("[panel] TimingMoneyPanel", s.Do("tap MainUIPanel/m_TimingMoneyBtn", "wait 1", "screen"));
        Assert.Contains("TimingMoneyPanel/m_Value: 500", s.Do("wait 30", "tap MainUIPanel/m_TimingMoneyBtn", "wait 1", "screen"));
        s.Do("tap TimingMoneyPanel/m_getBtn", "wait 1");
        TakeEndTip(s, "500");
        // After payment the button shows a new countdown beginning 00:5, and the next packet id is
        // 2.
        Assert.Contains("MainUIPanel/m_TimingMoneyBtn/Child1: 00:5", s.Screen());
        Assert.Equal(2, SingleDataMgr<DefiniteHbMgr>.Instance.TakeTimingHbId);
    }

    [Fact]
    public void RewardedAdIsReportedAtStartAndReward() => GameRun.Play(nameof(Ads));

    static void Ads(Session s)
    {
        Login(s);
        s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1", "tap SignInPanel/m_SignInBtn", "wait 1");
        var text = s.Do("tap NextOnSignInPanel/m_AD_stimulateBtn");
        // Starting the ad sends one ok report and no EndTipPanel appears yet. The reward callback
        // 3 s later sends a second and opens EndTipPanel.
        Assert.Equal(1, Count(text, Ok));
        Assert.DoesNotContain("[panel] EndTipPanel", s.Screen());
        text = s.Do("wait 3");
        Assert.Contains("isReward:True", text);
        Assert.Equal(2, Count(text, Ok));
        Assert.Contains("[panel] EndTipPanel", s.Screen());
        // the completed video is reported under the player's openid, as the other reports are
        Assert.Contains("\"openid\":\"" + SystemInfo.deviceUniqueIdentifier + "\",\"finish\":\"1\"", GameRun.ServerLog());
    }

    [Fact]
    public void AdThatFailsToLoadClosesTheOfferUnpaid() => GameRun.Play(nameof(AdFails));

    static void AdFails(Session s)
    {
        Login(s);
        s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1", "tap SignInPanel/m_SignInBtn", "wait 1");
        // DoWithNoFill makes the ad fail to load: only the start report goes out, the offer panel
        // closes and Balance stays 0.
        var text = s.DoWithNoFill("tap NextOnSignInPanel/m_AD_stimulateBtn", "wait 3");
        Assert.Contains("onRewardedVideoAdLoadFail", text);
        Assert.Equal(1, Count(text, Ok));
        var screen = s.Screen();
        Assert.DoesNotContain("[panel] NextOnSignInPanel", screen);
        Assert.DoesNotContain("[panel] EndTipPanel", screen);
        Assert.Equal(0, Me.Balance);
    }

    [Fact]
    public void AnalyticsReachTheServerAtLoginAndFocusLoss() => GameRun.Play(nameof(Analytics));

    static void Analytics(Session s)
    {
        // A guest login yields six ok reports within 5 s and losing focus one more. The server log
        // must then hold each listed path and no signature mismatch.
        Assert.Equal(6, Count(s.Do("tap GuestLoginBtn", "wait 5"), Ok));
        Assert.Equal(1, Count(s.Do("focus off"), Ok));
        string log = GameRun.ServerLog();
        foreach (var path in new[] { "game/login_record/", "game/openid_report/", "game/config/", "client/report/",
            "kuaishou/client_report/", "toutiao/client_report/", "game/online_time/" })
            Assert.Contains("FG " + path, log);
        Assert.DoesNotContain("sign MISMATCH", log);
    }

    // Rules the daily systems rest on.

    [Fact]
    public void SignInCountsOneDayPerClaimAndCapsAtTheLastRow() => GameRun.Play(nameof(SignDays));

    static void SignDays(Session s)
    {
        Login(s);
        s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1", "tap SignInPanel/m_SignInBtn", "wait 1");
        // Claiming sets SignDays to 1 and clears SignState, which blocks a second claim that day:
        // the button then opens no NextOnSignInPanel and the count stays 1.
        Assert.Equal(1, Sign.SignDays);
        Assert.False(Sign.SignState);
        Assert.Contains("SignInPanel/m_NextCount: 明日可领取5000", s.Do("tap NextOnSignInPanel/m_getBtn", "wait 1", "tap EndTipPanel/m_YesBtn", "wait 1", "screen"));
        s.Do("tap SignInPanel/m_SignInBtn", "wait 1");
        Assert.DoesNotContain("[panel] NextOnSignInPanel", s.Screen());
        Assert.Equal(1, Sign.SignDays);

        // The next day, past the table's seven rows: the last row pays.
        Sign.SignDays = 9;
        Sign.SignState = true;
        // Reopening the panel after setting the fields makes it read them, so the claim counts day
        // 10 and pays 8000.
        s.Do("tap SignInPanel/m_QuitBtn", "wait 1", "tap MainUIPanel/m_AttendanceBtn", "wait 1");
        Assert.Contains("NextOnSignInPanel/m_HbCount: 8000", s.Do("tap SignInPanel/m_SignInBtn", "wait 1", "screen"));
        Assert.Equal(10, Sign.SignDays);
    }

    /// <summary>
    /// Both scenarios run as the same player, so the second login sees the first one's claim.
    /// </summary>
    [Fact]
    public void TodaysSignInStaysTakenAfterTheNextLogin() => GameRun.PlayAsOnePlayer(nameof(SignAndLeave), nameof(SignedAlready));

    static void SignAndLeave(Session s)
    {
        Login(s);
        s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1", "tap SignInPanel/m_SignInBtn", "wait 1", "focus off");
    }

    static void SignedAlready(Session s)
    {
        Login(s);
        Assert.Equal(1, Sign.SignDays);
        Assert.False(Sign.SignState);
    }

    [Fact]
    public void OnlinePacketsUnlockAtTheirOnlineTimes() => GameRun.Play(nameof(OnlineTimes));

    static void OnlineTimes(Session s)
    {
        Login(s);
        int t0 = Sign.OnLienTime;
        // Unlock times come from the OnLineHBTable rows in order. CurRedTakeMaxId is the index of
        // the last unlocked packet, or -1 for none.
        var times = Singleton<TableManager>.Instance.GetTables<OnLineHBTable>().Select(r => r.Time).ToList();
        Assert.Equal(-1, Sign.CurRedTakeMaxId);
        for (int i = 0; i < times.Count; i++)
        {
            // Each step waits until one second before row i's time, measured from the current
            // OnLienTime, then 1.5 s more; with times 10 and 60 and OnLienTime 0, "wait 9" sees -1
            // and the next 1.5 s sees 0.
            s.Do("wait " + (times[i] - Sign.OnLienTime - 1));
            Assert.Equal(i - 1, Sign.CurRedTakeMaxId);
            s.Do("wait 1.5");
            Assert.Equal(i, Sign.CurRedTakeMaxId);
        }
        s.Do("wait 5");
        Assert.Equal(times.Count - 1, Sign.CurRedTakeMaxId);

        // A new day (checked every 10 s) locks them again and counts the online time afresh.
        Me.PlayerInfo.LoginTime = DateTime.Now.Day % 28 + 1;
        s.Do("wait 10");
        Assert.Equal(-1, Sign.CurRedTakeMaxId);
        s.Do("wait " + (times[0] + 1));
        Assert.Equal(0, Sign.CurRedTakeMaxId);
    }

    [Fact]
    public void TurntableDrawsByTheTableOddsAndLandsOnThePrize() => GameRun.Play(nameof(TurntableOdds));

    static void TurntableOdds(Session s)
    {
        Login(s);
        var rows = Singleton<TableManager>.Instance.GetTables<TurntableTable>();
        var hits = new int[rows.Count];
        // A fixed seed makes the 4000 draws repeat, so the share bounds hold on every run.
        UnityEngine.Random.InitState(7);
        const int draws = 4000;
        for (int n = 0; n < draws; n++)
        {
            // Each read of TurntableEndAngle makes a new draw, whose prize is then found in
            // RewardGold.
            float angle = Wheel.TurntableEndAngle;
            int i = rows.FindIndex(r => r.Value == Wheel.RewardGold);
            hits[i]++;
            // The slot for row Id k ends at -(6 - k) × 60 degrees and spans 29 degrees below it:
            // Id 4 lands in -149..-120.
            float slot = -(6 - rows[i].Id) * 60;
            Assert.InRange(angle, slot - 29, slot);
        }
        for (int i = 0; i < rows.Count; i++)
            Assert.InRange(hits[i] / (float)draws, (rows[i].probability[1] - rows[i].probability[0]) / 100f - 0.03f, (rows[i].probability[1] - rows[i].probability[0]) / 100f + 0.03f);
    }

    [Fact]
    public void TurntableCooldownRunsItsTableTime() => GameRun.Play(nameof(Cooldown));

    static void Cooldown(Session s)
    {
        Login(s);
        // TimeTable 4's Time × 0.01 is the cooldown in whole seconds, so 6000 gives 60.
        int cooldown = (int)(Singleton<TableManager>.Instance.GetTableById<TimeTable>(4).Time * 0.01f);
        s.Do("tap MainUIPanel/m_TurntableBtn", "wait 1", "tap TurntablePanel/StartBtn");
        Assert.Equal(cooldown, Wheel.CountDown);
        s.Do("wait 9", "tap LuckyDrawRewardPanel/m_TakeCoinBtn", "wait 1", "tap MainUIPanel/m_TurntableBtn", "wait 1", "tap TurntablePanel/StartBtn", "wait 1");
        int left = Wheel.CountDown;
        // About 11 s of waits pass between the two spins, so 10 to 14 seconds are gone from the
        // countdown.
        Assert.InRange(left, cooldown - 14, cooldown - 10);
        Assert.Contains("AdLuckyDrawPanel/m_CountDownText: 00:" + left, s.Screen());
        // Closing the offer and waiting one second short of the end leaves the countdown visible.
        // Another 2.5 s end it, and the wheel draws again.
        s.Do("tap AdLuckyDrawPanel/m_NoBtn", "wait " + (left - 1));
        Assert.True(Wheel.VisibleCountDown);
        s.Do("wait 2.5");
        Assert.False(Wheel.VisibleCountDown);
        Assert.Contains("RewardGold", s.Do("tap TurntablePanel/StartBtn", "wait 9"));
    }
}
