/*
 * Tests for the tree screen, level select and saving, each played as a new game through
 * GameRun.Play or PlayAsOnePlayer. Most bodies enter through Enter, a returning-player login at
 * level 2 by default. They set up cases by changing the player or the data managers directly, then
 * check both the printed screen and the singletons' fields. Paired bodies played as one device
 * check that what focus loss saved comes back at the next login. The offline test waits between
 * two games on the same device.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The tree screen, level select and saving, played from the start. Most games enter past the tutorial:
/// GuideState 1 (and a reached level) is set between the login tap and the Main scene, as a returning
/// player's saved record has it.
/// </summary>
public class TreeScreenTests
{
    /// <summary>
    /// Level 2 by default: level select then lists levels 1 and 2 but not 3.
    /// </summary>
    static Player Enter(Session s, int level = 2) => s.LogInReturning(level);

    /// <summary>
    /// Read anew on each use, since every game loads its own copy of the statics.
    /// </summary>
    static SelectTreeDataMgr Trees => SingleDataMgr<SelectTreeDataMgr>.Instance;

    [Fact]
    public void TreesShowLockedToBuyAndOwned() => GameRun.Play(nameof(TreesShown));

    static void TreesShown(Session s)
    {
        // Item_0 holds the first three trees: Tree0 is owned, Tree1 shows the buy label and Tree2
        // shows the level needed to unlock it. Item_1 starts the next row.
        Enter(s);
        string screen = s.Screen();
        Assert.Contains("SelectTreePanel/treeParent/Item_0/Tree0/itemName: 苹果", screen);
        Assert.Contains("Item_0/Tree1/itemName: 购买", screen);
        Assert.Contains("Item_0/Tree2/itemName: 3关解锁", screen);
        Assert.Contains("Item_1/Tree1/itemName: 橙子", screen);
    }

    [Fact]
    public void PlantATreeAndTakeItBack() => GameRun.Play(nameof(PlantAndTakeBack));

    static void PlantAndTakeBack(Session s)
    {
        Enter(s);
        // Tapping the tree's "11" child moves it into Pot0 and records one planted entry of Type
        // 1. Tapping the pot puts it back and empties the list.
        s.Do("tap Item_0/Tree0/11", "wait 1");
        Assert.NotNull(s.Host.Find("potParentTrans/Pot0/11"));
        Assert.Equal(1, Trees.SelectTreeDataList.Single().Type);
        s.Do("tap Pot0", "wait 1");
        Assert.NotNull(s.Host.Find("Item_0/Tree0/11"));
        Assert.Empty(Trees.SelectTreeDataList);
        s.Do("tap Pot0", "wait 1");                                   // the empty pot: nothing to take back
        Assert.NotNull(s.Host.Find("Item_0/Tree0/11"));
        // Planting and taking back a second time must give the same result as the first.
        s.Do("tap Item_0/Tree0/11", "wait 1", "tap Pot0", "wait 1");
        Assert.NotNull(s.Host.Find("Item_0/Tree0/11"));
        Assert.Empty(Trees.SelectTreeDataList);
    }

    [Fact]
    public void BuyAndUpgradeATreeWithCoinsFromTheMall() => GameRun.Play(nameof(BuyAndUpgrade));

    static void BuyAndUpgrade(Session s)
    {
        // A returning player starts with 100 coins. Buying Tree1 spends all 100, so the first
        // upgrade cannot be paid and opens the coin mall offering 200. After the ad pays, the LV2
        // upgrade costs 100: 200 - 100 = 100.
        var p = Enter(s);
        Assert.Equal(100, p.Coins);
        s.Do("tap Item_0/Tree1/buyBtn", "tap BuyAndUpTreePanel/buyBtn");
        Assert.Equal(0, p.Coins);
        Assert.Contains("Item_0/Tree1/itemName: 香蕉", s.Screen());
        Assert.Contains("MallGoldPanel/m_GoldText: 200", s.Do("tap BuyAndUpTreePanel/UpBtn", "screen"));
        s.DoWithNoFill("tap MallGoldPanel/m_AdBtn");                       // an ad that fails: no coins, the offer stays
        Assert.Contains("[panel] MallGoldPanel", s.Do("wait 3", "screen"));
        Assert.Equal(0, p.Coins);
        s.Do("tap MallGoldPanel/m_AdBtn", "wait 3");
        Assert.Equal(200, p.Coins);
        Assert.Contains("BuyAndUpTreePanel/treeNameText: 香蕉树LV2", s.Do("tap BuyAndUpTreePanel/UpBtn", "screen"));
        Assert.Equal(100, p.Coins);
    }

    [Fact]
    public void StartWithNoTreePlantedAsksForOne() => GameRun.Play(nameof(StartNeedsATree));

    static void StartNeedsATree(Session s)
    {
        Enter(s);
        string screen = s.Do("tap startBtn", "screen");
        Assert.Contains("请先配置果树", screen);
        Assert.DoesNotContain("[panel] SectionPanel", screen);
    }

    [Fact]
    public void ChapterAndLevelStartTheLevel() => GameRun.Play(nameof(LevelSelect));

    static void LevelSelect(Session s)
    {
        var p = Enter(s);
        // Planting a tree comes first, since starting with an empty pot only shows a tip.
        Assert.Contains("SectionPanel/energyText: 10/10", s.Do("tap Item_0/Tree0/11", "tap startBtn", "screen"));
        string levels = s.Do("tap SectionPanel/itemParent/1", "screen");
        Assert.Contains("SelectLevelPanel/itemParent/2/Child0: 2", levels);
        Assert.DoesNotContain("itemParent/3/Child0", levels);
        // Starting level 2 costs one energy: 10 becomes 9.
        Assert.Contains("[panel] SenceMainUiPanel", s.Do("tap SelectLevelPanel/itemParent/2", "wait 2", "screen"));
        Assert.Equal(2, SingleDataMgr<WordManager>.Instance.CurLevelData.Level);
        Assert.Equal(9, p.Energy);
    }

    [Fact]
    public void EmptyEnergyIsRefilledByAnAd() => GameRun.Play(nameof(EnergyByAd));

    static void EnergyByAd(Session s)
    {
        var p = Enter(s);
        // Afterwards Energy reads 0, as the failed-ad check shows. Tapping a level then opens the
        // energy tip instead of the level.
        p.ChangeEnegy(0); // a player who has spent all energy
        s.Do("tap Item_0/Tree0/11", "tap startBtn", "tap SectionPanel/itemParent/1");
        string screen = s.Do("tap SelectLevelPanel/itemParent/1", "screen");
        Assert.Contains("[panel] NotEnergyTipPanel", screen);
        Assert.DoesNotContain("SenceMainUiPanel", screen);
        s.DoWithNoFill("tap NotEnergyTipPanel/adBtn");                     // an ad that fails: no energy, the offer stays
        Assert.Contains("[panel] NotEnergyTipPanel", s.Do("wait 3", "screen"));
        Assert.Equal(0, p.Energy);
        s.Do("tap NotEnergyTipPanel/adBtn", "wait 3");
        // A working ad fills energy to the full 10, and the level select's counter shows it.
        Assert.Equal(10, p.Energy);
        Assert.Contains("SelectLevelPanel/energyText: 10/10", s.Screen());
    }

    [Fact]
    public void OnlineCoinsGoIntoCoins() => GameRun.Play(nameof(OnlineCoins));

    static void OnlineCoins(Session s)
    {
        var p = Enter(s);
        // Before 10 s of play no online coin has accrued. After 10 s there is one, and claiming it
        // moves it into Coins: 100 + 1 = 101.
        Assert.Contains("还没有足够的在线奖励哦！", s.Do("tap SelectTreePanel/m_OnlineBtn", "screen"));
        Assert.Contains("SelectTreePanel/m_OnlineBtn/Child1: +1", s.Do("wait 10", "screen"));
        s.Do("tap SelectTreePanel/m_OnlineBtn", "wait 4");
        Assert.Equal(101, p.Coins);
        Assert.Equal(0, p.OnlineCoins);
        Assert.DoesNotContain("m_OnlineBtn/Child1", s.Screen());
    }

    [Fact]
    public void AttackBoostRunsForItsTimeAfterAnAd() => GameRun.Play(nameof(AttackBoost));

    static void AttackBoost(Session s)
    {
        Enter(s);
        // The countdown may read 29 or 30 depending on where the second boundary falls within the
        // 2 s wait.
        Assert.Matches("SelectTreePanel/m_UpAttackBtn/Child0: 00:(29|30)", s.Do("tap SelectTreePanel/m_UpAttackBtn", "wait 2", "screen"));
        Assert.True(Singleton<UpAttackDataMgr>.Instance.UPAtkState);
        s.Do("wait 30");
        Assert.False(Singleton<UpAttackDataMgr>.Instance.UPAtkState);
        Assert.DoesNotContain("m_UpAttackBtn/Child0", s.Screen());
    }

    [Fact]
    public void CollectionBookShowsAFoundItemsDetails() => GameRun.Play(nameof(CollectionBook));

    static void CollectionBook(Session s)
    {
        Enter(s);
        // RandomCollectItem marks one item as found and returns it. Slots are named by ID - 1, so
        // an item with ID 3 is Item_0_2. Tapping the slot of an item not found opens no details.
        var found = SingleDataMgr<GanerrayDataMgr>.Instance.RandomCollectItem(); // as a grass tile finds one
        var other = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList.First(g => g != found);
        Assert.Contains("名字：" + found.Name, s.Do("tap openGanerrayPanelBtn", "screen"));
        Assert.DoesNotContain("[panel] GanerrayInfoPanel", s.Do("tap panel_0/Item_0_" + (other.ID - 1), "screen"));
        Assert.Contains("GanerrayInfoPanel/infoText: " + found.Description, s.Do("tap panel_0/Item_0_" + (found.ID - 1), "screen"));
        s.Do("tap GanerrayInfoPanel/closeBtn", "tap GanerrayPanel/closeBtn");
        Assert.Contains("[panel] SelectTreePanel", s.Screen());
        Assert.DoesNotContain("Ganerray", s.Screen());
    }

    [Fact]
    public void OfflineEarningsArePaidOnEntry()
    {
        // Play leaves GAME_DEVICE_ID set to the device it used, so the second game logs in as the
        // same player. Sleeping 11 s passes one 10 s period offline, which earns 1 coin.
        GameRun.Play(nameof(LeaveAtLevelOne), "ts-offline-" + Guid.NewGuid().ToString("N"));
        string device = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
        Thread.Sleep(11000); // one OnLineTable period (TimeTable 2: 10 s) offline
        GameRun.Play(nameof(OfflineEarnings), device);
    }

    static void LeaveAtLevelOne(Session s)
    {
        // Energy at 9 means a refill is running when the player leaves.
        Enter(s, 1).ChangeEnegy(9); // one level started
        s.Do("focus off");
    }

    static void OfflineEarnings(Session s)
    {
        Assert.Contains("OfflinePanel/m_TakeCoinTxt: 1", s.Do("tap GuestLoginBtn", "wait 5", "screen"));
        var me = SingleDataMgr<WordManager>.Instance.CurPlayer;
        // Worked example: away = 40 s gives 40 % 30 = 10, so about 30 - 10 - 5 = 15 s remain, and
        // 14 to 16 is accepted.
        int away = me.CurOnlineTime - me.LastOfflineTime;        // the 30 s refill begun offline goes on, 5 s of it waited here
        Assert.InRange(Trees.RemainTime, 30 - away % 30 - 6, 30 - away % 30 - 4);
        Assert.Contains("GetCoinPanel/coinNum: 1", s.Do("tap OfflinePanel/m_TakeCoinBtn", "screen"));
        s.Do("tap GetCoinPanel/okBtn", "wait 2");
        // The offline coin added to the starting 100.
        Assert.Equal(101, SingleDataMgr<WordManager>.Instance.CurPlayer.Coins);
        Assert.Contains("SelectTreePanel/CoinText: 101", s.Screen());
    }

    [Fact]
    public void FocusLossSavesPlayerTreesAndCollection() => GameRun.PlayAsOnePlayer(nameof(SaveOnFocusLoss), nameof(LoginGetsThemBack));

    static void SaveOnFocusLoss(Session s)
    {
        var p = Enter(s);
        // ChangeCoin adds: 100 + 300, less 100 for Tree1, leaves the 300 that the next login must
        // restore.
        p.ChangeCoin(300); // coins won earlier
        SingleDataMgr<GanerrayDataMgr>.Instance.RandomCollectItem();
        s.Do("tap Item_0/Tree1/buyBtn", "tap BuyAndUpTreePanel/buyBtn", "tap BuyAndUpTreePanel/closeBtn");
        // The focus-loss save prints this text; capturing Do's output checks that the save ran.
        string log = s.Do("focus off");
        Assert.Contains("下线了", log);
    }

    static void LoginGetsThemBack(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 5");
        var p = SingleDataMgr<WordManager>.Instance.CurPlayer;
        // No LogInReturning here: the guide state, coins, the bought tree and the one found item
        // must all come from the saved record.
        Assert.Equal(1, p.GuideState);
        Assert.Equal(300, p.Coins);
        Assert.Contains("Item_0/Tree1/itemName: 香蕉", s.Screen());
        var book = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList;
        Assert.Single(book, g => g.IsGot);
        Assert.Contains("[panel] GanerrayPanel", s.Do("tap openGanerrayPanelBtn", "tap panel_0/Item_0_" + (book.First(g => g.IsGot).ID - 1), "screen"));
        Assert.Contains("[panel] GanerrayInfoPanel", s.Screen());
    }

    // ---- the rules the tree screen rests on

    [Fact]
    public void EnergyRefillsOnePerIntervalUpToTheMaximum() => GameRun.Play(nameof(EnergyRefill));

    static void EnergyRefill(Session s)
    {
        var p = Enter(s);
        // Each SubEnergy takes one energy, so the counter shows 8/10. Every 31 s wait crosses one
        // 30 s interval: 9, then 10. At the maximum the refill stops and the timer text goes away.
        Trees.SubEnergy(); // two levels started
        Trees.SubEnergy();
        Assert.Contains("SelectTreePanel/energyText: 8/10", s.Screen());
        s.Do("wait 31");
        Assert.Equal(9, p.Energy);
        Assert.Contains("SelectTreePanel/timerText", s.Screen());
        s.Do("wait 31");
        Assert.Equal(10, p.Energy);
        s.Do("wait 31");
        Assert.Equal(10, p.Energy);
        Assert.DoesNotContain("SelectTreePanel/timerText", s.Screen());
    }

    [Fact]
    public void UpgradeCostsTheNextLevelsGoldAndStopsAtLevelFive() => GameRun.Play(nameof(UpgradeToMax));

    static void UpgradeToMax(Session s)
    {
        var p = Enter(s);
        p.ChangeCoin(2000);
        s.Do("tap Item_0/Tree0/buyBtn");
        for (int i = 0; i < 4; i++) s.Do("tap BuyAndUpTreePanel/UpBtn");
        // Four upgrades, LV1 to LV5, cost 100, 200, 400 and 800: 2100 - 1500 = 600. A fifth tap
        // shows the top-level tip and spends nothing.
        Assert.Equal(100 + 2000 - 100 - 200 - 400 - 800, p.Coins);
        Assert.Contains("BuyAndUpTreePanel/treeNameText: 苹果树LV5", s.Screen());
        Assert.Contains("等级已经是最高等级", s.Do("tap BuyAndUpTreePanel/UpBtn", "screen"));
        Assert.Equal(600, p.Coins);
        s.Do("tap BuyAndUpTreePanel/closeBtn", "wait 2", "tap Item_0/Tree0/buyBtn", "tap BuyAndUpTreePanel/UpBtn");
        // After reopening at the top level, one tap must leave exactly one tip on screen, not one
        // stacked on the earlier panel's.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(s.Screen(), "等级已经是最高等级"));   // reopened at the top level: one tip
    }

    [Fact]
    public void UnclaimedOnlineCoinsSurviveALogin() => GameRun.PlayAsOnePlayer(nameof(EarnAndLeave), nameof(ClaimAfterLogin));

    static void EarnAndLeave(Session s)
    {
        Enter(s);
        // 10 s of play earns 1 online coin. Focus off saves it unclaimed, and the next login shows
        // +1 and pays it into Coins as 101.
        s.Do("wait 10", "focus off");
        Assert.Equal(1, SingleDataMgr<WordManager>.Instance.CurPlayer.OnlineCoins);
    }

    static void ClaimAfterLogin(Session s)
    {
        s.Do("tap GuestLoginBtn", "wait 5");
        Assert.Contains("SelectTreePanel/m_OnlineBtn/Child1: +1", s.Screen());
        var p = SingleDataMgr<WordManager>.Instance.CurPlayer;
        s.Do("tap SelectTreePanel/m_OnlineBtn", "wait 4");
        Assert.Equal(101, p.Coins);
        Assert.Equal(0, p.OnlineCoins);
    }
}
