using System;
using UnityEngine;
using Xunit;

/// <summary>The Login scene's features, played from the start as a player would.</summary>
public class LoginTests
{
    [Fact]
    public void OtherVersionOffersTheUpdate() => GameRun.Play(nameof(OtherVersion), serverSetting: "GAME_SERVER_VERSION=2.0.0");

    static void OtherVersion(Session s)
    {
        Assert.Null(s.Host.Find("GuestLoginBtn"));
        Assert.Contains("OpenURL: " + Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "apk", s.Do("tap Update/UpdateBtn"));
    }

    // Port 1 on the loopback: nothing listens there, as with no network.
    [Fact]
    public void NoNetworkLeavesTheLoginClosedWithoutAnError() => GameRun.Play(nameof(NoNetwork), serverUrl: "http://127.0.0.1:1/");

    static void NoNetwork(Session s)
    {
        // The wait gives the failed connection time to settle. Any exception line in the output
        // would fail the game inside GameRun, so passing also shows that no error was logged.
        s.Do("wait 2");
        Assert.Null(s.Host.Find("GuestLoginBtn"));
    }

    [Fact]
    public void TermsPanelsAndConsent() => GameRun.Play(nameof(TermsAndConsent));

    static void TermsAndConsent(Session s)
    {
        // Opening the privacy panel is expected to close the terms panel, so only one of the two
        // is open at a time.
        s.Do("tap Commit/TermsBtn");
        Assert.NotNull(s.Host.Find("LoginPanel/TermsPanel"));
        s.Do("tap Commit/PrivacyBtn");
        Assert.Null(s.Host.Find("LoginPanel/TermsPanel"));
        s.Do("tap PrivacyPanel/CloseBtn");
        Assert.Null(s.Host.Find("LoginPanel/PrivacyPanel"));

        // Consent starts ticked, so this first tap clears the check. The guest login that follows
        // must then show the consent tip instead of logging in.
        s.Do("tap Commit/CommitBtn");
        Assert.Null(s.Host.Find("CommitBtn/Check"));
        Assert.Contains("请先同意用户协议及隐私政策！", s.Do("tap GuestLoginBtn", "screen"));
        s.Do("tap Commit/CommitBtn");
        Assert.NotNull(s.Host.Find("CommitBtn/Check"));
    }

    [Fact]
    public void GuestLoginEntersTheTreeScreen() => GameRun.Play(nameof(GuestLogin));

    static void GuestLogin(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 5");
        Assert.Contains("[panel] SelectTreePanel", s.Screen());
        Assert.NotNull(s.Host.Find("BattleManager"));
    }

    [Fact]
    public void WeChatLoginEntersTheTreeScreen() => GameRun.Play(nameof(WeChatLogin));

    static void WeChatLogin(Session s)
    {
        s.Do("tap WXLoginBtn", "wait 5");
        Assert.Contains("[panel] SelectTreePanel", s.Screen());
    }

    [Fact]
    public void FailedWeChatSignInShowsTheTip()
    {
        // Set before Play, so the game loaded inside reads it at boot. The finally block clears
        // it, so the next test, which runs only after this one ends, sees no failing code.
        Environment.SetEnvironmentVariable("GAME_WX_LOGIN_CODE", "-2");
        try { GameRun.Play(nameof(WeChatFails)); }
        finally { Environment.SetEnvironmentVariable("GAME_WX_LOGIN_CODE", null); }
    }

    static void WeChatFails(Session s)
    {
        Assert.Contains("微信登陆失败！", s.Do("tap WXLoginBtn", "screen"));
        Assert.NotNull(s.Host.Find("GuestLoginBtn"));
    }
}
