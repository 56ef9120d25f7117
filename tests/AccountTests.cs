/*
 * Drives the game end to end through GameSession commands (click, type, wait, show) and checks
 * account registration and login, the real-name step, cd-key redemption, the two settings toggles,
 * and cloud save upload, download and monthly limits. Results are read from screen dumps and from
 * player data fetched by path with GameSession.Pd. Tests that check persistence reuse one server
 * directory, and sometimes one data directory, across successive GameSession instances, so each
 * new session starts from what the previous one saved. Text typed into an input stays there
 * between commands, so later steps retype only the fields that change.
 */
using System.Linq;
using System.Reflection;
using Xunit;

public class AccountTests
{
    /// <summary>Runs the commands, waits for the queued tips and returns the tip layer's texts.</summary>
    static string Tips(GameSession game, params string[] commands)
    {
        foreach (string command in commands) game.Do(command);
        // The wait runs once, after all the commands, and the returned dump holds every tip still
        // on the layer at that moment.
        game.Do("wait 0.6");
        return game.Do("show UIPopupTextView(Clone)");
    }

    static void SetPd(string path, string field, object value)
    {
        object obj = GameSession.Pd(path);
        // Only public instance fields are found; for a property or a misspelt name GetField
        // returns null and the call throws. The object is changed in place, which reaches player
        // data only when Pd returns a class instance rather than a boxed struct copy.
        obj.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance).SetValue(obj, value);
    }

    static string Gold()
    {
        // Gold is compared as text, which works whatever numeric type it has.
        return GameSession.Pd("Gold").ToString();
    }

    [Fact]
    public void J3_NewUserRegistersFailsAWrongPasswordLogsInPassesRealNameAndEntersBattle()
    {
        // Both directories are shared by all three sessions, so the account made in the first run
        // and the credentials remembered later carry over.
        string serverDir = GameSession.NewDir(), dataDir = GameSession.NewDir();
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.Do("wait 1");
            Tips(game, "click ButtonReg", "type InputField_user player01", "type InputField_passw secret01", "type InputField_passw2 secret01", "click ButtonReg");
            // Registration ends on the real-name panel, and the session closes without filling it
            // in.
            Assert.Contains("UILoginView(Clone)/authentication/ButtonAuth", game.Do("show"));
        }
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.Do("wait 1");
            // A wrong password gives the tip "user does not exist or password wrong".
            Assert.Contains("用户不存在或密码错误", Tips(game, "type InputField_user player01", "type InputField_passw wrongpw1", "click ButtonStart"));
            game.Do("type InputField_passw secret01");
            game.Do("click ButtonStart");
            // The real-name panel comes back after a correct login, because the first session
            // never completed that step.
            Assert.Contains("authentication/InputField_authId", game.Do("show"));
            game.Do("type InputField_authName 张三");
            game.Do("type InputField_authId 110101199001011234");
            game.Do("click ButtonAuth");
            // Three seconds gives the accepted real-name step time to open the battle view.
            game.Do("wait 3");
            string screen = game.Do("show");
            Assert.DoesNotContain("UILoginView", screen);
            Assert.Contains("UIBattleView(Clone)/Text_Level", screen);
            // A new player gets the update description popup on first entry; the third run checks
            // that it does not return.
            Assert.Contains("UIUpdateDescView(Clone)/Button", screen);
            // The nickname is the account name, and the saved userId matches the one held by
            // PlatformDataComp.
            Assert.Equal("player01", GameSession.Pd("playerPro.nick"));
            Assert.Equal(GameSession.Get("HotfixScript.PlatformDataComp", "Instance.userId"), GameSession.Pd("playerPro.userId"));
        }
        // 第三次启动：账号密码已记住，登录直接进战斗，读回同一存档
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.Do("wait 1");
            // The account name is already filled in on the third start.
            Assert.Contains("InputField_user input=\"player01\"", game.Do("show"));
            game.Do("click ButtonStart");
            game.Do("wait 3");
            string screen = game.Do("show");
            Assert.Contains("UIBattleView(Clone)", screen);
            Assert.DoesNotContain("UIUpdateDescView", screen);
        }
    }

    [Fact]
    public void J3_LoginChecksLengthsPasswordsDuplicatesIdCardsAndMinors()
    {
        string serverDir = GameSession.NewDir();
        using (var game = new GameSession(serverDir: serverDir))
        {
            // This first session creates player01, so the second session can hit the
            // duplicate-account check.
            game.EnterBattle("player01", "secret01");
        }
        using (var game = new GameSession(serverDir: serverDir))
        {
            game.Do("wait 1");
            // With both fields empty, the tip asks for account and password.
            Assert.Contains("请输入账号密码", Tips(game, "click ButtonStart"));
            game.Do("click ButtonReg");
            // A mismatched confirmation gives "passwords differ".
            Assert.Contains("两次密码不一致", Tips(game, "type InputField_user player01", "type InputField_passw secret01", "type InputField_passw2 secret02", "click ButtonReg"));
            // Only the confirmation is retyped; the name is still player01, which now exists.
            Assert.Contains("用户已存在", Tips(game, "type InputField_passw2 secret01", "click ButtonReg"));
            // "kid01" has 5 characters, one short of the 6 to 12 the account rule needs.
            Assert.Contains("账号请输入6至12位字符", Tips(game, "type InputField_user kid01", "click ButtonReg"));
            // "secret0123456" has 13 characters, one over the 12 the password rule allows.
            Assert.Contains("密码请输入6至12位字符", Tips(game, "type InputField_user player02", "type InputField_passw secret0123456", "type InputField_passw2 secret0123456", "click ButtonReg"));
            // player02 with an 8-character password registers and moves on to the real-name step;
            // no tip is checked here.
            Tips(game, "type InputField_passw secret02", "type InputField_passw2 secret02", "click ButtonReg");
            // A 10-digit ID gives "real-name info invalid".
            Assert.Contains("实名信息填写非法", Tips(game, "type InputField_authName 李四", "type InputField_authId 1101011990", "click ButtonAuth"));
            // This ID passes the format check but is refused with "minors cannot play".
            Assert.Contains("未成年人不能进行游戏", Tips(game, "type InputField_authId 110101201501011234", "click ButtonAuth"));
            game.Do("wait 3");
            string screen = game.Do("show");
            Assert.Contains("UILoginView(Clone)/authentication", screen);
            Assert.DoesNotContain("UIBattleView", screen);
            // No player data exists, because no account got past the real-name step.
            Assert.Null(GameSession.Pd("playerPro"));
        }
    }

    [Fact]
    public void J10_CdKeyPaysItsAwardOnceAndRefusesExpiredOrUnknownKeys()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle();
            string gold = Gold();
            // Diamonds are read from playerPro.money.
            int diamonds = (int)GameSession.Pd("playerPro.money");
            game.Do("click Button5");
            // HELLO2026 adds 50 diamonds and changes the gold.
            Assert.Contains("兑换成功", Tips(game, "type UISystemView(Clone)/InputField HELLO2026", "click ButtonCDkey"));
            Assert.Equal(diamonds + 50, (int)GameSession.Pd("playerPro.money"));
            string paid = Gold();
            Assert.NotEqual(gold, paid);
            // Redeeming the same key again gives "already used" and changes neither balance.
            Assert.Contains("已经使用过了", Tips(game, "wait 2", "click ButtonCDkey"));
            Assert.Equal(diamonds + 50, (int)GameSession.Pd("playerPro.money"));
            Assert.Equal(paid, Gold());
            // 装备 2 件、消耗品 3 两个、5 号召唤兽 3 级 1 星
            int equips = ((System.Array)GameSession.Pd("battleBag.equips") ?? new object[0]).Length;
            Assert.Contains("兑换成功", Tips(game, "wait 2", "type UISystemView(Clone)/InputField GIFTPACK", "click ButtonCDkey"));
            Assert.Equal(equips + 2, ((System.Array)GameSession.Pd("battleBag.equips")).Length);
            var summoneds = (System.Array)GameSession.Pd("battlePro.summoneds");
            // The new summon is read from the last slot, so this relies on it being appended to
            // battlePro.summoneds.
            object summoner = summoneds.GetValue(summoneds.Length - 1);
            Assert.Equal("5 3 1", string.Join(" ", new[] { "configId", "level", "starLevel" }.Select(f => GameSession.Walk(summoner, summoner.GetType(), f))));
            // Each item becomes "configId x count", so config 3 with count 2 reads "3x2".
            var items = ((System.Array)GameSession.Pd("battleBag.items")).Cast<object>().Select(i => GameSession.Walk(i, i.GetType(), "configId") + "x" + GameSession.Walk(i, i.GetType(), "count"));
            Assert.Contains("3x2", items);
            // OLDKEY is refused as expired and NOKEY1 as used or unknown; gold stays at the value
            // paid by HELLO2026.
            Assert.Contains("这个cdkey已经过期了", Tips(game, "wait 2", "type UISystemView(Clone)/InputField OLDKEY", "click ButtonCDkey"));
            Assert.Contains("已经使用或不存在这个cdkey", Tips(game, "wait 2", "type UISystemView(Clone)/InputField NOKEY1", "click ButtonCDkey"));
            Assert.Equal(paid, Gold());
        }
    }

    [Fact]
    public void J10_TogglesSwitchOffDamageNumbersAndEffectsAndStaySaved()
    {
        // The shared data directory lets the second session see the saved toggle states.
        string serverDir = GameSession.NewDir(), dataDir = GameSession.NewDir();
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.EnterBattle();
            // The update description popup is closed before the system menu is opened with
            // Button5.
            game.Do("click UIUpdateDescView(Clone)/Button");
            game.Do("click Button5");
            // A toggle that is on shows an ImageToggle marker.
            Assert.Contains("Button1/ImageToggle1", game.Do("show UISystemView(Clone)"));
            game.Do("click UISystemView(Clone)/Button1");
            game.Do("click UISystemView(Clone)/Button2");
            string menu = game.Do("show UISystemView(Clone)");
            Assert.DoesNotContain("ImageToggle", menu);
            // After Button1 and Button2 are clicked, no marker is left and both settings are
            // false.
            Assert.Equal(false, GameSession.Pd("settingPro.isOpenEffect"));
            Assert.Equal(false, GameSession.Pd("settingPro.isOpenPopupHurt"));
            // Button0 brings the update description popup back.
            game.Do("click UISystemView(Clone)/Button0");
            Assert.Contains("UIUpdateDescView(Clone)/Button", game.Do("show"));
            game.Do("click UIUpdateDescView(Clone)/Button");
            game.Do("click UISystemView(Clone)/ImageMask");
            game.Do("click attack");
            game.Do("wait 0.3");
            string screen = game.Do("show");
            // With both settings off, an attack shows no damage number and no boom effect.
            Assert.DoesNotContain("UIPopupHurtView(Clone)/PopupItem(Clone)", screen);
            Assert.DoesNotContain("boom_1(Clone)", screen);
            game.Do("click Button5");
            // Button3 leaves the system menu for the settings view that holds the cloud save
            // buttons.
            game.Do("click UISystemView(Clone)/Button3");
            screen = game.Do("show");
            Assert.Contains("UISettingView(Clone)/Button_saveData", screen);
            Assert.DoesNotContain("UISystemView", screen);
        }
        using (var game = new GameSession(serverDir: serverDir, dataDir: dataDir))
        {
            game.LogInAgain();
            game.Do("click Button5");
            // Both toggles are still off after the restart.
            Assert.DoesNotContain("ImageToggle", game.Do("show UISystemView(Clone)"));
            // Re-enabling Button2 alone brings back damage numbers while the boom effect stays
            // off, so Button2 is the damage-number toggle.
            game.Do("click UISystemView(Clone)/Button2");
            game.Do("click UISystemView(Clone)/ImageMask");
            game.Do("click attack");
            game.Do("wait 0.3");
            string screen = game.Do("show");
            Assert.Contains("UIPopupHurtView(Clone)/PopupItem(Clone)", screen);
            Assert.DoesNotContain("boom_1(Clone)", screen);
        }
    }

    [Fact]
    public void J11_CloudUploadThenDownloadReplacesTheLocalSave()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle();
            string gold = Gold();
            game.Do("click Button5");
            game.Do("click UISystemView(Clone)/Button3");
            game.Do("click Button_saveData");
            // Upload first asks for confirmation, warning that it will overwrite the server save.
            Assert.Contains("TextDesc text=\"上传将覆盖服务器存档", game.Do("show UIComfigCanelView(Clone)"));
            Assert.Contains("上传成功", Tips(game, "click ButtonOK"));
            Assert.Equal(1, GameSession.Pd("settingPro.saveNum"));
            // The settings view shows the same date that was stored in settingPro.saveDate.
            Assert.Contains("upOnceTimeText text=\"上次存档：" + GameSession.Pd("settingPro.saveDate"), game.Do("show UISettingView(Clone)"));
            game.Do("click UISettingView(Clone)/ImageMask");
            game.Do("click Button5");
            game.Do("type UISystemView(Clone)/InputField HELLO2026");
            game.Do("click ButtonCDkey");
            // Redeeming HELLO2026 makes the local gold differ from the uploaded copy.
            Assert.NotEqual(gold, Gold());
            game.Do("click UISystemView(Clone)/Button3");
            game.Do("click Button_downData");
            Assert.Contains("读取成功", Tips(game, "click ButtonOK"));
            // Downloading brings the gold back to the uploaded value, and the battle view shows
            // it.
            Assert.Equal(gold, Gold());
            Assert.Equal(1, GameSession.Pd("settingPro.downNum"));
            Assert.Contains("UIBattleView(Clone)/Text_Money text=\"" + gold, game.Do("show"));
        }
    }

    [Fact]
    public void J11_MonthlyLimitsCancelAndNewMonthReset()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle();
            game.Do("click Button5");
            game.Do("click UISystemView(Clone)/Button3");
            // Downloading before any upload gives "no save info found".
            Assert.Contains("未查询到存档信息", Tips(game, "click Button_downData", "click ButtonOK"));
            game.Do("click Button_saveData");
            // Cancelling the confirmation uploads nothing, so saveNum stays 0.
            game.Do("click ButtonCanel");
            Assert.Equal(0, GameSession.Pd("settingPro.saveNum"));
            Assert.Contains("上传成功", Tips(game, "click Button_saveData", "click ButtonOK"));
            // each download counts on this device's counts, not on the downloaded copy's; the eleventh is refused
            for (int i = 1; i <= 10; i++)
            {
                // Each pass goes through the whole menu path again, from Button5 to the
                // confirmation.
                Tips(game, "click Button5", "click UISystemView(Clone)/Button3", "click Button_downData", "click ButtonOK");
                Assert.Equal(i, GameSession.Pd("settingPro.downNum"));
            }
            Assert.Equal(1, GameSession.Pd("settingPro.saveNum"));
            game.Do("click Button5");
            game.Do("click UISystemView(Clone)/Button3");
            game.Do("click Button_downData");
            // The eleventh download is refused in the confirmation dialog itself, not by a tip.
            Assert.Contains("每月只能下载10次存档", game.Do("show UIComfigCanelView(Clone)"));
            game.Do("click ButtonOK");
            Assert.Equal(10, GameSession.Pd("settingPro.downNum"));
            // Setting saveNum to 10 puts the save count at the monthly limit.
            SetPd("settingPro", "saveNum", 10);
            // At the limit the refusal is a tip, and no confirmation dialog opens.
            Assert.Contains("本月存档次数已用完", Tips(game, "wait 2", "click Button_saveData"));
            Assert.DoesNotContain("UIComfigCanelView", game.Do("show"));
            // 上次存档在以前的月份：服务器答 200，计数清零
            SetPd("settingPro", "saveDate", "2021-5-6 00:00:00");
            // saveNum is still 10 here, so this upload goes through only because the stored date
            // is in an earlier month.
            game.Do("click Button_saveData");
            Assert.Contains("上传成功", Tips(game, "click ButtonOK"));
            Assert.Equal(1, GameSession.Pd("settingPro.saveNum"));
            // The reset clears the download count too, from 10 to 0, while saveNum counts this
            // upload as 1.
            Assert.Equal(0, GameSession.Pd("settingPro.downNum"));
        }
    }
}
