using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class PanelTests
{
    const string Skills = "skillView/Scroll View/Content/";
    const string Equips = "EquipView/Scroll View/Content/";
    const string Win = "EquipView/SummonerWin/";
    const string Forms = "FormatView/Scroll View/Content/";
    const string Army = "BarracksView/Scroll View/Content/";

    [Fact]
    public void J6_HeroPanelSkillsEquipmentOfflineGoldAndRebirth()
    {
        string serverDir, dataDir;
        using (var game = new GameSession())
        {
            serverDir = game.serverDir;
            dataDir = game.dataDir;
            game.EnterBattle("hero01");
            game.Redeem("PANELHERO"); // 100K gold, 300 diamonds, 3 iron swords, a belt, a gadget, a one-star swordsman
            Assert.Contains("TextAttack text=\"点击伤害：10\"", game.Do("show propertyView"));

            // skills: no book to upgrade the fire ball; equip the thunder strike
            game.Do("click UIMainPlayerView(Clone)/Button2");
            game.Do("click " + Skills + "Item(Clone)/Button");
            Assert.Contains("缺少技能书", Tips(game));
            Assert.Equal("火球术 Lv1", game.Text(Skills + "Item(Clone)/TextName"));
            game.Do("click " + Skills + "Item(Clone)#2/ImageBg");
            Assert.Equal(At("battleBag.skills", 1, "Id"), GameSession.Pd("playerPro.equipSkillId"));
            Assert.Equal("雷击术 Lv1", game.Text(Skills + "Item(Clone)/TextName"));
            Assert.Contains(Skills + "Item(Clone)/TextEquip text=\"已装备\"", game.Do("show " + Skills + "Item(Clone)"));

            // equipment: three alike become one with a star, then wear it
            game.Do("click UIMainPlayerView(Clone)/Button3");
            game.Do("click EquipView/ButtonOnKeyUpStar");
            game.Do("wait 1.5");
            Assert.Equal(3, GameSession.Count("battleBag.equips"));
            Assert.Equal(1, At("battleBag.equips", 0, "starLevel"));
            game.Do("click " + Equips + "Item(Clone)/ButtonUpLevel");
            Assert.Contains(Equips + "Item(Clone)/TextAlready text=\"已装备\"", game.Do("show " + Equips + "Item(Clone)"));
            // the belt: upgrade and reroll for diamonds, lock, a locked one is not sold, unlock and sell
            game.Do("click EquipView/ImageMenu2");
            game.Do("click " + Equips + "Item(Clone)/ButtonDesc");
            game.Do("click " + Win + "ButtonUpLevel");
            Assert.Equal("<color=black>皮带</color> Lv.2", game.Text(Win + "TextName"));
            game.Do("click " + Win + "ButtonXilian");
            Assert.Equal(285, GameSession.Pd("playerPro.money"));
            game.Do("click " + Win + "ButtonLock");
            Assert.Equal("解锁", game.Text(Win + "ButtonLock/TextLock"));
            game.Do("click " + Win + "ButtonSell");
            Assert.Contains("被锁住无法卖出", Tips(game));
            Assert.Equal(3, GameSession.Count("battleBag.equips"));
            game.Do("click " + Win + "ButtonLock");
            game.Do("click " + Win + "ButtonSell");
            Assert.Contains("出售成功", Tips(game));
            Assert.Equal(290, GameSession.Pd("playerPro.money"));
            // one-key sell takes what is not locked (the gadget; the worn sword is locked)
            game.Do("click EquipView/ButtonOnKeySell");
            Assert.Equal("40", game.Text("EquipOneKeySellWin/TextMoney"));
            game.Do("click EquipOneKeySellWin/ButtonSell");
            Assert.Contains("获得钻石：40", Tips(game));
            Assert.Equal(330, GameSession.Pd("playerPro.money"));
            Assert.Equal(1, GameSession.Count("battleBag.equips"));

            // send the one-star swordsman on a dispatch (the only source of skill books)
            game.Do("click UIBattleView(Clone)/Button3");
            game.Do("click UIShopView(Clone)/Button4");
            game.Do("click xunbaoView/Button");
            game.Do("click xunbaoView/BarracksView/Scroll View/Content/Item(Clone)/Button");
            Assert.Equal(1, GameSession.Count("paiqianBag.paiqians"));
        }
        GameSession.BackDate(dataDir, TimeSpan.FromDays(1));
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.LogInAgain();
            // a day offline: the popup on the hero panel, taken three times after an ad
            Assert.StartsWith("离线24.00小时获得", game.Text("TextOfflie"));
            double offline = GameSession.Num(GameSession.Pd("playerPro.offlineGold")), gold = GameSession.Num(GameSession.Pd("Gold"));
            Assert.True(offline > 0);
            game.Do("click ButtonOfflineAD");
            game.Do("wait 1");
            Assert.DoesNotContain("ImageOfflineGold", game.Do("show UIMainPlayerView(Clone)"));
            Assert.Equal(gold + 3 * offline, GameSession.Num(GameSession.Pd("Gold")), 0);

            // collect the dispatch's awards, then upgrade a skill that has a book
            game.Do("click UIBattleView(Clone)/Button3");
            game.Do("click UIShopView(Clone)/Button4");
            game.Do("click xunbaoView/Scroll View/Content/Item(Clone)/Button");
            game.Do("click ButtonOnekey");
            game.Do("click UIBattleView(Clone)/Button1");
            game.Do("click UIMainPlayerView(Clone)/Button2");
            string row = Regex.IsMatch(game.Do("show " + Skills + "Item(Clone)/Text_Cost"), "拥有:0\"") ? "Item(Clone)#2/" : "Item(Clone)/";
            string name = game.Text(Skills + row + "TextName");
            int books = int.Parse(game.Text(Skills + row + "Text_Cost").Substring(3));
            Assert.True(books > 0);
            game.Do("click " + Skills + row + "Button");
            Assert.Equal(name.Replace("Lv1", "Lv2"), game.Text(Skills + row + "TextName"));
            Assert.Equal("拥有:" + (books - 1), game.Text(Skills + row + "Text_Cost"));

            // rebirth: refused below the level, then after level 5 taken three times after an ad; the battle restarts
            game.Do("click UIMainPlayerView(Clone)/Button4");
            Assert.Equal("到达5关后可以转生!", game.Text("reLifeView/Text_Desc"));
            game.Do("click reLifeView/Button");
            Assert.Contains("关卡数不足", Tips(game));
            for (int i = 0; i < 2000 && (int)GameSession.Pd("battlePro.levelBossNum") < 5; i++)
            {
                game.Do("click attack");
                game.Do("wait 0.2");
            }
            game.Do("click reLifeView/Button");
            double soul = GameSession.Num(game.Text("reLifeView/ImagePopup/TextLeft"));
            Assert.Contains("转生可以", game.Text("UIBattleView(Clone)/TextHelpDesc"));
            Assert.True(soul > 0);
            game.Do("click ImagePopup/ButtonAD");
            game.Do("wait 1");
            Assert.Equal(3 * soul, GameSession.Num(GameSession.Pd("SoulMoney")), 0);
            Assert.Equal(1, GameSession.Pd("dataLogPro.zhuanshengNum"));
            Assert.Equal(1, GameSession.Pd("battlePro.levelBossNum"));
            Assert.Equal(0, GameSession.Count("battlePro.summoneds"));
        }
    }

    [Fact]
    public void J7_SummonerPanelFormationsBarracksAndFormationEdit()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("army01");
            game.Do("click UIBattleView(Clone)/Button2");
            game.Do("click UISummonerView(Clone)/Button2");
            // no gold yet: the second formation is not unlocked
            game.Do("click " + Forms + "Item(Clone)#2/Button");
            Assert.Contains("金币不足", Tips(game));
            Assert.Equal(1, GameSession.Count("battlePro.formations"));
            game.Redeem("PANELARMY"); // 100K gold; three swordsmen (merged into one with a star) and one of each other summoner
            game.Do("click UISummonerView(Clone)/Button3");
            game.Do("click BarracksView/ButtonRight2");
            for (int i = 0; i < 20 && GameSession.Count("battlePro.summoneds") > 6; i++)
                game.Do("wait 0.5");
            Assert.Equal(6, GameSession.Count("battlePro.summoneds"));

            // bonds and properties
            game.Do("click UISummonerView(Clone)/Button1");
            string bonds = game.Do("show view_FettersPro");
            Assert.Contains("人族 (", bonds);
            Assert.Contains("ImageItem(Clone)#2/Item(Clone)#2/TextName text=\"狐妖\"", bonds);
            game.Do("click propertyView/ImageMenu2");
            Assert.Contains("view_battlePro/Text_1 text=", game.Do("show view_battlePro"));

            // formations: unlock for 30 gold, then levels x1, x10 and as many as the gold pays; the third needs level 2
            game.Do("click UISummonerView(Clone)/Button2");
            double gold = GameSession.Num(GameSession.Pd("Gold"));
            game.Do("click " + Forms + "Item(Clone)#2/Button");
            Assert.Equal("Lv.1", game.Text(Forms + "Item(Clone)#2/TextLevel"));
            Assert.Equal(gold - 30, GameSession.Num(GameSession.Pd("Gold")), 0);
            game.Do("click " + Forms + "Item(Clone)#2/Button");
            Assert.Equal("Lv.2", game.Text(Forms + "Item(Clone)#2/TextLevel"));
            game.Do("click FormatView/ImageMenu3");
            game.Do("click " + Forms + "Item(Clone)#2/Button");
            Assert.Equal("Lv.12", game.Text(Forms + "Item(Clone)#2/TextLevel"));
            game.Do("click FormatView/ImageMenu1");
            game.Do("click " + Forms + "Item(Clone)#2/Button");
            int level = (int)At("battlePro.formations", 1, "level");
            Assert.True(level > 12);
            Assert.Equal("Lv." + level, game.Text(Forms + "Item(Clone)#2/TextLevel"));
            game.Do("click " + Forms + "Item(Clone)#2/Button");
            Assert.Contains("金币不足", Tips(game));
            game.Do("click " + Forms + "Item(Clone)#3/Button");
            Assert.Contains("关卡数不足", Tips(game));

            // barracks: quality tabs, bonds filter, summoner info by a long press
            game.Do("click UISummonerView(Clone)/Button3");
            foreach (var tab in new[] { "1:剑士,弓手", "2:狐妖,骑士", "3:道士,剑仙", "4:" })
            {
                game.Do("click BarracksView/ImageMenu" + tab[0]);
                Assert.Equal(tab.Substring(2), Names(game));
            }
            game.Do("click BarracksView/ButtonFetters");
            game.Do("click FettersWin/Scroll View/Content/Item(Clone)#2/Button");
            Assert.Equal("狐妖,弓手", Names(game));
            game.Do("click BarracksView/ButtonFetters");
            Assert.Equal("妖族", game.Text("FettersWin/TextFetters"));
            game.Do("click FettersWin/Scroll View/Content/Item(Clone)#4/Button");
            Assert.Equal("剑士,弓手", Names(game));

            // into the formation: the first summoner fills the free place, the next finds none
            game.Do("click " + Army + "Item(Clone)/Button");
            Assert.Equal("2", game.Text(Army + "Item(Clone)/ImageFormat/TextFormId"));
            int placed = (int)At("battlePro.formations", 1, "summonerId");
            Assert.NotEqual(0, placed);
            game.Do("click " + Army + "Item(Clone)#2/Button");
            Assert.Contains("已无空位", Tips(game));

            // in battle: a tap on the place shows the summoner, a drag onto the hero's place swaps them
            game.Do("click format(Clone)#2");
            Assert.Equal("剑士", game.Text("UIBattleView(Clone)/SummonerWin/TextName"));
            game.Do("click UIBattleView(Clone)/SummonerWin/ImageMask");
            game.Do("drag format(Clone)#2 format(Clone)");
            Assert.Equal(2, GameSession.Pd("battlePro.playerFormationId"));
            Assert.Equal(placed, At("battlePro.formations", 0, "summonerId"));

            // the bonds sort with a summoner whose config names no bond
            object config = RuleTests.Call(GameSession.Get("DataConfig.SummonedConfigCategory", "Instance"), "Get", 1);
            config.GetType().GetProperty("groupIds").SetValue(config, null);
            game.Do("click UIBattleView(Clone)/Button2");
            game.Do("click UISummonerView(Clone)/Button3");
            Assert.DoesNotContain("Exception", game.Do("click BarracksView/ButtonSort4"));
        }
    }

    // the summoners the barracks lists, by name (the list shows icons; a long press shows the summoner)
    static string Names(GameSession game)
    {
        var names = new System.Collections.Generic.List<string>();
        foreach (Match m in Regex.Matches(game.Do("show " + Army.TrimEnd('/')), "Content/(Item\\(Clone\\)(#\\d+)?)$", RegexOptions.Multiline))
        {
            game.Do("drag " + Army + m.Groups[1].Value + "/Button " + Army + m.Groups[1].Value + "/Button");
            names.Add(game.Text("BarracksView/SummonerWin/TextName"));
            game.Do("click BarracksView/SummonerWin/ImageMask");
        }
        return string.Join(",", names);
    }

    // the tips shown one after another, each half a second after the last
    static string Tips(GameSession game)
    {
        game.Do("wait 0.5");
        return game.Do("show UIPopupTextView(Clone)");
    }

    static object At(string pdArrayPath, int index, string member)
    {
        object item = ((Array)GameSession.Pd(pdArrayPath)).GetValue(index);
        return GameSession.Walk(item, item.GetType(), member);
    }

}
