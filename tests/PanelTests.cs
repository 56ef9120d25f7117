using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class PanelTests
{
    const string Popup = "show UIPopupTextView(Clone)";
    const string Skills = "skillView/Scroll View/Content/";
    const string Equips = "EquipView/Scroll View/Content/";
    const string Win = "EquipView/SummonerWin/";

    [Fact]
    public void J6_HeroPanelSkillsEquipmentOfflineGoldAndRebirth()
    {
        string serverDir, dataDir;
        using (var game = new GameSession())
        {
            serverDir = game.serverDir;
            dataDir = game.dataDir;
            game.EnterBattle("hero01");
            Redeem(game, "PANELHERO"); // 100K gold, 300 diamonds, 3 iron swords, a belt, a gadget, a one-star swordsman
            Assert.Contains("TextAttack text=\"点击伤害：10\"", game.Do("show propertyView"));

            // skills: no book to upgrade the fire ball; equip the thunder strike
            game.Do("click UIMainPlayerView(Clone)/Button2");
            game.Do("click " + Skills + "Item(Clone)/Button");
            Assert.Contains("缺少技能书", game.Do(Popup));
            Assert.Equal("火球术 Lv1", Text(game, Skills + "Item(Clone)/TextName"));
            game.Do("click " + Skills + "Item(Clone)#2/ImageBg");
            Assert.Equal(At("battleBag.skills", 1, "Id"), GameSession.Pd("playerPro.equipSkillId"));
            Assert.Equal("雷击术 Lv1", Text(game, Skills + "Item(Clone)/TextName"));
            Assert.Contains(Skills + "Item(Clone)/TextEquip", game.Do("show " + Skills + "Item(Clone)"));

            // equipment: three alike become one with a star, then wear it
            game.Do("click UIMainPlayerView(Clone)/Button3");
            Assert.Equal("装备数：5/20", Text(game, "EquipView/TextBagNum"));
            game.Do("click EquipView/ButtonOnKeyUpStar");
            game.Do("wait 2");
            Assert.Equal(3, Count("battleBag.equips"));
            Assert.Equal(1, At("battleBag.equips", 0, "starLevel"));
            game.Do("click " + Equips + "Item(Clone)/ButtonUpLevel");
            Assert.Contains(Equips + "Item(Clone)/TextAlready", game.Do("show " + Equips + "Item(Clone)"));
            Assert.Contains(Equips + "Item(Clone)/ImageSuo", game.Do("show " + Equips + "Item(Clone)"));
            // the belt: upgrade and reroll for diamonds, lock, a locked one is not sold, unlock and sell
            game.Do("click EquipView/ImageMenu2");
            game.Do("click " + Equips + "Item(Clone)/ButtonDesc");
            game.Do("click " + Win + "ButtonUpLevel");
            Assert.Equal("<color=black>皮带</color> Lv.2", Text(game, Win + "TextName"));
            game.Do("click " + Win + "ButtonXilian");
            Assert.Equal(285, GameSession.Pd("playerPro.money"));
            game.Do("click " + Win + "ButtonLock");
            Assert.Equal("解锁", Text(game, Win + "ButtonLock/TextLock"));
            game.Do("click " + Win + "ButtonSell");
            Assert.Contains("被锁住无法卖出", game.Do(Popup));
            Assert.Equal(3, Count("battleBag.equips"));
            game.Do("click " + Win + "ButtonLock");
            game.Do("click " + Win + "ButtonSell");
            Assert.Contains("出售成功", game.Do(Popup));
            Assert.Equal(290, GameSession.Pd("playerPro.money"));
            // one-key sell takes what is not locked (the gadget; the worn sword is locked)
            game.Do("click EquipView/ButtonOnKeySell");
            Assert.Equal("40", Text(game, "EquipOneKeySellWin/TextMoney"));
            game.Do("click EquipOneKeySellWin/ButtonSell");
            Assert.Contains("获得钻石：40", game.Do(Popup));
            Assert.Equal(330, GameSession.Pd("playerPro.money"));
            Assert.Equal(1, Count("battleBag.equips"));

            // send the one-star swordsman on a dispatch (the only source of skill books)
            game.Do("click UIBattleView(Clone)/Button3");
            game.Do("click UIShopView(Clone)/Button4");
            game.Do("click xunbaoView/Button");
            game.Do("click xunbaoView/BarracksView/Scroll View/Content/Item(Clone)/Button");
            Assert.Equal(1, Count("paiqianBag.paiqians"));
        }
        BackDate(dataDir, TimeSpan.FromDays(1));
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.Do("wait 1");
            game.Do("click ButtonStart");
            game.Do("wait 3");
            // a day offline: the popup on the hero panel, taken three times after an ad
            Assert.StartsWith("离线24.00小时获得", Text(game, "TextOfflie"));
            double offline = Num(GameSession.Pd("playerPro.offlineGold")), gold = Num(GameSession.Pd("Gold"));
            Assert.True(offline > 0);
            game.Do("click ButtonOfflineAD");
            game.Do("wait 1");
            Assert.DoesNotContain("ImageOfflineGold", game.Do("show UIMainPlayerView(Clone)"));
            Assert.Equal(gold + 3 * offline, Num(GameSession.Pd("Gold")), 0);

            // collect the dispatch's awards, then upgrade a skill that has a book
            game.Do("click UIBattleView(Clone)/Button3");
            game.Do("click UIShopView(Clone)/Button4");
            game.Do("click xunbaoView/Scroll View/Content/Item(Clone)/Button");
            game.Do("click ButtonOnekey");
            game.Do("click UIBattleView(Clone)/Button1");
            game.Do("click UIMainPlayerView(Clone)/Button2");
            string row = Regex.IsMatch(game.Do("show " + Skills + "Item(Clone)/Text_Cost"), "拥有:0\"") ? "Item(Clone)#2/" : "Item(Clone)/";
            string name = Text(game, Skills + row + "TextName");
            int books = int.Parse(Text(game, Skills + row + "Text_Cost").Substring(3));
            Assert.True(books > 0);
            game.Do("click " + Skills + row + "Button");
            Assert.Equal(name.Replace("Lv1", "Lv2"), Text(game, Skills + row + "TextName"));
            Assert.Equal("拥有:" + (books - 1), Text(game, Skills + row + "Text_Cost"));

            // rebirth: refused below the level, then after level 5 taken three times after an ad; the battle restarts
            game.Do("click UIMainPlayerView(Clone)/Button4");
            Assert.Equal("到达5关后可以转生!", Text(game, "reLifeView/Text_Desc"));
            game.Do("click reLifeView/Button");
            Assert.Contains("关卡数不足", game.Do(Popup));
            for (int i = 0; i < 2000 && (int)GameSession.Pd("battlePro.levelBossNum") < 5; i++)
            {
                game.Do("click attack");
                game.Do("wait 0.2");
            }
            game.Do("click UIMainPlayerView(Clone)/Button4");
            game.Do("click UIMainPlayerView(Clone)/Button4");
            game.Do("click reLifeView/Button");
            double soul = double.Parse(Text(game, "reLifeView/ImagePopup/TextLeft"));
            Assert.True(soul > 0);
            game.Do("click reLifeView/ButtonAD");
            game.Do("wait 1");
            Assert.Equal(3 * soul, Num(GameSession.Pd("SoulMoney")), 0);
            Assert.Equal(1, GameSession.Pd("dataLogPro.zhuanshengNum"));
            Assert.Equal(1, GameSession.Pd("battlePro.levelBossNum"));
            Assert.Equal(0, Count("battlePro.summoneds"));
            Assert.Contains("UIBattleView(Clone)/Text_Level text=\"1/5\"", game.Do("show UIBattleView(Clone)"));
        }
    }

    static void Redeem(GameSession game, string code)
    {
        game.Do("click UIBattleView(Clone)/Button5");
        game.Do("type UISystemView(Clone)/InputField " + code);
        game.Do("click ButtonCDkey");
        game.Do("wait 1");
        game.Do("click UISystemView(Clone)/ImageMask");
    }

    static string Text(GameSession game, string path)
    {
        Match m = Regex.Match(game.Do("show " + path), "^\\S+ text=\"(.*)\"", RegexOptions.Multiline);
        Assert.True(m.Success, "no text at " + path);
        return Regex.Unescape(m.Groups[1].Value);
    }

    static int Count(string pdPath)
    {
        var array = GameSession.Pd(pdPath) as Array;
        return array == null ? 0 : array.Length;
    }

    static object At(string pdArrayPath, int index, string member)
    {
        object item = ((Array)GameSession.Pd(pdArrayPath)).GetValue(index);
        return GameSession.Walk(item, item.GetType(), member);
    }

    // the game's big numbers: a NumberSuperValue or its saved form such as "1.5E+03"
    static double Num(object value)
    {
        return value is string s ? double.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : (float)value.GetType().GetMethod("ToFloat").Invoke(value, null);
    }

    /// <summary>Moves the save's time (the game stores DateTime.Now.ToString() in it when it saves) back, as if the player had been away.</summary>
    static void BackDate(string dataDir, TimeSpan away)
    {
        foreach (string file in Directory.GetFiles(dataDir, "*.xml"))
        {
            string save = Encoding.Latin1.GetString(Convert.FromBase64String(File.ReadAllText(file)));
            for (DateTime t = DateTime.Now; t > DateTime.Now.AddMinutes(-5); t = t.AddSeconds(-1))
            {
                string stamp = t.ToString();
                if (save.Contains(stamp) && (t - away).ToString().Length == stamp.Length)
                {
                    File.WriteAllText(file, Convert.ToBase64String(Encoding.Latin1.GetBytes(save.Replace(stamp, (t - away).ToString()))));
                    return;
                }
            }
        }
        Assert.Fail("no save time found in " + dataDir);
    }
}
