/*
 * Drives shop, warehouse, dispatch and guide features through a GameSession by sending click, show
 * and wait commands, then checks printed UI lines, collected tips and player data read by path
 * through GameSession.Pd and Count. CatchTips uses reflection on the hotfix assembly to register a
 * list's Add method as the handler for event 8, so every tip raised after that call is collected
 * in order. Move shifts a stored int clock, and the "wait" that follows lets the game react to it.
 * The last two tests run two sessions on the same server and data directories, so the second
 * session logs in again and sees what the first one stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>J8 warehouse, J9 shop (chests, soul shop, exchange, dispatch) and J13 guide, played from the HUD.</summary>
public class ShopTests
{
    /// <summary>Runs the commands; returns what the last one printed.</summary>
    static string Do(GameSession game, params string[] commands)
    {
        // Only the last command's output is kept, so a "show" must be the final command when its
        // text is asserted; with no commands the result is "".
        string output = "";
        foreach (string command in commands) output = game.Do(command);
        return output;
    }

    /// <summary>Catches every tip the game raises (event 8 with a text), as the popup view hears them.</summary>
    static List<string> CatchTips()
    {
        var tips = new List<string>();
        // The generic definition is looked up by its arity name and closed over string, so the
        // delegate built below has the exact type AddEvent<string> expects.
        Type es = GameSession.Hotfix.GetType("HotfixScript.EventSystem", true);
        Type ev = GameSession.Hotfix.GetType("HotfixScript.Event`1", true).MakeGenericType(typeof(string));
        // Picks the AddEvent overload with one generic parameter and closes it over string.
        MethodInfo add = es.GetMethods().First(m => m.Name == "AddEvent" && m.GetGenericArguments().Length == 1).MakeGenericMethod(typeof(string));
        // CreateDelegate binds List<string>.Add to this tips instance, and Instance is a static
        // property, so it is read with a null target.
        add.Invoke(es.GetProperty("Instance").GetValue(null), new object[] { 8, Delegate.CreateDelegate(ev, tips, "Add") });
        return tips;
    }

    /// <summary>
    /// GetField(name) without binding flags finds public fields only, so a private field or a
    /// property gives null and GetValue throws.
    /// </summary>
    static object Field(object data, string name) { return data.GetType().GetField(name).GetValue(data); }

    /// <summary>Sum of the counts of the bag items of one type (1 consumables, 2 skill books).</summary>
    static int Items(int type)
    {
        // Counts are summed across stacks, so two type-1 stacks of 2 and 1 give 3.
        return ((Array)GameSession.Pd("battleBag.items")).Cast<object>().Where(i => (int)Field(i, "type") == type).Sum(i => (int)Field(i, "count"));
    }

    /// <summary>Time passes: moves an int clock of the game's data by some seconds.</summary>
    static void Move(object data, string field, int seconds)
    {
        // The field must hold an int because of the unboxing cast; a negative number of seconds
        // moves the clock into the past.
        data.GetType().GetField(field).SetValue(data, (int)Field(data, field) + seconds);
    }

    [Fact]
    public void J8_WarehouseItemsBuffsBondsAndTreasures()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("shop08", "secret08");
            // Registered after EnterBattle, so tips raised while entering are not collected.
            var tips = CatchTips();
            game.Redeem("SHOPBAG"); // 100 soul, 力量药水 x2, 自动战斗卷轴 x1
            string bag = Do(game, "click UIBattleView(Clone)/Button4", "show midianView/Scroll View");
            Assert.Contains("Item(Clone)/TextCount text=\"2\"", bag);
            // The "#2" suffix names the second sibling row with the same name.
            Assert.Contains("Item(Clone)#2/TextCount text=\"1\"", bag);
            // bonds filter: only the scrolls; using one shows its buff in the HUD
            Assert.DoesNotContain("Item(Clone)#2", Do(game, "click midianView/ButtonFetters", "click FettersWin/Scroll View/Content/Item(Clone)#2/Button",
                "show midianView/Scroll View"));
            Assert.Contains("自动战斗卷轴", Do(game, "click midianView/Scroll View/Content/Item(Clone)/Button", "show midianView/SummonerWin"));
            Do(game, "click midianView/SummonerWin/ButtonSell", "wait 1");
            Assert.Contains("TextName text=\"自动战斗*1\"", game.Do("show UIBattleView(Clone)/ScrollViewBuff"));
            // Using the only scroll leaves a single entry in battleBag.items, the potion stack.
            Assert.Equal(1, GameSession.Count("battleBag.items"));
            // the item bag tab lists the bag too; a row's detail uses one
            Assert.Contains("Item(Clone)/TextCount text=\"2\"", Do(game, "click UIWarehouseView(Clone)/Button2", "show bagView/Scroll View"));
            Assert.Contains("力量药水", Do(game, "click bagView/Scroll View/Content/Item(Clone)/Button", "show bagView/SummonerWin"));
            Do(game, "click bagView/SummonerWin/ButtonSell", "wait 1");
            Assert.Contains("TextName text=\"力量*1\"", game.Do("show UIBattleView(Clone)/ScrollViewBuff"));
            // The potion stack drops from 2 to 1.
            Assert.Contains("Item(Clone)/TextCount text=\"1\"", game.Do("show bagView/Scroll View"));
            // treasures: digs cost 10, 20 and 40 soul; the fourth (80) is refused
            game.Do("click UIWarehouseView(Clone)/Button1");
            // The digs spend 10 + 20 + 40 = 70 of the 100 soul, leaving 30, so the fourth dig at
            // 80 is refused.
            for (int i = 0; i < 4; i++) game.Do("click findtreasure/Button");
            Assert.Contains("魂石不足", tips);
            Assert.Equal(3, GameSession.Count("treasureBag.treasures"));
            Assert.Contains("Text_Desc1 text=\"当前魂石：30\"", game.Do("show findtreasure"));
            // The upgrade price is read from the row instead of being fixed; splitting on the
            // quote takes the attribute value, so for TextCost text="15" element 1 is "15".
            int left = 30 - int.Parse(game.Do("show TreasureView/Scroll View/Content/Item(Clone)/TextCost").Split('"')[1]);
            Assert.Contains("TextLevel text=\"Lv.2\"", Do(game, "click TreasureView/Scroll View/Content/Item(Clone)/Button", "show TreasureView/Scroll View/Content/Item(Clone)"));
            Assert.Contains("当前魂石：" + left + "\"", game.Do("show findtreasure"));
            // selling the first find (10 soul) pays back 80%
            Do(game, "click TreasureView/Scroll View/Content/Item(Clone)#3/Image", "click TreasureWin/ButtonSell");
            // Eighty percent of the 10 soul paid for the first find is 8.
            Assert.Contains("<color=green>获得魂石：+8</color>", tips);
            Assert.Contains("当前魂石：" + (left + 8) + "\"", game.Do("show findtreasure"));
            Assert.Equal(2, GameSession.Count("treasureBag.treasures"));
            // with more soul every treasure is found: none left to dig
            game.Redeem("SHOPSOUL");
            // Two more digs bring the bag to 4 treasures; once every treasure is found, the dig
            // button is no longer shown.
            string dig = Do(game, "click findtreasure/Button", "click findtreasure/Button", "show findtreasure");
            Assert.Equal(4, GameSession.Count("treasureBag.treasures"));
            Assert.Contains("恭喜你已经发掘了所有宝藏", dig);
            Assert.DoesNotContain("findtreasure/Button", dig);
            // closing the dig panel plays its closing animation, then hides it
            game.Do("click UIWarehouseView(Clone)/Button4");
            var anim = UnityEngine.GameObject.Find("UIWarehouseView(Clone)/xunbaoView/Image").GetComponent<UnityEngine.Animator>();
            // Reads the Animator's non-public stateName field to see which state was played last.
            Assert.Equal("JuanzhouToRight1", typeof(UnityEngine.Animator).GetField("stateName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(anim));
            Assert.DoesNotContain("xunbaoView", Do(game, "wait 0.5", "show UIWarehouseView(Clone)"));
        }
    }

    [Fact]
    public void J9_ShopChestsSoulShopAndExchange()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("shop09", "secret09");
            var tips = CatchTips();
            game.Do("click UIBattleView(Clone)/Button3");
            // Baselines are taken before any chest is opened, so the later counts are checked
            // relative to them.
            int equips = GameSession.Count("battleBag.equips"), potions = Items(1);
            // the big chest after its ad: 50 diamonds, 2 equipments, 1 summoner; then 20 minutes to wait
            Assert.Contains("TextSoul text=\"随机装备：2个\"", Do(game, "click baoxiang3", "show chestWin"));
            Do(game, "click chestWin/Button", "wait 1");
            Assert.Equal(50, GameSession.Pd("playerPro.money"));
            Assert.Equal(equips + 2, GameSession.Count("battleBag.equips"));
            Assert.Equal(1, GameSession.Count("battlePro.summoneds"));
            // The pattern accepts 20:00 or 19:5x, because a few seconds may pass before the
            // "show".
            Assert.Matches("TextCD3 text=\"00:(20:00|19:5\\d)\"", game.Do("show baoxiang3"));
            Assert.DoesNotContain("chestWin", Do(game, "click baoxiang3", "show BaoxiangView"));
            Assert.Contains("这不可以急的哦，耐心等待吧!", tips);
            // potion pack: its potion and 2 random ones; equipment bag: 20 more places
            Assert.DoesNotContain("TextSoul", Do(game, "click baoxiang9", "show chestWin"));
            // Opens the potion pack and then the equipment bag, each through its confirm button,
            // waiting a second after each.
            Do(game, "click chestWin/Button", "wait 1", "click baoxiang12", "click chestWin/Button", "wait 1");
            Assert.Equal(potions + 3, Items(1));
            // With 20 more places, the equipment cap reads 40.
            Assert.Equal(40, GameSession.Pd("battleBag.equipMaxNum"));
            // exchange: 1 free, 2 after an ad, then none today
            game.Do("click UIShopView(Clone)/Button2");
            // Four clicks against three daily uses, so the last one is refused; starting from 50
            // diamonds, the three exchanges bring the total to 80, so each adds 10.
            for (int i = 0; i < 4; i++) Do(game, "click DuiHuanView/ButtonFree2", "wait 0.5");
            Assert.Contains("今日次数已用完", tips);
            Assert.Equal(80, GameSession.Pd("playerPro.money"));
            Assert.Contains("TextDaily2 text=\"（今日可用0/3）\"", game.Do("show DuiHuanView"));
            // soul shop: a summoner with stars, bought once only
            int price = int.Parse(Do(game, "click Item_1/Button", "show SummonerWin/TextMoney").Split('"')[1]);
            // The second purchase of the same offer must change nothing: money drops by one price
            // and one summoner is added.
            Do(game, "click SummonerWin/ButtonBuy", "click Item_1/Button", "click SummonerWin/ButtonBuy");
            Assert.Equal(80 - price, GameSession.Pd("playerPro.money"));
            Assert.Equal(2, GameSession.Count("battlePro.summoneds"));
            Assert.Contains("Item_1/ImageBuy_1", game.Do("show Item_1"));
            // forced refresh through the confirm dialog (9) costs 20 diamonds; then too few for the dearest
            Assert.Contains("立即刷新需要消耗20钻石，确定吗？", Do(game, "click SoulView/Button", "show UIComfigCanelView(Clone)"));
            game.Do("click ButtonOK");
            // The refresh costs 20, so 80 − price − 20 gives 60 − price.
            Assert.Equal(60 - price, GameSession.Pd("playerPro.money"));
            Assert.DoesNotContain("ImageBuy_1", game.Do("show Item_1"));
            Do(game, "click Item_4/Button", "click SummonerWin/ButtonBuy");
            Assert.Contains("钻石不足", tips);
            Assert.Equal(2, GameSession.Count("battlePro.summoneds"));
            // the third tab: the bond choice
            Do(game, "click UIShopView(Clone)/Button3", "click FuncView/FettersWin/Scroll View/Content/Item(Clone)#2/Button");
            // Choosing the second bond row stores 2 in the first slot of upFormatSets.
            Assert.Equal(2, ((int[])GameSession.Pd("playerPro.upFormatSets"))[0]);
        }
    }

    [Fact]
    public void J9_DispatchCapCollectRecallAndSkillBook()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("shop19", "secret19");
            var tips = CatchTips();
            game.Redeem("SHOPHERO"); // 剑士 1 star, 弓手 1 star, 骑士 2 stars
            Do(game, "click UIBattleView(Clone)/Button3", "click UIShopView(Clone)/Button4");
            // Three dispatch attempts against a cap of two; the third raises the cap tip.
            for (int i = 0; i < 3; i++) Do(game, "click xunbaoView/Button", "click BarracksView/Scroll View/Content/Item(Clone)/Button");
            Assert.Contains("已达到最大派遣数量", tips);
            Assert.Equal(2, GameSession.Count("paiqianBag.paiqians"));
            // time passes: the first task (an hour long) is over, the second half way; one award a minute
            var tasks = (Array)GameSession.Pd("paiqianBag.paiqians");
            // For i = 0 both clocks move back 3600 s, so an hour-long task that started now is
            // finished; for i = 1 they move back 1800 s, leaving that task half done.
            for (int i = 0; i < 2; i++) { Move(tasks.GetValue(i), "startTime", -3600 + 1800 * i); Move(tasks.GetValue(i), "endTime", -3600 + 1800 * i); }
            game.Do("wait 1.5");
            // One award a minute over 60 minutes gives 60 awards.
            Assert.Equal(60, ((Array)Field(tasks.GetValue(0), "awards")).Length);
            string info = Do(game, "click xunbaoView/Scroll View/Content/Item(Clone)/Button", "show xunbaoInfoView");
            Assert.Contains("TextCD text=\"已完成\"", info);
            Assert.Contains("Content/Item(Clone)#2/TextName", info);
            // One-key collect takes only the finished task, so one dispatch remains.
            game.Do("click ButtonOnekey");
            Assert.Equal(1, GameSession.Count("paiqianBag.paiqians"));
            int got = Items(1) + Items(2) + GameSession.Count("battleBag.equips");
            // got adds both item types and the equipment count, and the check requires at least
            // 40.
            Assert.True(got >= 40);
            // recall the other, unfinished one: cancel keeps it, OK collects and ends it
            Assert.DoesNotContain("已完成", Do(game, "click xunbaoView/Scroll View/Content/Item(Clone)/Button", "show xunbaoInfoView/TextCD"));
            Assert.Contains("确定召回吗？", Do(game, "click ButtonZhaohui", "show UIComfigCanelView(Clone)"));
            // Cancelling the recall dialog leaves the task in place.
            game.Do("click ButtonCanel");
            Assert.Equal(1, GameSession.Count("paiqianBag.paiqians"));
            Do(game, "click ButtonZhaohui", "click ButtonOK");
            Assert.Equal(0, GameSession.Count("paiqianBag.paiqians"));
            // Recalling with OK collects the partial awards, so the total grows.
            Assert.True(Items(1) + Items(2) + GameSession.Count("battleBag.equips") > got);
            // a skill book from the awards, used in the warehouse's secret-book tab
            int books = Items(2);
            // ImageMenu2 switches the warehouse to the skill-book tab, where the first row's book
            // is used.
            Do(game, "click UIBattleView(Clone)/Button4", "click midianView/ImageMenu2", "click midianView/Scroll View/Content/Item(Clone)/Button",
                "click midianView/SummonerWin/ButtonSell");
            Assert.Equal(books - 1, Items(2));
            // Passes when at least one skill's configId differs from its sourceConfigId.
            Assert.Contains(((Array)GameSession.Pd("battleBag.skills")).Cast<object>(), s => (int)Field(s, "configId") != (int)Field(s, "sourceConfigId"));
        }
    }

    [Fact]
    public void Shop_NewDayAndRefreshTimeRenewTheOffers()
    {
        // Both sessions share these directories, so the second session reloads what the first one
        // stored.
        string serverDir = GameSession.NewDir(), dataDir = GameSession.NewDir();
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.EnterBattle("shop29", "secret29");
            Do(game, "click UIBattleView(Clone)/Button3", "click UIShopView(Clone)/Button2");
            for (int i = 0; i < 3; i++) Do(game, "click DuiHuanView/ButtonFree2", "wait 0.5");
            // After the three free exchanges, the ad image takes the button's place.
            Assert.Contains("DuiHuanView/ImageAd2", game.Do("show DuiHuanView"));
            Assert.Contains("Item_1/ImageBuy_1", Do(game, "click Item_1/Button", "click SummonerWin/ButtonBuy", "show Item_1"));
            // the refresh time comes: new offers, the next ones an hour later
            Move(GameSession.Pd("soulShopAdPro"), "nextRefshTime", (int)GameSession.Pd("playerPro.totalSeco") - (int)GameSession.Pd("soulShopAdPro.nextRefshTime"));
            game.Do("wait 1.5");
            Assert.DoesNotContain("ImageBuy_1", game.Do("show Item_1"));
            // In the regex, \\n matches a literal backslash followed by n in the printed text.
            Assert.Matches("下次刷新时间：\\\\n(01:00:00|00:59:5\\d)", game.Do("show TextNextRefshTime"));
            // the exchanges were used yesterday
            object exchange = GameSession.Pd("duihuanAdPro");
            // dateTime is stored as a string, so a day earlier is written with DateTime.ToString
            // while the first session is still open.
            exchange.GetType().GetField("dateTime").SetValue(exchange, DateTime.Now.AddDays(-1).ToString());
        }
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            // LogInAgain resumes the stored player instead of entering a new one.
            game.LogInAgain();
            string exchange = Do(game, "click UIBattleView(Clone)/Button3", "click UIShopView(Clone)/Button2", "show DuiHuanView");
            // The exchange date now belongs to an earlier day, so all three daily uses are back
            // and the ad image is gone.
            Assert.Contains("TextDaily2 text=\"（今日可用3/3）\"", exchange);
            Assert.DoesNotContain("ImageAd2", exchange);
        }
    }

    [Fact]
    public void J13_GuideStepsAdvanceOnTheirClicksOnly()
    {
        string serverDir = GameSession.NewDir(), dataDir = GameSession.NewDir();
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.EnterBattle("shop13", "secret13");
            Assert.Contains("ImageDlalog/TextDesc text=\"欢迎来到游戏！点击继续。\"", game.Do("show UIGuideView(Clone)"));
            Assert.Contains("TextArrow text=\"点击这里攻击怪物\"", Do(game, "click ImageDlalog", "show UIGuideView(Clone)"));
            // another button is not the one the arrow shows
            Assert.Contains("TextArrow text=\"点击这里攻击怪物\"", Do(game, "click UIBattleView(Clone)/Button2", "show UIGuideView(Clone)"));
            Assert.Contains("TextArrow text=\"点击打开英雄面板\"", Do(game, "click UIBattleView(Clone)/attack", "show UIGuideView(Clone)"));
            Assert.Contains("TextDesc text=\"在这里提升你的属性和技能。点击结束引导。\"", Do(game, "click UIBattleView(Clone)/Button1", "show UIGuideView(Clone)"));
            Assert.Contains("UIMainPlayerView(Clone)", game.Do("show"));
            Assert.DoesNotContain("UIGuideView", Do(game, "click UIGuideView(Clone)/ImageMask", "show"));
            // Finishing the guide records 1 in guideLogValues.
            Assert.Equal(new[] { 1 }, (int[])GameSession.Pd("playerPro.guideLogValues"));
        }
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.LogInAgain();
            string screen = Do(game, "show");
            Assert.Contains("UIBattleView(Clone)", screen);
            // After logging in again, the finished guide is not shown.
            Assert.DoesNotContain("UIGuideView", screen);
        }
    }
}
