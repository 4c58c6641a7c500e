using System;
using UnityEngine;
using Xunit;

/// <summary>Tasks, cannon king, dividends, mentoring and withdrawal, played from the HUD.</summary>
public class TaskAndWithdrawTests
{
    static Player Me => SingleDataMgr<WordManager>.Instance.CurPlayer;

    // Logs in; the task panel is made once so it counts the player's events from then on.
    static void Enter(Session s)
    {
        s.LogInReturning();
        s.Do("tap MainUIPanel/m_TaskBtn", "wait 1", "tap TaskPanel/QuitBtn", "wait 1");
    }

    static void Share(Session s) => s.Do("tap MainUIPanel/m_dividends", "wait 1", "tap m_ShareBtn", "tap m_QuitBtn", "wait 1");

    // A claim plays the ad; closing EndTip adds its value to the red-packet balance.
    static string Claim(Session s) => s.Do("tap ReceiveBtn", "wait 3", "screen", "tap EndTipPanel/m_YesBtn", "wait 2");

    [Fact]
    public void FinishedTaskPaysChargesBalanceAndLevel() => GameRun.Play(nameof(DailyTasks));

    static void DailyTasks(Session s)
    {
        Enter(s);
        Share(s);
        Assert.Contains("dayTaskPanelTrans/temp(Clone)/TaskNum: 1", s.Do("tap MainUIPanel/m_TaskBtn", "wait 1", "screen"));
        // a failed ad pays nothing and leaves the claim to take
        s.DoWithNoFill("tap ReceiveBtn", "wait 3");
        Assert.Equal(0, SingleDataMgr<TaskDataMgr>.Instance.dayTaskTables[0].Received);
        Assert.Contains("EndTipPanel/m_Value: 5", Claim(s));
        Assert.Equal(15, Me.CurCannonCount);
        Assert.Equal(5, Me.Balance);
        // the red packet just taken finishes task 2; its experience makes level 2
        s.Do("tap TaskPanel/QuitBtn", "wait 1", "tap MainUIPanel/m_TaskBtn", "wait 1");
        Claim(s);
        Assert.Contains("MainUIPanel/m_PlayerLv: 2", s.Screen());
        Assert.Null(s.Host.Find("ReceiveBtn"));
    }

    [Fact]
    public void AchievementClaimMovesToTheNextLevel() => GameRun.PlayAsOnePlayer(nameof(Achievement), nameof(AchievementsKept));

    static void Achievement(Session s)
    {
        Enter(s);
        Share(s);
        Assert.Contains("temp(Clone)/TitleTxet: 累计分享1次", s.Do("tap MainUIPanel/m_TaskBtn", "wait 1", "tap Toggle2", "wait 1", "screen"));
        s.DoWithNoFill("tap ReceiveBtn", "wait 3");
        Assert.Contains("dayAchievementPanelTrans/temp(Clone)/TitleTxet: 累计分享1次", s.Screen());
        Assert.Contains("EndTipPanel/m_Value: 20", Claim(s));
        Assert.Equal(30, Me.CurCannonCount);
        Assert.Contains("temp(Clone)/TitleTxet: 累计分享2次", s.Screen());
        // past the last level row (5: 10 shares) the goal stays at the last row
        s.Do("tap TaskPanel/QuitBtn", "wait 1");
        for (int i = 0; i < 9; i++) Share(s);
        s.Do("tap MainUIPanel/m_TaskBtn", "wait 1", "tap Toggle2", "wait 1");
        for (int i = 0; i < 4; i++) Claim(s);
        Assert.Contains("dayAchievementPanelTrans/temp(Clone)/TitleTxet: 累计分享10次", s.Do("focus off", "screen"));
    }

    static void AchievementsKept(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 5", "tap MainUIPanel/m_TaskBtn", "wait 1", "tap Toggle2", "wait 1");
        Assert.Contains("dayAchievementPanelTrans/temp(Clone)/TitleTxet: 累计分享10次", s.Screen());
    }

