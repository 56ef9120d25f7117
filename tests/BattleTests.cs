/*
 * Plays the battle screen end to end through GameSession's console commands. Each test enters a
 * battle with its own account, drives it by clicks and waits on the HUD, and checks both the
 * printed UI text and PlayerDatas members read by reflection. TapUntil is the shared driver: it
 * taps attack until a PlayerDatas condition holds and gathers the popup tips on the way, so later
 * asserts can search them for drop or reward messages. Saves and Chest serve the save-file and
 * chest flows. The save test reuses one server and data folder across three sessions so state
 * carries over.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>J4 battle, J5 three-select, J12 hurt log, J14 wandering chest, J15 save and offline, J16 ads: played from the HUD.</summary>
public class BattleTests
{
    /// <summary>
    /// Prefix for HUD object paths, so that a name such as Button2, which other views also use,
    /// resolves to the HUD's own child.
    /// </summary>
    const string Hud = "UIBattleView(Clone)/";

    /// <summary>
    /// Convert.ToInt32 turns a null member into 0, so a missing value reads as 0 rather than
    /// failing here.
    /// </summary>
    static int Int(string pdPath) { return Convert.ToInt32(GameSession.Pd(pdPath)); }

    /// <summary>Taps `attack` every 0.6 s until done holds; returns the tips and damage numbers shown meanwhile and 2 s after.</summary>
    static string TapUntil(GameSession game, Func<bool> done, int taps = 150)
    {
        var seen = new StringBuilder();
        // The condition is checked before each tap, so if it already holds no tap is made and only
        // the trailing waits run.
        for (int i = 0; !done(); i++)
        {
            // With the default 150 taps at 0.6 s each, the test gives up after 90 s of game time.
            Assert.True(i < taps, "still not there after " + taps + " taps");
            game.Do("click " + Hud + "attack");
            game.Do("wait 0.6");
            // Both popup views are read after every tap, so a tip shown partway through the loop
            // is in the result even if it is gone by the end.
            seen.Append(game.Do("show UIPopupTextView(Clone)")).Append(game.Do("show UIPopupHurtView(Clone)"));
        }
        // Four more half-second waits (2 s in all) catch tips that come just after the condition
        // turns true, such as the drops after a boss falls.
        for (int i = 0; i < 4; i++) seen.Append(game.Do("wait 0.5")).Append(game.Do("show UIPopupTextView(Clone)"));
        return seen.ToString();
    }

    [Fact]
    public void J4_WavesPayGoldTheBossTimesOutStepsBackAndFallsWithDrops()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("battle04");
            // a bonus that cuts the boss's HP by half (property 208), added as the game adds a bond's or treasure's
            object battle = GameSession.Get("HotfixScript.Runtime.BattleRuntime", "Instance");
            // The property string goes through the game's own ProxyConfigData.ParseProperty, so it
            // is parsed the same way as config data.
            RuleTests.Call(battle, "AddCalcPropertyUnitValue", Enum.ToObject(RuleTests.T("HotfixScript.PropertyUnitType"), 0),
                RuleTests.Call(RuleTests.T("HotfixScript.ProxyConfigData"), "ParseProperty", "208=5E+01"), true);
            // The ratio of the current max HP to the boss's max HP; the asserts below expect 0.5
            // whenever the boss is up.
            Func<double> bossHpCut = () => GameSession.Num(GameSession.Walk(battle, battle.GetType(), "levelRuntime.maxHp"))
                / GameSession.Num(GameSession.Walk(battle, battle.GetType(), "levelRuntime.maxBossHp"));
            // A fresh account starts with 0 gold, on level 1 of 5, at player level 1.
            Assert.Equal("0|1/5|1", game.Text(Hud + "Text_Money") + "|" + game.Text(Hud + "Text_Level") + "|" + game.Text(Hud + "Text_PlayerLevel"));
            Assert.Contains("主角的", game.Text(Hud + "TextHelpDesc"));
            // the menu: buttons 1-4 swap the panel below, 5, the hurt log and (with a card) the three-select open on top
            string last = "UIMainPlayerView";
            // Order matters: last holds the previous view's name, so each step can check whether
            // the new panel replaced it or opened over it.
            foreach (var bv in new[] { "Button2 UISummonerView", "Button3 UIShopView", "Button4 UIWarehouseView", "Button1 UIMainPlayerView", "Button5 UISystemView", "button_hurtLog UIHurtLogView" })
            {
                string[] b = bv.Split(' ');
                game.Do("click " + Hud + b[0]);
                string screen = game.Do("show");
                Assert.Contains(b[1] + "(Clone)", screen);
                // For Button5 and the hurt log the previous panel must still be listed; for
                // buttons 1-4 it must be gone.
                Assert.Equal(b[0] == "Button5" || b[0] == "button_hurtLog", screen.Contains(last + "(Clone)"));
                last = b[1];
            }
            game.Do("click UIHurtLogView(Clone)/ImageMask");
            game.Do("click UISystemView(Clone)/ImageMask");
            // each panel's help text is about that panel
            foreach (var ph in new[] { "UIMainPlayerView(Clone)/Button2 技能", "UIMainPlayerView(Clone)/Button3 装备", "UIMainPlayerView(Clone)/Button1 主角的",
                Hud + "Button2 召唤师的", Hud + "Button1 主角的" })
            {
                // Each entry is split at its only space into the path to click and a fragment the
                // help text must contain.
                game.Do("click " + ph.Split(' ')[0]);
                Assert.Contains(ph.Split(' ')[1], game.Text(Hud + "TextHelpDesc"));
            }
            game.Do("click " + Hud + "button_three");
            // No card has been earned yet, so the button opens nothing.
            Assert.DoesNotContain("UIThreeSelectView", game.Do("show"));
            // a tap on a monster shows what it is
            foreach (Match unit in Regex.Matches(game.Do("show RolePoolFree"), @"role_control\(Clone\)(#\d+)?$", RegexOptions.Multiline))
                if (!game.Do("show " + Hud + "MonsterWin").Contains("TextHP")) game.Do("click " + unit.Value);
            Assert.Contains("TextHP text=\"血量：", game.Do("show " + Hud + "MonsterWin"));
            game.Do("click MonsterWin/ImageMask");
            Assert.DoesNotContain("MonsterWin", game.Do("show " + Hud));

            // four waves, each paying gold, then the boss with its timer
            double gold = 0;
            // wave runs from 1 to 4. bossClampIndex passing wave marks that wave as cleared, and
            // each clear must raise gold above the last reading.
            for (int wave = 1; wave < 5; wave++)
            {
                string seen = TapUntil(game, () => Int("battlePro.bossClampIndex") > wave);
                // At least one colored PopupItem must have appeared while the wave was fought.
                Assert.Matches("PopupItem\\(Clone\\)(#\\d+)? text=\"<color=#", seen);
                Assert.True(GameSession.Num(GameSession.Pd("Gold")) > gold);
                gold = GameSession.Num(GameSession.Pd("Gold"));
                // The HUD money text must match the string form of PlayerDatas Gold exactly.
                Assert.Equal(GameSession.Pd("Gold").ToString(), game.Text(Hud + "Text_Money"));
            }
            Assert.True((bool)GameSession.Pd("battlePro.isBossLevel"));
            Assert.Equal("5/5|守关\nBOSS", game.Text(Hud + "Text_Level") + "|" + game.Text("TextBtBOSS"));
            Assert.Equal(0.5, bossHpCut(), 3);
            // TextCD ends in "s"; that is trimmed and the rest is parsed with the invariant
            // culture, so a value such as 27.5 reads the same in any locale.
            double left = double.Parse(game.Text(Hud + "TextCD").TrimEnd('s'), CultureInfo.InvariantCulture);
            // Part of the timer has already run while the last wave fell, so anything from 25 to
            // 30 is accepted.
            Assert.InRange(left, 25, 30);
            // untouched for 30 s the boss wins: one level back, the button offers a new try
            int level = Int("CurrLevelId");
            // Waiting one second short of the timer must leave the level unchanged; the next 1.5 s
            // crosses the deadline.
            game.Do("wait " + (left - 1).ToString(CultureInfo.InvariantCulture));
            Assert.Equal(level, Int("CurrLevelId"));
            game.Do("wait 1.5");
            Assert.Contains("挑战失败", game.Do("show UIPopupTextView(Clone)"));
            Assert.Equal(level - 1, Int("CurrLevelId"));
            // the boss comes back with the cut taken once
            Assert.Equal(0.5, bossHpCut(), 3);
            // While the boss waits for a new try, the timer text is empty.
            Assert.Equal("挑战\nBOSS|", game.Text("TextBtBOSS") + "|" + game.Text(Hud + "TextCD"));
            game.Do("click " + Hud + "ButtonBOSS");
            Assert.Equal(level, Int("CurrLevelId"));
            Assert.Equal("守关\nBOSS", game.Text("TextBtBOSS"));
            // felled in time: next boss tier, a three-select card, and a drop for each drop tip
            string won = TapUntil(game, () => Int("battlePro.levelBossNum") == 2);
            Assert.Contains("获得三选一卡", won);
            // Player level rises to 2, the counter restarts at 1/5, and one summon card is
            // waiting.
            Assert.Equal("2|1/5|剩余召唤：1", game.Text(Hud + "Text_PlayerLevel") + "|" + game.Text(Hud + "Text_Level") + "|" + game.Text("TextThree"));
            // Each bag holds one entry exactly when its tip was seen, so the test passes whether
            // or not that drop happened.
            Assert.Equal(won.Contains("获得消耗品"), GameSession.Count("battleBag.items") == 1);
            Assert.Equal(won.Contains("获得装备"), GameSession.Count("battleBag.equips") == 1);
        }
    }

    /// <summary>
    /// Looks up a summoner config by id through SummonedConfigCategory.Instance.Get and returns its
    /// name. The test compares it with the name shown on the picked card.
    /// </summary>
    static string SummonerName(int configId)
    {
        object category = GameSession.Get("DataConfig.SummonedConfigCategory", "Instance");
        object config = category.GetType().GetMethod("Get").Invoke(category, new object[] { configId });
        return (string)GameSession.Walk(config, config.GetType(), "name");
    }

    [Fact]
    public void J5_EachBossGivesACardUpToTheCapAndAPickAddsThatSummoner()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("battle05");
            // Going from 1 to 7 fells six bosses, one more than the cap of five cards.
            TapUntil(game, () => Int("battlePro.levelBossNum") == 7);
            Assert.Equal(5, GameSession.Count("battlePro.threeDrops"));
            Assert.Equal("<color=#FEFF00>已达上限：5</color>", game.Text("TextThree"));
            // the mask closes the choice and keeps the card
            game.Do("click " + Hud + "button_three");
            game.Do("click UIThreeSelectView(Clone)/ImageMask");
            Assert.Equal(5, GameSession.Count("battlePro.threeDrops"));
            // left is the number of cards remaining after this pick, so five picks take it from 4
            // down to 0.
            for (int left = 4; left >= 0; left--)
            {
                game.Do("click " + Hud + "button_three");
                // The name is the first colored span at the start of the second choice's
                // description.
                string name = Regex.Match(game.Text("select2/Text_desc2"), "^<color=[^>]+>(.+?)</color>").Groups[1].Value;
                game.Do("click select2");
                // Summoneds grows by one per pick, so the pick made at left = 4 sits at index 0
                // and the one at left = 0 at index 4.
                object pick = ((Array)GameSession.Pd("battlePro.summoneds")).GetValue(4 - left);
                Assert.Equal(name, SummonerName((int)GameSession.Walk(pick, pick.GetType(), "configId")));
                Assert.Equal(left, GameSession.Count("battlePro.threeDrops"));
                Assert.Equal("剩余召唤：" + left, game.Text("TextThree"));
                // the choice stays up for the next card
                Assert.Equal(left > 0, game.Do("show").Contains("UIThreeSelectView(Clone)/select1"));
                game.Do("click UIThreeSelectView(Clone)/ImageMask");
            }
        }
    }

    [Fact]
    public void J12_HurtLogListsEachUnitsDamageLargestFirst()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("battle12");
            game.Redeem("HELLO2026"); // 1000 gold
            game.Redeem("SHOPHERO"); // three summoners
            // unlock the second formation and put a summoner on it
            game.Do("click " + Hud + "Button2");
            game.Do("click UISummonerView(Clone)/Button2");
            // Item #2 is the second formation; clicking it spends the redeemed gold to unlock it.
            game.Do("click FormatView/Scroll View/Content/Item(Clone)#2/Button");
            game.Do("click UISummonerView(Clone)/Button3");
            game.Do("click BarracksView/Scroll View/Content/Item(Clone)/Button");
            // it fights by itself: waves fall without a tap
            int level = Int("CurrLevelId");
            // Ten seconds with no tap must still raise the level.
            game.Do("wait 10");
            Assert.True(Int("CurrLevelId") > level);
            game.Do("click " + Hud + "button_hurtLog");
            double[] hurts = null;
            // Stops once both rows show damage above 0, or after 20 rounds.
            for (int i = 0; i < 20 && (hurts == null || hurts.Contains(0)); i++)
            {
                game.Do("click " + Hud + "attack");
                game.Do("wait 0.6");
                string log = game.Do("show UIHurtLogView(Clone)");
                // Group 2 is the unit label and group 3 its damage; only the first and second rows
                // are matched.
                var rows = Regex.Matches(log, "Item\\(Clone\\)(#2)?/Text text=\"<color=#E9FF00>(.+): ([\\d.]+)</color>\"");
                Assert.Equal(2, rows.Count);
                Assert.Single(rows.Cast<Match>(), r => r.Groups[2].Value == "主角(<color=green>阵1</color>)");
                // The summoner on place 2 may be any one of three names.
                Assert.Single(rows.Cast<Match>(), r => Regex.IsMatch(r.Groups[2].Value, "^(剑士|弓手|骑士)\\(<color=green>阵2</color>\\)$"));
                hurts = rows.Cast<Match>().Select(r => double.Parse(r.Groups[3].Value, CultureInfo.InvariantCulture)).ToArray();
            }
            Assert.DoesNotContain(0, hurts);
            // Rows are compared in listed order, so the first damage must not be below the second.
            Assert.True(hurts[0] >= hurts[1]);
            game.Do("click UIHurtLogView(Clone)/ImageMask");
            Assert.DoesNotContain("UIHurtLogView", game.Do("show"));
        }
    }

    /// <summary>Drops the save file, runs the command and tells whether the game wrote the save again (a worker thread writes it) within 2 s.</summary>
    static bool Saves(GameSession game, string command)
    {
        // Only the *.xml saves are removed, so any file found afterwards was written after the
        // command.
        foreach (string file in Directory.GetFiles(game.dataDir, "*.xml")) File.Delete(file);
        game.Do(command);
        // 40 polls 50 ms apart make the 2 s window; the sleep sits in the loop's increment, so it
        // runs only after a failed check.
        for (int i = 0; i < 40; i++, Thread.Sleep(50))
            if (Directory.GetFiles(game.dataDir, "*.xml").Length > 0) return true;
        return false;
    }

    /// <summary>Waits for the wandering chest (one a minute) and opens its window; returns the gold it offers.</summary>
    static double Chest(GameSession game)
    {
        // 55 s in, no chest may be up yet; then up to ten 1 s waits give it time to appear.
        game.Do("wait 55");
        Assert.DoesNotContain("baoxiang", game.Do("show UILineBaoxiangView(Clone)"));
        for (int i = 0; i < 10 && !game.Do("show UILineBaoxiangView(Clone)").Contains("baoxiang"); i++) game.Do("wait 1");
        game.Do("click UILineBaoxiangView(Clone)/baoxiang(Clone)");
        // The window must show the catch prompt, with its stated 30% chance of failure.
        Assert.Equal("抓住它？<size=28>30%概率失败</size>", game.Text("SelectBaoxiangWin/TextDesc1"));
        // TextGold is a string, so Num parses it in the saved big-number form.
        return GameSession.Num(game.Text("SelectBaoxiangWin/TextGold"));
    }

    [Fact]
    public void J14_TheWanderingChestIsCaughtOrSlipsAwayAndComesBack()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("battle14");
            // Two rounds show the chest comes back after the first one is dealt with.
            for (int i = 0; i < 2; i++)
            {
                double gold = GameSession.Num(GameSession.Pd("Gold")), offer = Chest(game);
                Assert.True(offer > 0);
                game.Do("click SelectBaoxiangWin/Button1");
                string tip = game.Do("show UIPopupTextView(Clone)");
                // Exactly one of the two tips, success or failure, must appear.
                Assert.NotEqual(tip.Contains("抓取成功"), tip.Contains("失败了，手一滑它就跑了"));
                // Gold must rise by the offer on success and stay unchanged on failure, within 0.1
                // to allow for float rounding.
                Assert.InRange(GameSession.Num(GameSession.Pd("Gold")) - gold - (tip.Contains("抓取成功") ? offer : 0), -0.1, 0.1);
                Assert.DoesNotContain("baoxiang", game.Do("show UILineBaoxiangView(Clone)"));
            }
        }
    }

    [Fact]
    public void J16_AnAdWatchedToTheEndPaysTheChestThreeTimesOver()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("battle16");
            double gold = GameSession.Num(GameSession.Pd("Gold")), offer = Chest(game);
            // the ad plays to its end: the reward is paid and saved at once
            Assert.True(Saves(game, "click SelectBaoxiangWin/Button2"));
            Assert.Contains("<color=green>领取成功</color>", game.Do("show UIPopupTextView(Clone)"));
            // Gold must rise by three times the offer, within 0.2.
            Assert.InRange(GameSession.Num(GameSession.Pd("Gold")) - gold - 3 * offer, -0.2, 0.2);
            Assert.DoesNotContain("SelectBaoxiangWin", game.Do("show UILineBaoxiangView(Clone)"));
        }
    }

    [Fact]
    public void J15_SavedEvery20sAndOnQuitLoadedAtTheNextLoginWithOfflineGoldAndDispatch()
    {
        // These are kept outside the first session so the later sessions reuse the same server and
        // save folders.
        string serverDir, dataDir, gold;
        using (var game = new GameSession())
        {
            serverDir = game.serverDir;
            dataDir = game.dataDir;
            game.EnterBattle("battle15");
            game.Redeem("SHOPHERO");
            // Opens the shop's Button4 panel and sends the first barracks summoner out from
            // xunbaoView.
            foreach (string command in new[] { "click " + Hud + "Button3", "click UIShopView(Clone)/Button4", "click xunbaoView/Button", "click BarracksView/Scroll View/Content/Item(Clone)/Button" })
                game.Do(command);
            Assert.Equal(1, GameSession.Count("paiqianBag.paiqians"));
            TapUntil(game, () => Int("CurrLevelId") == 3);
            // A wait past 20 s must set off the timed save.
            Assert.True(Saves(game, "wait 21"));
            // what comes after the timed save is kept by the save on quit
            TapUntil(game, () => Int("CurrLevelId") == 4);
            // Gold is kept in the same string form the HUD shows, so it can be compared after the
            // restart.
            gold = GameSession.Pd("Gold").ToString();
        }
        // The saved time is shifted back an hour while no game is running.
        GameSession.BackDate(dataDir, TimeSpan.FromHours(1));
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.LogInAgain();
            Assert.Equal(4, Int("CurrLevelId"));
            Assert.Equal(gold + "|4/5", game.Text(Hud + "Text_Money") + "|" + game.Text(Hud + "Text_Level"));
            // an hour away: the level's gold once for each ten minutes, and the dispatch went on
            Assert.InRange(GameSession.Num(GameSession.Pd("playerPro.offlineGold")) / GameSession.Num(GameSession.Pd("LevelAddGold")), 5.99, 6.01);
            object task = ((Array)GameSession.Pd("paiqianBag.paiqians")).GetValue(0);
            Assert.NotEmpty((Array)GameSession.Walk(task, task.GetType(), "awards"));
            // a buff of two layers (力量, +20% a layer) is saved with both
            game.Redeem("SHOPBAG");
            game.Do("click " + Hud + "Button4");
            // Two rounds of the same pair of clicks stack two layers: 2 × 20% = 40%.
            for (int i = 0; i < 2; i++)
                foreach (string command in new[] { "click midianView/Scroll View/Content/Item(Clone)/Button", "click midianView/SummonerWin/ButtonSell" })
                    game.Do(command);
            game.Do("click " + Hud + "Button1");
            Assert.Equal("点击加成：40%", game.Text("propertyView/TextSecoAttack"));
        }
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.LogInAgain();
            // The third session shows that both layers survived the save on quit.
            Assert.Equal("点击加成：40%", game.Text("propertyView/TextSecoAttack"));
            // After 61 s the buff has run out and the bonus reads 0%.
            game.Do("wait 61");
            Assert.Equal("点击加成：0%", game.Text("propertyView/TextSecoAttack"));
        }
    }

    [Fact]
    public void Reset_AfterACloudDownloadTheBattleStartsAgainFromTheSave()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("battle99");
            TapUntil(game, () => Int("CurrLevelId") == 3);
            // Opens the system menu's Button3 panel, uploads the save at level 3 and confirms it.
            foreach (string command in new[] { "click " + Hud + "Button5", "click UISystemView(Clone)/Button3", "click Button_saveData", "click ButtonOK", "wait 1" })
                game.Do(command);
            TapUntil(game, () => Int("CurrLevelId") == 4);
            // The runtime is held so the test can tell that the download replaced it.
            object battle = GameSession.Get("HotfixScript.Runtime.BattleRuntime", "Instance");
            foreach (string command in new[] { "click Button_downData", "click ButtonOK", "wait 2" })
                game.Do(command);
            Assert.NotSame(battle, GameSession.Get("HotfixScript.Runtime.BattleRuntime", "Instance"));
            // The download restores the level-3 save, not the level 4 reached after it.
            Assert.Equal("3/5", game.Text(Hud + "Text_Level"));
            Assert.Contains("role_control(Clone)", game.Do("show RolePoolFree"));
            // The restarted battle must keep playing up to level 5.
            TapUntil(game, () => Int("CurrLevelId") == 5);
            Assert.Equal("5/5", game.Text(Hud + "Text_Level"));
        }
    }
}
