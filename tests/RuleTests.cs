using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HotfixScript;
using UnityEngine;
using Xunit;

/// <summary>The mended slips no job test pins, and the rules of the first commit's classes the jobs rest on.</summary>
public class RuleTests
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>A type of the running game (the byte-loaded copy).</summary>
    internal static Type T(string name) { return GameSession.Hotfix.GetType(name, true); }

    /// <summary>Calls a method of the running game on an object, or on a type for a static one; the overload the arguments fit.</summary>
    internal static object Call(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        MethodInfo m = type.GetMethods(All).First(x => x.Name == name && x.GetParameters().Length == args.Length
            && x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
        return m.Invoke(target is Type ? null : target, args);
    }

    static object Get(object obj, string path) { return GameSession.Walk(obj, obj.GetType(), path); }

    static void Set(object obj, string name, object value)
    {
        FieldInfo f = obj.GetType().GetField(name, All);
        if (f != null) f.SetValue(obj, value); else obj.GetType().GetProperty(name, All).SetValue(obj, value);
    }

    static object Number(float value) { return Activator.CreateInstance(T("HotfixScript.NumberSuperValue"), value); }

    static void Near(double expected, NumberSuperValue value)
    {
        Assert.True(Math.Abs(value.ToFloat() - expected) <= Math.Abs(expected) * 1e-5, value.ToNumberString() + " is not " + expected);
    }

    [Fact]
    public void Slips_BossThresholdTreasureCostExchangeResetSaveRoundTripAndPoolFallback()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("rules01");
            object battle = GameSession.Get("HotfixScript.Runtime.BattleRuntime", "Instance");
            object pd = GameSession.Get("HotfixScript.PropertyData.PlayerDatas", "Instance");
            // a bond's boss-threshold bonus (303) and a treasure's 50% upgrade discount (206), added as the game adds them
            object props = Call(T("HotfixScript.ProxyConfigData"), "ParseProperty", "303=2,206=5E+01");
            Call(battle, "AddCalcPropertyUnitValue", Enum.ToObject(T("HotfixScript.PropertyUnitType"), 0), props, true);

            // slip 8: each change moves the threshold by its own amount, property 303 counts once
            int sub = (int)Get(battle, "bossClampSubIndex");
            for (int i = 0; i < 3; i++) Set(battle, "bossClampSubIndex", (int)Get(battle, "bossClampSubIndex") + 1);
            Assert.Equal(sub + 3, Get(battle, "bossClampSubIndex"));

            // slip 10: the discount lowers the price paid, not the next price (10 soul, then 1.5 times that)
            Call(pd, "FindTreasureGM", 1);
            Set(pd, "SoulMoney", Number(100));
            Assert.True((bool)Call(pd, "UpLevelTreasure", 1));
            Assert.Equal(95, GameSession.Num(Get(pd, "SoulMoney")), 3);
            object treasure = ((Array)Get(pd, "treasureBag.treasures")).GetValue(0);
            Assert.Equal(15, GameSession.Num(Get(treasure, "currCost")), 3);

            // slip 9 and the save: the exchange counters stay on the same day, reset on the same day number of an earlier month
            DateTime today = (DateTime)GameSession.Get("HotfixScript.PlatformDataComp", "Instance.serverTime");
            DateTime earlier = today.AddMonths(-1);
            for (int k = 2; earlier.Day != today.Day; k++) earlier = today.AddMonths(-k);
            object exchange = Get(pd, "duihuanAdPro");
            Set(exchange, "duihuanNum1", 2);
            Set(exchange, "duihuanNum2", 1);
            Set(pd, "Gold", Number(12345));
            Set(exchange, "dateTime", today.ToString());
            object same = Activator.CreateInstance(pd.GetType(), Call(pd, "GetAllBytes"));
            Set(exchange, "dateTime", earlier.ToString());
            object old = Activator.CreateInstance(pd.GetType(), Call(pd, "GetAllBytes"));
            Assert.Equal("2 1 0 0", string.Join(" ", Get(same, "duihuanAdPro.duihuanNum1"), Get(same, "duihuanAdPro.duihuanNum2"),
                Get(old, "duihuanAdPro.duihuanNum1"), Get(old, "duihuanAdPro.duihuanNum2")));
            // what the reload recomputes (CheckNullData) equals what was stored
            Func<object, string> save = d => string.Join("|", new[] { "playerPro.nick", "playerPro.userId", "Gold", "CurrLevelId", "battlePro.levelBossNum",
                "playerPro.equipSkillId", "treasureBag.treasures.Length", "SoulMoney" }.Select(p => Get(d, p)))
                + "|" + string.Join(",", ((Array)Get(d, "treasureBag.treasures")).Cast<object>().Select(t => Get(t, "level") + ":" + Get(t, "currCost")))
                + "|" + ((Array)Get(d, "battleBag.skills")).Length;
            Assert.Equal(save(pd), save(same));
            Assert.Contains("rules01|", save(same));
            // a player record read from a buffer holding another leaves the index at the next one
            byte[] first = new HotfixScript.PropertyData.PlayerPro { nick = "first" }.GetBytes();
            byte[] records = first.Concat(new HotfixScript.PropertyData.PlayerPro { nick = "second" }.GetBytes()).ToArray();
            int index = 0;
            new HotfixScript.PropertyData.PlayerPro(records, ref index);
            Assert.Equal(first.Length, index);
            Assert.Equal("second", new HotfixScript.PropertyData.PlayerPro(records, ref index).nick);

            // slip 11: a missing asset gives an empty object instead of throwing, and the pool is destroyed with it
            object pool = GameSession.Get("GameObjectPool", "Instance");
            Assert.IsType<GameObject>(Call(pool, "Get", "DirPack/Prefabs/UI/NoSuchAsset"));
            Call(pool, "Destroy");
            Assert.NotSame(pool, GameSession.Get("GameObjectPool", "Instance"));

            // the role pool's units live on through a scene change
            Assert.Contains("role_control(Clone)", game.Do("show RolePoolFree"));
            Call(GameSession.Get("HotfixScript.SceneManagerComp", "Instance"), "ChangeScene", "Battle", null);
            game.Do("wait 2");
            Assert.Contains("role_control(Clone)", game.Do("show RolePoolFree"));
        }
    }

    [Fact]
    public void Slips_LoginGameIdUploadPercentAndDispatchCloseAnimation()
    {
        using (var game = new GameSession())
        {
            // slip 5: a login (a failed one too) sends the game id alone, not the server address with it
            foreach (string command in new[] { "wait 1", "type InputField_user rules02", "type InputField_passw secret02", "click ButtonStart", "wait 3" })
                game.Do(command);
            object gameId = Get(Call(GameSession.Get("DataConfig.GameConfigCategory", "Instance"), "Get", 999), "pamas");
            Assert.Equal(gameId, ((Dictionary<string, string>)GameSession.Get("HotfixScript.PlatformDataComp", "Instance.loginDic"))["gameId"]);
            game.EnterBattle("rules02");

            // slip 6: the upload's label ends at 100%
            foreach (string command in new[] { "click UIBattleView(Clone)/Button5", "click UISystemView(Clone)/Button3", "click Button_saveData", "click ButtonOK", "wait 1" })
                game.Do(command);
            Assert.Equal(1, GameSession.Pd("settingPro.saveNum"));
            Assert.Equal("100%", GameObject.Find("UISettingView(Clone)").transform.Find("Slider/TextSlider").GetComponent<UIFramework.UITextMeshProCus>().text);
            game.Do("click UISettingView(Clone)/ImageMask");

            // slip 12: closing the shop's dispatch panel plays its closing animation before it hides
            foreach (string command in new[] { "click UIBattleView(Clone)/Button3", "click UIShopView(Clone)/Button4", "click UIShopView(Clone)/Button4" })
                game.Do(command);
            var anim = GameObject.Find("UIShopView(Clone)/xunbaoView/Image").GetComponent<Animator>();
            Assert.Equal("JuanzhouToRight1", typeof(Animator).GetField("stateName", All).GetValue(anim));
            Assert.DoesNotContain("xunbaoView", game.Do("wait 0.5") + game.Do("show UIShopView(Clone)"));
        }
    }

    [Fact]
    public void Slips_SummonerWithoutConfigAndCubeRows()
    {
        // slip 13: a summoner with no config skips the property calculation
        new HotfixScript.Runtime.SummonerCombat().CalcProperty();

        // slip 15: each row of cubes one gap above the last
        EngineHost.Reset();
        var setting = new GameObject("Cubes").AddComponent<CubePositionSetting>();
        setting.cubeColRaws = new[] { new CubeColRaw { count = 2 }, new CubeColRaw(), new CubeColRaw() };
        EngineHost.RunFrames(2);
        Assert.Equal("0,0 1,0 0,1 0,2", string.Join(" ", setting.cubeColRaws.SelectMany(r => r.gos).Select(g => g.transform.position.x + "," + g.transform.position.y)));
    }

    [Fact]
    public void Views_ReopenedManyTimesKeepTheirSortingOrderWithinTheCanvasLimit()
    {
        using (var game = new GameSession())
        {
            game.EnterBattle("rules03");
            // the system menu (view 6), opened and closed as its button and mask do, past the 655th time
            for (int i = 0; i < 700; i++)
            {
                UIFramework.UIManager.OpenView(6);
                game.Do("wait 0.1");
                Assert.InRange(GameObject.Find("UISystemView(Clone)").GetComponent<Canvas>().sortingOrder, 0, 32767);
                UIFramework.UIManager.CloseView(6);
                game.Do("wait 0.1");
            }
        }
    }

    [Fact]
    public void NumberSuperValue_ParsesComputesAndCompares()
    {
        var a = new NumberSuperValue("1.5E+03");
        Near(1500, a);
        Assert.Equal("1.5E+03", a.ToNumberString());
        Assert.Equal("2.5E-04", new NumberSuperValue(new NumberSuperValue("2.5E-04").ToNumberString()).ToNumberString());
        Assert.True(new NumberSuperValue(0) == new NumberSuperValue("") && new NumberSuperValue("") == NumberSuperValue.Zero);
        // ranges: whole ends draw whole numbers from a up to below b; mantissa-exponent ends draw between them
        for (int i = 0; i < 50; i++)
        {
            float r = new NumberSuperValue("2~5").ToFloat(), e = new NumberSuperValue("1E+03~2E+03").ToFloat();
            Assert.Contains(r, new[] { 2f, 3f, 4f });
            Assert.InRange(e, 1000, 2000);
            Assert.InRange(new NumberSuperValue("2E+06~3E+06").ToFloat(), 2e6, 3e6);
        }
        // + and - align the exponents; a part more than 5 places smaller is dropped
        Near(3.0002e10, new NumberSuperValue("3E+10") + new NumberSuperValue("2E+06"));
        Assert.True(new NumberSuperValue("3E+10") + new NumberSuperValue("2E+04") == new NumberSuperValue("3E+10"));
        Near(4800, new NumberSuperValue("5E+03") - new NumberSuperValue("2E+02"));
        Near(-4800, new NumberSuperValue("2E+02") - new NumberSuperValue("5E+03"));
        // mixed signs keep the larger magnitude's exponent
        Near(-15, new NumberSuperValue(-20) + new NumberSuperValue(5));
        Near(25, new NumberSuperValue(5) - new NumberSuperValue(-20));
        Near(2e6, new NumberSuperValue("4E+03") * new NumberSuperValue("5E+02"));
        Near(500, new NumberSuperValue("2E+06") / new NumberSuperValue("4E+03"));
        Near(750, a * 0.5f);
        Assert.Equal(0.25f, new NumberSuperValue(250) % new NumberSuperValue(1000), 5);
        // a zero maximum gives a zero ratio
        float ratio = -1;
        var divide = new System.Threading.Thread(() => ratio = new NumberSuperValue(5) % NumberSuperValue.Zero) { IsBackground = true };
        divide.Start();
        Assert.True(divide.Join(2000) && ratio == 0);
        // comparisons: signs first, then exponent (reversed below zero), then mantissa
        var big = new NumberSuperValue("2E+05");
        var small = new NumberSuperValue("9E+04");
        Assert.True(big > small && small < big && big >= small && small <= big && !(small > big) && !(big < small));
        var same = new NumberSuperValue(1500);
        Assert.True(a >= same && a <= same && !(a < same) && !(a > same) && a == same);
        Assert.True(new NumberSuperValue(-5) < new NumberSuperValue(3) && new NumberSuperValue(3) > new NumberSuperValue(-500));
        Assert.True(NumberSuperValue.Zero < new NumberSuperValue(0.5f) && new NumberSuperValue(-5) > new NumberSuperValue(-500));
    }

    [Fact]
    public void EntityTransformAndColliders_FollowTheParentAndTheBoxShape()
    {
        static string P(HotfixScript.Runtime.Vector2 v) { return (Math.Round(v.x, 3) + 0.0) + "," + (Math.Round(v.y, 3) + 0.0); }
        // turned 90 degrees clockwise: up points right, right points down
        var parent = new HotfixScript.Runtime.EntityTransform { localPosition = new HotfixScript.Runtime.Vector2(1, 1), angle = 90 };
        Assert.Equal("1,0 0,-1", P(parent.up) + " " + P(parent.right));
        var child = new HotfixScript.Runtime.EntityTransform { localPosition = new HotfixScript.Runtime.Vector2(1, 2) };
        child.parent = parent;
        Assert.Equal("3,0", P(child.position));
        child.position = new HotfixScript.Runtime.Vector2(5, 5);
        Assert.Equal("-4,4 5,5", P(child.localPosition) + " " + P(child.position));

        // a wide box gets its circles side by side
        var box = new HotfixScript.Runtime.EntityTransform();
        box.AddCircleByBoxSize(HotfixScript.Runtime.Vector2.zero, new HotfixScript.Runtime.Vector2(4, 1), true, false, false);
        var circles = (System.Collections.IList)Get(box, "entityCollider");
        Assert.Equal("-1.5,0 -0.5,0 0.5,0 1.5,0", string.Join(" ", circles.Cast<object>().Select(c => P((HotfixScript.Runtime.Vector2)Get(c, "offset")))));

        // a circle outside a square that overlaps one of its edges
        var square = new List<HotfixScript.Runtime.Vector2> { new(0, 0), new(2, 0), new(2, 2), new(0, 2) };
        Assert.True(HotfixScript.Runtime.EntityCollider.IsPolygonWithCircle(square, new HotfixScript.Runtime.Vector2(1, -0.5f), 0.6f));
        Assert.False(HotfixScript.Runtime.EntityCollider.IsPolygonWithCircle(square, new HotfixScript.Runtime.Vector2(-1, 0.3f), 0.5f));
    }

    [Fact]
    public void ProxyConfigData_ParsesPropertyAndWordLists()
    {
        // "id=value*logType", "%id=value" for a percentage; a repeated id adds up; id 0 is skipped
        var props = ProxyConfigData.ParseProperty("101=5*2,%101=10,0=7,102=1E+02");
        Assert.Equal(2, props.Count);
        Assert.Equal(new[] { 101, 102 }, new[] { props.GetKeyAt(0), props.GetKeyAt(1) });
        Near(5, props[101].value);
        Near(10, props[101].valuePer);
        Assert.Equal(2, props[101].logType);
        Near(100, props[102].value);
        Assert.Equal(0, props[102].logType);
        Assert.Equal(0, ProxyConfigData.ParseProperty("").Count);
        // the word form of treasures: id, percentage, log type, value kept as text
        var word = ProxyConfigData.ParseData("%201=1E+01*3");
        Assert.Equal("201 True 3 1E+01", string.Join(" ", word.configId, word.isPer, word.wordType, word.valueStr));
        var words = ProxyConfigData.ParseProperty(ProxyConfigData.ParseWord("105=1E+01,107=2E+00,105=5E+00"));
        Assert.Equal(2, words.Count);
        Near(15, words[105].value);
        Near(2, words[107].value);
    }

    [Fact]
    public void JsEncrypt_RoundTripsAndHidesThePlainText()
    {
        string plain = "player01 张三\\", sent = ExCommonStatic.JsEncrypt(plain);
        Assert.Matches(@"^(\\[0-7]+)+$", sent);
        Assert.DoesNotContain("player01", sent);
        Assert.Equal(plain, ExCommonStatic.JsDecrypt(sent));
    }

    static string Dump<K, V>(DictionaryClass<K, V> d)
    {
        return string.Join(" ", Enumerable.Range(0, d.Count).Select(i => d.GetKeyAt(i) + "=" + d.GetValueAt(i)));
    }

    [Fact]
    public void DictionaryClass_KeepsInsertionOrderThroughRemovesAndSorts()
    {
        var ints = new DictionaryClass<int, string>();
        ints[3] = "c";
        ints.Add(1, "a");
        ints[2] = "b";
        ints.Add(1, "x");
        ints[3] = "C";
        Assert.Equal("3=C 1=a 2=b", Dump(ints));
        ints.Remove(1);
        ints[4] = "d";
        ints.RemoveAt(0);
        Assert.Equal("2=b 4=d", Dump(ints));
        ints.SortValue((x, y) => string.CompareOrdinal(y, x));
        Assert.Equal("4=d 2=b", Dump(ints));
        Assert.True(ints.ContainsKey(2) && !ints.ContainsKey(3));

        var names = new DictionaryClass<string, int>();
        names["b"] = 2;
        names.Add("a", 1);
        names.Add("b", 9);
        names["c"] = 3;
        names.Remove("a");
        names["a"] = 0;
        Assert.Equal("b=2 c=3 a=0", Dump(names));
        names.SortValue((x, y) => x - y);
        Assert.Equal("a=0 b=2 c=3", Dump(names));
        Assert.True(names.TryGetValue("c", out int c) && c == 3);

        // keys are told apart by value, not by hash code (1 and 1 << 32 hash alike)
        var longs = new DictionaryClass<long, string>();
        longs[1] = "a";
        longs.Add(1L << 32, "b");
        Assert.Equal("1=a 4294967296=b", Dump(longs));
    }
}
