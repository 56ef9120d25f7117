/*
 * Starts the game as the launcher does: the server stand-in on a free loopback port (the engine stand-in's host map
 * sends the game's server addresses there) with a fresh data folder, a fresh
 * persistentDataPath, the boot object "Main" with MainGame; then drives it with the console's commands. The running
 * game is the hot-fix assembly that MainGame loaded from its packed asset, so its state is read by reflection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameSession : IDisposable
{
    public readonly string serverDir;
    public readonly string dataDir;
    readonly GameServer.Server server;

    public GameSession(bool checkUpdate = false, string serverDir = null, string dataDir = null)
    {
        this.serverDir = serverDir ?? NewDir();
        this.dataDir = dataDir ?? NewDir();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", this.dataDir);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "203.0.113.10:3490=127.0.0.1:" + port + ";127.0.0.1:8090=127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("ABUNDLE_VERSION_URL", "http://127.0.0.1:" + port + "/version");
        server = new GameServer.Server(this.serverDir, port);
        server.Start();
        EngineHost.Reset();
        var main = new GameObject("Main").AddComponent<MainGame>();
        main.isCheckUpdate = checkUpdate;
        EngineHost.RunFrames(10);
    }

    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>One console command; returns what it printed.</summary>
    public string Do(string command)
    {
        return EngineHost.Execute(command);
    }

    /// <summary>Registers a new account on the login screen, passes the real-name check and waits in the battle.</summary>
    public void EnterBattle(string user = "player01", string passw = "secret01")
    {
        foreach (string command in new[] { "wait 1", "click ButtonReg", "type InputField_user " + user, "type InputField_passw " + passw,
            "type InputField_passw2 " + passw, "click ButtonReg", "wait 1", "type InputField_authName 张三",
            "type InputField_authId 110101199001011234", "click ButtonAuth", "wait 3" })
        {
            Do(command);
        }
    }

    /// <summary>Redeems a CD key in the system menu (view 6) and closes it.</summary>
    public void Redeem(string code)
    {
        foreach (string command in new[] { "click UIBattleView(Clone)/Button5", "type UISystemView(Clone)/InputField " + code, "click ButtonCDkey", "wait 1",
            "click UISystemView(Clone)/ImageMask" })
        {
            Do(command);
        }
    }

    /// <summary>The text of the first object at a path, as `show` prints it.</summary>
    public string Text(string path)
    {
        Match m = Regex.Match(Do("show " + path).Split('\n')[0], " text=\"(.*)\"");
        Assert.True(m.Success, "no text at " + path);
        return Regex.Unescape(m.Groups[1].Value);
    }

    /// <summary>The length of an array of PlayerDatas, 0 when there is none.</summary>
    public static int Count(string pdPath)
    {
        var array = Pd(pdPath) as Array;
        return array == null ? 0 : array.Length;
    }

    /// <summary>The game's big numbers: a NumberSuperValue or its saved form such as "1.5E+03".</summary>
    public static double Num(object value)
    {
        return value is string s ? double.Parse(s, CultureInfo.InvariantCulture) : (float)value.GetType().GetMethod("ToFloat").Invoke(value, null);
    }

    /// <summary>Moves the save's time (the game stores DateTime.Now.ToString() in it when it saves) back, as if the player had been away.</summary>
    public static void BackDate(string dataDir, TimeSpan away)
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

    /// <summary>On a restarted game: logs in with the user and password the login screen remembers, and waits in the battle.</summary>
    public void LogInAgain()
    {
        Do("wait 1");
        Do("click ButtonStart");
        Do("wait 3");
    }

    /// <summary>Reads a member path of PlayerDatas.Instance, such as "playerPro.nick".</summary>
    public static object Pd(string path)
    {
        return Get("HotfixScript.PropertyData.PlayerDatas", "Instance." + path);
    }

    /// <summary>The game's hot-fix assembly that MainGame loaded (not the build-time reference).</summary>
    public static Assembly Hotfix
    {
        get
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Last(a => a.GetName().Name == "HotfixScript" && AssemblyLoadContext.GetLoadContext(a) != AssemblyLoadContext.Default);
        }
    }

    /// <summary>Reads a static member path such as "HotfixScript.PropertyData.PlayerDatas.Instance.playerPro.nick".</summary>
    public static object Get(string typeName, string path)
    {
        return Walk(null, Hotfix.GetType(typeName, true), path);
    }

    public static object Walk(object obj, Type type, string path)
    {
        foreach (string name in path.Split('.'))
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var field = type.GetField(name, flags);
            obj = field != null ? field.GetValue(obj) : type.GetProperty(name, flags).GetValue(obj);
            if (obj == null) return null;
            type = obj.GetType();
        }
        return obj;
    }

    public void Dispose()
    {
        EngineHost.Execute("quit");
        server.Stop();
    }
}
