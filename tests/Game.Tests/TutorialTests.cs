using System;
using Xunit;

/// <summary>The tutorial, played from a new player's login as the player would, then the rules it rests on.</summary>
public class TutorialTests
{
    static GuideStepData Step => SingleDataMgr<GuideMgr>.Instance.CurGuideStepData;
    static Player Me => SingleDataMgr<WordManager>.Instance.CurPlayer;

    // The step's text is on screen and its highlighted target (MaskPath) is there to act on.
    static void At(Session s, int id)
    {
        Assert.Equal(id, Step.Id);
        Assert.Contains("GuidePanel/m_GuideBg/showText: " + Step.GuideInfo, s.Screen());
        Assert.NotNull(s.Host.Find((Step.IsGuideUi == 1 ? "UIManager/UIRoot/" : "") + Step.MaskPath));
    }

    // Taps the highlighted UI target of the step.
    static void TapTarget(Session s, int id)
    {
        At(s, id);
        s.Do("tap UIManager/UIRoot/" + Step.MaskPath, "wait 1");
    }

    [Fact]
    public void NewPlayerIsGuidedOnceToTheEnd() => GameRun.PlayAsOnePlayer(nameof(WholeGuide), nameof(SecondLogin));

    static void WholeGuide(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 5");
        Assert.Equal(0, Me.GuideState);
        Assert.Contains("m_StoryTrans/m_StoryText: 怪物闯进了果园", s.Screen());
        s.Do("wait 8");
        TapTarget(s, 2);                                         // the apple tree's panel
        TapTarget(s, 3);                                         // upgrade with a new player's 100 coins
        Assert.Equal(0, Me.Coins);
        TapTarget(s, 4);
        TapTarget(s, 5);                                         // plant the apple tree
        TapTarget(s, 6);                                         // and the orange tree
        TapTarget(s, 7);                                         // start
        TapTarget(s, 8);                                         // chapter 1
        TapTarget(s, 9);                                         // the tutorial level, free of energy
        Assert.Equal((0, 10), (SingleDataMgr<WordManager>.Instance.CurLevelData.Level, Me.Energy));
        s.Do("wait 6");
        At(s, 10);
        s.Do("tap " + Step.MaskPath, "wait 1");                  // harvest
        At(s, 11);
        s.Do("drag CannonRoot/3_Cannon GridRoot/2", "wait 1");   // merge two apples
        At(s, 12);
        s.Do("drag CannonRoot/Cannon1_2 GridRoot/1", "wait 1");  // apple and orange mutate
        At(s, 13);
        s.Do("drag CannonRoot/Cannon11_2 Game/road", "wait 4");  // cast: the level is won
        Assert.Empty(BattleManager.Instance.GetCurSceneMonsters());
        At(s, 14);
        Assert.DoesNotContain("showAd", s.Do("tap UIManager/UIRoot/" + Step.MaskPath, "wait 2"));   // doubled without an ad
        TapTarget(s, 15);                                        // the new tree is unlocked
        Assert.Equal(200, Me.Coins);
        TapTarget(s, 16);
        TapTarget(s, 17);                                        // buy it
        Assert.Equal(100, Me.Coins);
        Assert.Contains("showText: 引导完成", s.Screen());
        s.Do("wait 2.5");
        Assert.Equal(1, Me.GuideState);
        var screen = s.Screen();
        Assert.DoesNotContain("[panel] GuidePanel", screen);
        Assert.DoesNotContain("[panel] SenceMainUiPanel", screen);  // the tutorial's level is cleared
        Assert.Empty(BattleManager.Instance.GetCurSceneCannons());
        s.Do("tap BuyAndUpTreePanel/closeBtn", "tap SelectTreePanel/startBtn", "tap SectionPanel/itemParent/1", "tap SelectLevelPanel/itemParent/1", "wait 0.2");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(s.Do("tap SenceMainUiPanel/m_RipeFruitBtn"), "新生成炮塔"));   // level 1: one ripe tap, one fruit
        s.Do("focus off");
    }

    static void SecondLogin(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 12");
        Assert.Equal(1, Me.GuideState);
        Assert.False(BattleManager.Instance.m_NeedGuide);
        var screen = s.Screen();
        Assert.Contains("[panel] SelectTreePanel", screen);
        Assert.DoesNotContain("[panel] GuidePanel", screen);
    }

    [Fact]
    public void ClickStepsWaitForThePlayer() => GameRun.Play(nameof(ClickWaits));

    // Step 1 (timed, no target) moves on by itself; step 2 (a click step) waits however long it takes.
    static void ClickWaits(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 13");
        At(s, 2);
        s.Do("wait 60");
        At(s, 2);
    }
}
