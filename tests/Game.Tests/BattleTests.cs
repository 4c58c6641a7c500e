/*
 * Plays the battle end to end through a Session. Each xUnit fact hands a named static scenario to
 * GameRun.Play, and the scenario enters a level with Enter, issues tap, drag and wait lines
 * through Session.Do, then checks game objects and the text dump from Screen. HpLosses hooks every
 * monster's change notification so each HP drop during the lines is recorded. Station lists the
 * cannons on the first arderGridslenght grids. The later facts call BattleManager, the actors and
 * the data managers directly to pin the merge, mutation, damage and boost rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle, played from the start as a player would, then the rules it rests on.</summary>
public class BattleTests
{
    /// <summary>
    /// The helpers read the monster dictionary, the player and the Guid lookup through this
    /// accessor; it is re-read on each use, so it always reflects the current level.
    /// </summary>
    static WordManager World => SingleDataMgr<WordManager>.Instance;

    // A returning player (past the tutorial, level reached) plants the apple tree and picks chapter 1, level N.
    static BattleManager Enter(Session s, int level)
    {
        s.LogInReturning(level);
        s.Do("tap Item_0/Tree0/11", "tap SelectTreePanel/startBtn", "tap SectionPanel/itemParent/1");
        // Level buttons are addressed by their level number, so level N taps itemParent/N.
        if (level > 0) s.Do("tap SelectLevelPanel/itemParent/" + level);
        else { Singleton<UIManager>.Instance.GetPanel<SelectLevelPanel>().Close(); World.ChangeSeceneLevel(0); } // level 0 has no button: started as InieLevel does in the guide
        // The short wait lets the level start before BattleManager.Instance is handed to the
        // scenario.
        s.Do("wait 0.2");
        return BattleManager.Instance;
    }

    // Every single HP change of every monster while the lines play (several hits can land in one frame).
    static List<int> HpLosses(Session s, params string[] lines)
    {
        var losses = new List<int>();
        // seen keeps each monster hooked once, since Hook runs again before every line and after
        // every frame, and a second handler would record each drop twice.
        var seen = new HashSet<Actor>();
        // Each new monster gets a handler that compares against its own captured hp and then
        // updates it, so every change is recorded separately; for example 174 to 164 adds 10, and
        // a later drop to 149 adds 15.
        void Hook()
        {
            // ToList takes a snapshot of the monsters present now; ones that spawn later are
            // picked up by the next Hook.
            foreach (MonsterActor m in World.CurMonsterActorDics.Values.ToList())
                if (seen.Add(m)) { int hp = m.Hp; m.ActorChangeNotify += a => { var x = (MonsterActor)a; if (x.Hp != hp) losses.Add(hp - x.Hp); hp = x.Hp; }; }
        }
        Hook();
        foreach (var line in lines)
        {
            // A wait line becomes frames at 30 per second, so "wait 6" gives 180 frames. Invariant
            // culture makes "3.5" parse the same on any locale. Any other line gives 0 frames and
            // runs once.
            int frames = line.StartsWith("wait ") ? (int)(float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture) * 30) : 0;
            Hook();
            if (frames == 0) s.Do(line);
            // Waits are stepped one 0.0333 s frame at a time with a Hook after each, so a monster
            // that spawns mid-wait is hooked within a frame of appearing.
            for (int i = 0; i < frames; i++) { s.Host.Run("wait 0.0333"); Hook(); }
        }
        return losses;
    }

    /// <summary>
    /// Grids past arderGridslenght hold the map's own cannons; LevelBuilt shows level 1 with 8
    /// station grids out of 10.
    /// </summary>
    static List<CannonEntity> Station(BattleManager bm) => bm.GetGrids().Take(bm.arderGridslenght).Select(g => g.CurCannonEntity).Where(c => c != null).ToList();

    [Fact]
    public void LevelMapStationAndMapCannonsAreBuilt() => GameRun.Play(nameof(LevelBuilt));

    static void LevelBuilt(Session s)
    {
        var bm = Enter(s, 1);
        Assert.NotNull(s.Host.Find("BattleManager/Map/Map01/Program/Game/road"));
        Assert.Equal(8, bm.arderGridslenght);
        Assert.Equal(10, bm.GetGrids().Count);
        var mapCannons = bm.GetCurSceneCannons().OfType<NoMoveSpineCannonEntity>().ToList();
        Assert.Equal(2, mapCannons.Count);
        // Each map cannon must sit on a grid with index 8 or above and be that grid's current
        // cannon, so the grid and the cannon agree about the placement.
        Assert.All(mapCannons, c => Assert.True(c.GridIndex >= 8 && bm.GetGrids()[c.GridIndex].CurCannonEntity == c));
        Assert.Contains("[panel] SenceMainUiPanel", s.Screen());
    }

    [Fact]
    public void LevelLabelFollowsTheLevel() => GameRun.Play(nameof(LevelLabel));

    static void LevelLabel(Session s)
    {
        Enter(s, 2);
        Assert.Contains("MainSceneUI/m_GameLevel: 第2关", s.Screen());
    }

    [Fact]
    public void MonstersWalkTheRoadAndTurnAtTheMarkers() => GameRun.Play(nameof(MonstersWalk));

    static void MonstersWalk(Session s)
    {
        var bm = Enter(s, 20);
        var track = new List<Vector3>();
        int guid = 0;
        for (int i = 0; i < 40; i++)
        {
            s.Do("wait 0.25");
            // The first monster seen is followed by its Guid for the rest of the walk. Samples
            // taken before anything spawns are skipped.
            var m = bm.GetCurSceneMonsters().FirstOrDefault(e => guid == 0 || e.Guid == guid);
            if (m == null) continue;
            guid = m.Guid;
            track.Add(m.Position);
        }
        // Forty samples a quarter second apart cover 10 s of one monster's route.
        Assert.True(track[0].x > 4.5f && Math.Abs(track[0].y - 3) < 0.6f);       // from the start, walking left
        Assert.Contains(track, p => p.x < -2 && p.y < 2.5f && p.y > 1);            // turned down at the first marker
        Assert.Contains(track, p => p.x > 0 && p.y < 1);                           // turned right at the second
    }

    [Fact]
    public void MapCannonsFireAtMonstersAndHurtThem() => GameRun.Play(nameof(MapCannonsFire));

    static void MapCannonsFire(Session s)
    {
        Enter(s, 1);
        var losses = HpLosses(s, "wait 6");
        Assert.Contains(10, losses);                      // MapCannon's Atk
        // Inactive objects are included, so pooled bullets that have already hit still count.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<NormalBulletEntity>(true), b => b.Path == "Prefabs/Bullet/Bullet");
    }

    [Fact]
    public void HarvestFruitOntoFreeStationGrids() => GameRun.Play(nameof(Harvest));

    static void Harvest(Session s)
    {
        var bm = Enter(s, 1);
        // The first tap harvests one ripe fruit, which appears as a level-1 type-1 cannon on a
        // free station grid.
        s.Do("tap TreeRoot/Tree0", "wait 1");
        var fruit = Assert.Single(Station(bm));
        Assert.Equal((1, 1), (fruit.Lv, fruit.CannonType));
        Assert.Contains("当前这棵树没有果子成熟！", s.Do("tap TreeRoot/Tree0", "screen"));
        while (!bm.CannonGridFullUp()) bm.CreateCannon(1, 2);
        // After CreateCannon has filled every station grid, tapping the tree only shows a prompt.
        // A direct CreateCannon returns null and puts the full-station message on screen.
        Assert.Contains("请拖动合成或者使用水果！", s.Do("tap TreeRoot/Tree0", "screen"));
        Assert.Null(bm.CreateCannon(1, 1));
        Assert.Contains("位置已满，请使用或合成!", s.Screen());
    }

    [Fact]
    public void DragCannonsToSwapMergeAndMutate() => GameRun.Play(nameof(DragCannons));

    static void DragCannons(Session s)
    {
        var bm = Enter(s, 1);
        // The drag lines address these cannons as CannonRoot/0_Cannon to 3_Cannon, matching the
        // grid argument each was created with.
        int a = bm.CreateCannon(1, 1, 0).Guid, b = bm.CreateCannon(1, 1, 1).Guid, c = bm.CreateCannon(2, 5, 2).Guid, d = bm.CreateCannon(1, 2, 3).Guid;
        int combines = World.CurPlayer.Combines;
        // Dragging onto the empty grid 5 only moves a.
        s.Do("drag CannonRoot/0_Cannon GridRoot/5");
        Assert.Equal(5, World.GetActorByGuId<CannonActor>(a).GridIndex);
        // Equal level and type merge: a rises to level 2 in place, b is removed and Combines
        // counts one.
        s.Do("drag CannonRoot/1_Cannon GridRoot/5");
        var merged = World.GetActorByGuId<CannonActor>(a);
        Assert.Equal((2, 1, 5), (merged.LV, merged.CannonType, merged.GridIndex));
        Assert.Null(World.GetActorByGuId<CannonActor>(b));
        Assert.Equal(combines + 1, World.CurPlayer.Combines);
        // A level-2 type-5 dropped on the level-2 type-1 mutates a to type 11 at the same level
        // and removes c.
        s.Do("drag CannonRoot/2_Cannon GridRoot/5");
        Assert.Equal((2, 11), (merged.LV, merged.CannonType));
        Assert.Null(World.GetActorByGuId<CannonActor>(c));
        // d (level 1, type 2) on a (level 2, type 11) neither merges nor mutates, so the two swap
        // grids.
        s.Do("drag CannonRoot/3_Cannon GridRoot/5");
        Assert.Equal((5, 3), (World.GetActorByGuId<CannonActor>(d).GridIndex, merged.GridIndex));
        // Two of the four created cannons survive, a on grid 3 and d on grid 5, and both grids lie
        // inside the station.
        Assert.Equal(4, Station(bm).Count + 2);
    }

    [Fact]
    public void DropFruitOnTheRoadCastsItsSkill() => GameRun.Play(nameof(CastSkills));

    static void CastSkills(Session s)
    {
        // Fruit is dropped only once a monster has passed x = 4, so every skill has a target on
        // the road.
        var bm = Enter(s, 20);
        while (!bm.GetCurSceneMonsters().Any(m => m.Position.x < 4)) s.Do("wait 0.1");
        var lines = new List<string>();
        // Each fruit type is placed on the grid equal to its type, and its drag is queued so that
        // all casts run inside one HpLosses pass that hooks monsters between lines.
        foreach (int t in new[] { 4, 1, 2, 3, 5 }) { bm.CreateCannon(1, t, t); lines.Add("drag CannonRoot/" + t + "_Cannon Game/road"); }
        bm.CreateCannon(1, 1, 6); lines.Add("drag CannonRoot/6_Cannon Game/road");      // a second apple within the first one's 5 s effect
        // The final 3.5 s gives the delayed hits checked below time to land.
        lines.Add("wait 3.5");
        var losses = HpLosses(s, lines.ToArray());
        Assert.Empty(Station(bm));                                   // every fruit is used up
        Assert.Contains(30, losses);                                 // Skill01: Damage 20 x 150%
        Assert.Contains(40, losses);                                 // Skill04: x 200% after the preview
        Assert.Contains(24, losses);                                 // Skill03: x 120% when the stun ends
        Assert.Contains(6, losses);                                  // Skill05: x 30% repeated
        Assert.Contains(20, losses);                                 // Skill02: x 100% with the slow
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<SkillParticleEffectEntity>(), e => e.Path == "Prefabs/Effect/Skill01");  // the second apple's effect, the first one's from the pool, plays its own 5 s
    }

    static string WaitFor(Session s, string text, int seconds = 30)
    {
        string screen = "";
        // Polls every 0.5 s, up to seconds × 2 polls (30 s by default), and stops as soon as the
        // text appears. The last screen is returned for further checks.
        for (int i = 0; i < seconds * 2 && !screen.Contains(text); i++) screen = s.Do("wait 0.5", "screen");
        Assert.Contains(text, screen);
        return screen;
    }

    [Fact]
    public void VictoryWhenTheLastMonsterDies() => GameRun.Play(nameof(Victory));

    static void Victory(Session s)
    {
        var bm = Enter(s, 1);
        // Monsters are present after 3.5 s, so the empty dictionary later means they died rather
        // than never spawned.
        s.Do("wait 3.5");
        Assert.NotEmpty(World.CurMonsterActorDics);
        WaitFor(s, "[panel] AccountPanel");
        Assert.Empty(World.CurMonsterActorDics);
        Assert.NotNull(s.Host.Find("AccountPanel/success"));
        Assert.Null(s.Host.Find("AccountPanel/failure"));
        // Ending the level clears every cannon from the scene, the map cannons included.
        Assert.Empty(bm.GetCurSceneCannons());
    }

    [Fact]
    public void DefeatWhenAMonsterReachesTheGoalThenRestart() => GameRun.Play(nameof(Defeat));

    static void Defeat(Session s)
    {
        // Level 20 is left to run with no fruit placed until a monster reaches the goal.
        var bm = Enter(s, 20);
        int energy = World.CurPlayer.Energy, level = World.CurPlayer.SencenLv;
        WaitFor(s, "[panel] AccountPanel");
        Assert.NotNull(s.Host.Find("AccountPanel/failure"));
        // A defeat offers no ad-doubling button.
        Assert.Null(s.Host.Find("AccountPanel/adGetBtn"));
        s.Do("tap AccountPanel/restartBtn", "wait 1");
        // Restarting replays table level 30020 with its two map cannons back, and leaves energy
        // and SencenLv as they were when the level was entered.
        Assert.Equal(30020, World.CurLevelData.TableLevel);
        Assert.Equal(2, bm.GetCurSceneCannons().Count);
        Assert.Equal((energy, level), (World.CurPlayer.Energy, World.CurPlayer.SencenLv));
        Assert.DoesNotContain("[panel] AccountPanel", s.Screen());
    }

    /// <summary>
    /// Both scenarios run one after the other under this fact.
    /// </summary>
    [Fact]
    public void ResultScreenPaysTheRewardAndUnlocksTheNextLevel() { GameRun.Play(nameof(Result)); GameRun.Play(nameof(PastTheLastLevel)); }

    static void Result(Session s)
    {
        Enter(s, 1);
        // Waiting for the coin line also waits for AccountPanel to appear.
        WaitFor(s, "AccountPanel/coinNum: + 60");
        int coins = World.CurPlayer.Coins, level = World.CurPlayer.SencenLv;
        s.Do("wait 1.5", "tap AccountPanel/getBtn", "wait 1");
        Assert.Contains("[panel] SelectLevelPanel", WaitFor(s, "[panel] GetCoinPanel"));
        // The level is already one higher while GetCoinPanel is up. The 60 coins are checked only
        // after its ok button.
        Assert.Equal(level + 1, World.CurPlayer.SencenLv);
        s.Do("tap GetCoinPanel/okBtn", "wait 2");
        Assert.Equal(coins + 60, World.CurPlayer.Coins);
    }

    // Clearing the last level (21) saves level 22, which has no row: the next login still reaches the trees.
    static void PastTheLastLevel(Session s)
    {
        s.LogInReturning(22);
        Assert.Contains("[panel] SelectTreePanel", s.Screen());
    }

    [Fact]
    public void NewFruitTreeUnlockedAfterTheAdDoubledReward() => GameRun.Play(nameof(UnlockFruit));

    static void UnlockFruit(Session s)
    {
        // The level-0 result leads through the ad reward to UnlockFruitPanel.
        Enter(s, 0);                                                  // level 0 unlocks TreeTable 21
        WaitFor(s, "[panel] AccountPanel");
        int coins = World.CurPlayer.Coins;
        s.Do("tap AccountPanel/adGetBtn", "wait 3");
        WaitFor(s, "[panel] UnlockFruitPanel");
        s.Do("tap UnlockFruitPanel/m_OkBtn", "wait 2");
        // After UnlockFruitPanel's ok, coins are up by 200 and the tree screen is back.
        Assert.Equal(coins + 200, World.CurPlayer.Coins);
        var screen = s.Screen();
        Assert.Contains("[panel] SelectTreePanel", screen);
        Assert.DoesNotContain("[panel] UnlockFruitPanel", screen);
    }

    [Fact]
    public void PauseAndSettings() => GameRun.Play(nameof(Settings));

    static void Settings(Session s)
    {
        Enter(s, 1);
        s.Do("tap SenceMainUiPanel/setBtn", "wait 1");
        // Opening settings pauses play by setting timeScale to 0.
        Assert.Equal(0f, Time.timeScale);
        // pauceAll is private, so reflection reads it to check the music toggle.
        var paused = typeof(AudioMgr).GetField("pauceAll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        foreach (bool off in new[] { true, false })                   // the music toggle: off, then on again
        {
            s.Do("tap SettingPanel/Btn");
            // When off, the close icon shows, the open icon is hidden and audio is paused; when
            // on, all three are reversed.
            Assert.Equal((!off, off, off), (s.Host.Find("SettingPanel/open") != null, s.Host.Find("SettingPanel/close") != null, (bool)paused.GetValue(Singleton<AudioMgr>.Instance)));
        }
        s.Do("tap SettingPanel/goBtn", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        // anginBtn restarts the level: after 3 s of play it is back to its 3 starting monsters
        // with time running.
        s.Do("wait 3", "tap SenceMainUiPanel/setBtn", "wait 1", "tap SettingPanel/anginBtn", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, World.CurMonsterActorDics.Count);             // the level starts over
        // backBtn leaves for tree selection and removes every cannon from the battle.
        s.Do("tap SenceMainUiPanel/setBtn", "wait 1", "tap SettingPanel/backBtn", "wait 1");
        var screen = s.Screen();
        Assert.Contains("[panel] SelectTreePanel", screen);
        Assert.DoesNotContain("[panel] SenceMainUiPanel", screen);
        Assert.Empty(BattleManager.Instance.GetCurSceneCannons());
    }

    [Fact]
    public void GrassGivesACoinOrACollectible() => GameRun.Play(nameof(Grass));

    static void Grass(Session s)
    {
        Enter(s, 1);
        var book = SingleDataMgr<GanerrayDataMgr>.Instance.GanerrayList;
        // Rewards adds coins and collected entries, so a tap that gives either one raises it by
        // exactly 1.
        int Rewards() => World.CurPlayer.Coins + book.Count(g => g.IsGot);
        for (int taps = 1; taps <= 4; taps++)                         // 1.5 s apart: some taps fall just before a 2 s sway tick
        {
            int before = Rewards();
            s.Do("tap Grass/G0/Tile/Sprite/Grass", "wait 1");
            Assert.Equal(before + 1, Rewards());
        }
    }

    // Rules the battle rests on.

    [Fact]
    public void MergeNeedsEqualLevelAndTypeAndStopsAtFive() => GameRun.Play(nameof(MergeRule));

    static void MergeRule(Session s)
    {
        var bm = Enter(s, 1);
        // Put returns the live actor by Guid, so later reads see its level and grid after any
        // exchange.
        CannonActor Put(int lv, int type, int grid) => World.GetActorByGuId<CannonActor>(bm.CreateCannon(lv, type, grid).Guid);
        var grids = bm.GetGrids();
        var (c, d) = (Put(5, 1, 2), Put(5, 1, 3));
        grids[2].ExchangePos(grids[3].CurCannonEntity);              // level 5 is the top: they swap
        // The actors keep their levels and trade grid indexes.
        Assert.Equal((5, 5, 3, 2), (c.LV, d.LV, c.GridIndex, d.GridIndex));
        var (e, f) = (Put(2, 1, 4), Put(3, 1, 5));
        grids[4].ExchangePos(grids[5].CurCannonEntity);              // other levels: they swap
        Assert.Equal((2, 3, 5, 4), (e.LV, f.LV, e.GridIndex, f.GridIndex));
    }

    [Fact]
    public void MutationFollowsFormulaAndTarget() => GameRun.Play(nameof(MutationRule));

    static void MutationRule(Session s)
    {
        var bm = Enter(s, 1);
        // The lookup ignores argument order: (1,5) and (5,1) both give 11. It returns -1 for a
        // pair without a formula, such as (2,3).
        Assert.Equal((11, 11, -1), (bm.GetMutantFruitType(1, 5), bm.GetMutantFruitType(5, 1), bm.GetMutantFruitType(2, 3)));
        var a = World.GetActorByGuId<CannonActor>(bm.CreateCannon(3, 1, 0).Guid);
        var c = World.GetActorByGuId<CannonActor>(bm.CreateCannon(3, 2, 1).Guid);
        bm.GetGrids()[0].ExchangePos(bm.GetGrids()[1].CurCannonEntity);  // no formula: they swap
        // With equal levels but types 1 and 2 there is no formula, so c moves to grid 0, a moves
        // to grid 1, and c keeps type 2.
        Assert.Equal((0, 1, 2), (c.GridIndex, a.GridIndex, c.CannonType));
    }

    [Fact]
    public void HitsTakeAtkOrOneAndAHalfOnACrit() => GameRun.Play(nameof(DamageRule));

    static void DamageRule(Session s)
    {
        var bm = Enter(s, 20);
        CannonEntity cannon = null;
        // Waits until some cannon has a target, so Hurt is called with a real cannon and monster.
        while (cannon == null) { s.Do("wait 0.1"); cannon = bm.GetCurSceneCannons().OfType<CannonEntity>().FirstOrDefault(c => c.CurTargetMonsterEntity != null); }
        var monster = cannon.CurTargetMonsterEntity;
        // A fixed seed makes the crit rolls repeat on every run, so the crit-count range holds.
        UnityEngine.Random.InitState(7);
        // With no lines, HpLosses only hooks the monsters, so the 15 direct Hurt calls are all it
        // records.
        var losses = HpLosses(s);
        for (int i = 0; i < 15; i++) monster.Hurt(cannon);        // a 174 HP Monster2 takes 15 hits
        Assert.Equal(15, losses.Count);
        Assert.All(losses, l => Assert.True(l == 10 || l == 15, "loss " + l));   // Atk 10, x1.5 truncated on a crit
        Assert.InRange(losses.Count(l => l == 15), 1, 5);                          // Crit 10%
    }

    [Fact]
    public void AttackBoostScalesMapCannonsOnceAndEnds() => GameRun.Play(nameof(BoostRule));

    static void BoostRule(Session s)
    {
        var bm = Enter(s, 1);
        // The boost state is switched by invoking the manager's notify delegate directly.
        var notify = Singleton<UpAttackDataMgr>.Instance.OnUpAttackStateNotify;
        notify(true);
        // A second true must not scale again: Hurt stays 15.
        notify(true);
        Assert.All(bm.GetCurSceneCannons().OfType<NoMoveSpineCannonEntity>(), c => Assert.Equal(15, c.Hurt));  // Atk 10 x AttackUp 150%
        // Switching the boost off puts Hurt back to the base Atk of 10.
        notify(false);
        Assert.All(bm.GetCurSceneCannons().OfType<NoMoveSpineCannonEntity>(), c => Assert.Equal(10, c.Hurt));
    }
}