    // Reaching a level-36 cannon (as a merge sets CannonMax) opens the bonus; it opens the cannon king wheel.
    static void ClaimCannonKing(Session s)
    {
        Enter(s);
        Me.CannonMax = 36;
        s.Do("tap MainUIPanel/m_TaskBtn", "wait 1", "tap Toggle3", "wait 1", "tap 1/ReceiveBtn", "wait 1");
    }

    [Fact]
    public void CannonKingWheelShowsItsPrize() => GameRun.Play(nameof(CannonKing));

    static void CannonKing(Session s)
    {
        ClaimCannonKing(s);
        Assert.Contains("[panel] CannonKingPanel", s.Screen());
        s.Do("tap m_lotteryBtn", "wait 4");
        Assert.Matches("m_Tip: 获得\\d+个(红包|炮台)", s.Do("wait 0.5", "screen"));
        // the next claim (a level-37 cannon) opens a wheel that takes a tap again
        Me.CannonMax = 37;
        s.Do("tap CannonKingPanel/m_QuitBtn", "wait 1", "tap TaskPanel/QuitBtn", "wait 1", "tap MainUIPanel/m_TaskBtn", "wait 1", "tap Toggle3", "wait 1", "tap 1/ReceiveBtn", "wait 1");
        Assert.True(s.Host.Find("CannonKingPanel/m_lotteryBtn").GetComponent<UnityEngine.UI.Image>().raycastTarget);
    }

    [Fact]
    public void DividendsShowTheGunKingWinners()
    {
        string device = "dividends-" + Guid.NewGuid().ToString("N");
        GameRun.Play(nameof(WinGunKing), device);
        System.Threading.Thread.Sleep(1100); // the board lists only wins from before this second
        GameRun.Play(nameof(Dividends), device);
    }

    static void WinGunKing(Session s)
    {
        ClaimCannonKing(s);
        s.Do("focus off", "wait 1", "focus on");
    }

    static void Dividends(Session s)
    {
        string screen = s.Do("tap GuestLoginBtn", "wait 5", "tap MainUIPanel/m_dividends2", "wait 1", "screen");
        Assert.Contains("Items/Item1/Child1: " + Me.Name, screen);
        Assert.Contains("Items/Item1/Child3: 成功获得分红炮", screen);
        Assert.Matches("back2_text2: [1-9]", screen);
        Assert.Contains("[panel] DividendsNextPanel", s.Do("tap m_hint1Btn", "wait 1", "screen"));
    }

    [Fact]
    public void MentoringSharesReceivesOnceAndSaves() => GameRun.Play(nameof(Mentoring));

    static void Mentoring(Session s)
    {
        s.LogInReturning();
        // as the server reports a player halfway to the offer: the receive button is on
        typeof(MentoringSystemDataMgr).GetProperty("offer").SetValue(SingleDataMgr<MentoringSystemDataMgr>.Instance, 50);
        s.Do("tap MainUIPanel/m_InvitateTakeMoneyBtn", "wait 1");
        Assert.Contains("WXShare: " + Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "apk", s.Do("tap m_ShareBtn"));
        Assert.Contains("\"ShareTimes\":1,\"CurShareTime\":1", s.Do("tap m_ReceiveBtn", "tap m_ReceiveBtn", "tap m_QuitBtn", "wait 1"));
        Assert.Equal(610, Me.CurCannonCount);
        Assert.Equal(1, SingleDataMgr<MentoringSystemDataMgr>.Instance.offerReward);
        // received once: more taps, after a second open too, pay nothing
        s.Do("tap MainUIPanel/m_InvitateTakeMoneyBtn", "wait 1", "tap m_ReceiveBtn");
        Assert.Equal(610, Me.CurCannonCount);
        Assert.Contains("[panel] DrawingsPanel", s.Do("tap m_showDrawingsPanelBtn", "wait 1", "screen"));
    }

    // Day 1 sign-in doubled by ad: 4000, saved on focus loss; then the withdrawal sign-in by ad on tier 1.
    static void EarnAndSignIn(Session s)
    {
        s.LogInReturning();
        s.Do("tap MainUIPanel/m_AttendanceBtn", "wait 1", "tap SignInPanel/m_SignInBtn", "wait 1",
            "tap m_AD_stimulateBtn", "wait 3", "tap EndTipPanel/m_YesBtn", "wait 2", "tap SignInPanel/m_QuitBtn", "wait 1",
            "focus off", "focus on", "tap MainUIPanel/m_DrawingsBtn", "wait 1", "tap Items/Item1", "tap m_SignInBtn", "wait 3");
    }

    [Fact]
    public void WithdrawalGoesUnderReview() => GameRun.Play(nameof(UnderReview));

    static void UnderReview(Session s)
    {
        EarnAndSignIn(s);
        Assert.Contains("还需要签到：1/1", s.Screen());
        Assert.Contains("m_Tip: 提现审核中！", s.Do("tap DrawingsPanel/m_DrawingsBtn", "screen"));
        Assert.Equal(1000, Me.Balance);
        Assert.NotNull(s.Host.Find("Items/Item1/Child3"));
        Assert.Contains("realityMoney: ≈0.1元", s.Screen());
        // a tier under review takes no taps: tier 2 stays chosen
        s.Do("tap Items/Item2", "tap Items/Item1");
        Assert.Null(s.Host.Find("Items/Item1/Child2"));
        Assert.NotNull(s.Host.Find("Items/Item2/Child2"));
    }

    [Fact]
    public void WithdrawalNeedsSignInLevelAndAds() => GameRun.Play(nameof(Conditions));

    static void Conditions(Session s)
    {
        s.LogInReturning();
        s.Do("tap MainUIPanel/m_DrawingsBtn", "wait 1");
        Assert.Contains("m_Tip: 请先选择提现金额", s.Do("tap DrawingsPanel/m_DrawingsBtn", "screen"));
        Assert.Contains("m_Tip: 您的贡献值不足！", s.Do("wait 3", "tap Items/Item1", "tap DrawingsPanel/m_DrawingsBtn", "screen"));
        // tier 1 signed in, but the server holds no balance: refused
        s.Do("tap m_SignInBtn", "wait 3");
        Assert.Contains("m_Tip: 不符合提现条件！", s.Do("wait 3", "tap DrawingsPanel/m_DrawingsBtn", "screen"));
        // tier 2 wants 3 sign-ins, level 2 and 3 ads
        Assert.Contains("m_Tip: 您的贡献值不足！", s.Do("wait 3", "tap Items/Item2", "tap DrawingsPanel/m_DrawingsBtn", "screen"));
    }

    [Fact]
    public void AutoApprovedWithdrawalIsDone() => GameRun.Play(nameof(Done), serverSetting: "GAME_DRAWINGS_AUTO_APPROVE=1");

    static void Done(Session s)
    {
        EarnAndSignIn(s);
        Assert.Contains("m_Tip: 提现成功!", s.Do("tap DrawingsPanel/m_DrawingsBtn", "screen"));
        Assert.Equal(1000, Me.Balance);                               // less tier 1's amount, as under review
        Assert.Contains("MainUIPanel/m_HbValue: 1000", s.Screen());
        Assert.Equal(1, SingleDataMgr<DrawingsDataMgr>.Instance.DrawingsData.DrawingsList[0].Record);
    }

    [Fact]
    public void ClaimedTaskStaysClaimedAfterLogin() => GameRun.PlayAsOnePlayer(nameof(ClaimAndLeave), nameof(BackAgain));

    static void ClaimAndLeave(Session s)
    {
        Enter(s);
        Share(s);
        s.Do("tap MainUIPanel/m_TaskBtn", "wait 1");
        Claim(s);
        s.Do("focus off", "wait 1", "focus on");
    }

    static void BackAgain(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 5", "tap MainUIPanel/m_TaskBtn", "wait 1");
        Assert.Equal(1, SingleDataMgr<TaskDataMgr>.Instance.dayTaskTables[0].Received);
        var shareRow = s.Host.Find("dayTaskPanelTrans").transform.GetChild(1);
        Assert.True(shareRow.Find("ReceivedBtn").gameObject.activeSelf);
        Assert.False(shareRow.Find("ReceiveBtn").gameObject.activeSelf);
    }
}
