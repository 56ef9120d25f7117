/*
 * Stand-in for the game's own HTTP server (see README): accounts (register, login, real-name check), cloud save
 * (check, upload, download), CD keys and the app version file of the update check. It listens on 127.0.0.1 only and
 * keeps its data as JSON files and save files in a data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public class Account
    {
        public string id { get; set; }
        public string user { get; set; }
        public string passw { get; set; }
        public string nick { get; set; }
        public int account_type { get; set; }
    }

    public class CdKey
    {
        public string code { get; set; }
        public string award { get; set; }
        public string expire { get; set; }
        public int uses { get; set; }
        public List<string> users { get; set; } = new List<string>();
    }

    public class Server
    {
        readonly string dataDir;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly object locker = new object();

        public Server(string dataDir, int port)
        {
            this.dataDir = dataDir;
            Directory.CreateDirectory(dataDir);
            string seed = Path.Combine(AppContext.BaseDirectory, "cdkeys.json");
            if (!File.Exists(DataFile("cdkeys.json")) && File.Exists(seed))
            {
                File.Copy(seed, DataFile("cdkeys.json"));
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    lock (locker) { Handle(ctx); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        string DataFile(string name)
        {
            return Path.Combine(dataDir, name);
        }

        List<T> ReadList<T>(string name)
        {
            string path = DataFile(name);
            return File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) : new List<T>();
        }

        void WriteList<T>(string name, List<T> list)
        {
            File.WriteAllText(DataFile(name), JsonSerializer.Serialize(list));
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var query = req.QueryString;
            byte[] body = ReadBody(req);
            var form = req.ContentType != null && req.ContentType.StartsWith("application/x-www-form-urlencoded")
                ? ParseForm(Encoding.UTF8.GetString(body)) : new Dictionary<string, string>();
            object reply;
            string path = req.Url.AbsolutePath;
            Console.WriteLine("GameServer: " + req.HttpMethod + " " + path);
            switch (path)
            {
                case "/user/reg": reply = Register(form); break;
                case "/user/login": reply = Login(form); break;
                case "/user/verify": reply = Verify(form); break;
                case "/save/check": reply = SaveCheck(query["date"]); break;
                case "/save/up": reply = SaveUpload(query["dir"], query["fileName"], MultipartField(req.ContentType, body, "data")); break;
                case "/gamecdkey/key/usecdkey": reply = UseCdKey(query["userId"], query["cdkey"]); break;
                case "/version": reply = ReadVersion(); break;
                default:
                    if (path.StartsWith("/save/down/"))
                    {
                        string file = SaveFile(path.Substring("/save/down/".Length));
                        if (file != null && File.Exists(file))
                        {
                            Send(ctx, 200, File.ReadAllBytes(file));
                            return;
                        }
                    }
                    Send(ctx, 404, Encoding.UTF8.GetBytes("not found"));
                    return;
            }
            Send(ctx, 200, JsonSerializer.SerializeToUtf8Bytes(reply));
        }

        static void Send(HttpListenerContext ctx, int code, byte[] data)
        {
            ctx.Response.StatusCode = code;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        static byte[] ReadBody(HttpListenerRequest req)
        {
            var ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            return ms.ToArray();
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            var dic = new Dictionary<string, string>();
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                string k = i < 0 ? pair : pair.Substring(0, i);
                dic[WebUtility.UrlDecode(k)] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
            }
            return dic;
        }

        /// <summary>
        /// The value of one field of a multipart/form-data body.
        /// </summary>
        static byte[] MultipartField(string contentType, byte[] body, string name)
        {
            int b = contentType == null ? -1 : contentType.IndexOf("boundary=");
            if (b < 0) return null;
            byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Trim('"'));
            var parts = new List<int>();
            for (int i = 0; i <= body.Length - boundary.Length; i++)
            {
                if (body.AsSpan(i, boundary.Length).SequenceEqual(boundary)) parts.Add(i);
            }
            for (int p = 0; p + 1 < parts.Count; p++)
            {
                int start = parts[p] + boundary.Length;
                int headEnd = body.AsSpan(start, parts[p + 1] - start).IndexOf(Encoding.ASCII.GetBytes("\r\n\r\n"));
                if (headEnd < 0) continue;
                string head = Encoding.UTF8.GetString(body, start, headEnd);
                if (!Regex.IsMatch(head, "\\bname=\"?" + name + "\"?(;|\r|$)")) continue;
                int dataStart = start + headEnd + 4;
                return body.AsSpan(dataStart, parts[p + 1] - 2 - dataStart).ToArray();
            }
            return null;
        }

        /// <summary>
        /// Reverses the game's JsEncrypt: every character came as a backslash and its octal code, between a fixed
        /// 8-character prefix and suffix.
        /// </summary>
        static string JsDecode(string str)
        {
            if (string.IsNullOrEmpty(str)) return "";
            var sb = new StringBuilder();
            foreach (var code in str.Split('\\', StringSplitOptions.RemoveEmptyEntries))
            {
                sb.Append((char)Convert.ToInt32(code, 8));
            }
            string s = sb.ToString();
            return s.Length >= 16 ? s.Substring(8, s.Length - 16) : "";
        }

        static object Error(string code)
        {
            return new Dictionary<string, object> { ["error"] = code };
        }

        object LoginReply(Account acc)
        {
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = acc.id;
            return new Dictionary<string, object>
            {
                ["id"] = acc.id,
                ["session"] = session,
                ["nick"] = acc.nick,
                ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["account_type"] = acc.account_type,
            };
        }

        object Register(Dictionary<string, string> form)
        {
            string user = JsDecode(form.GetValueOrDefault("user"));
            string passw = JsDecode(form.GetValueOrDefault("passw"));
            if (user.Length == 0 || passw.Length == 0) return Error("209");
            var accounts = ReadList<Account>("accounts.json");
            if (accounts.Any(a => a.user == user)) return Error("211");
            var acc = new Account { id = Guid.NewGuid().ToString("N"), user = user, passw = passw, nick = form.GetValueOrDefault("nick") ?? user };
            accounts.Add(acc);
            WriteList("accounts.json", accounts);
            return LoginReply(acc);
        }

        object Login(Dictionary<string, string> form)
        {
            string user = JsDecode(form.GetValueOrDefault("user"));
            string passw = JsDecode(form.GetValueOrDefault("passw"));
            var acc = ReadList<Account>("accounts.json").FirstOrDefault(a => a.user == user && a.passw == passw);
            return acc == null ? Error("210") : LoginReply(acc);
        }

        /// <summary>
        /// Real-name check: an 18-character id card number holds the birth date at characters 6 to 13; 18 years or
        /// older makes the account an adult's (2), younger a minor's (1).
        /// </summary>
        object Verify(Dictionary<string, string> form)
        {
            string session = form.GetValueOrDefault("session") ?? "";
            if (!sessions.TryGetValue(session, out string userId)) return Error("208");
            string name = JsDecode(form.GetValueOrDefault("name"));
            string idcard = JsDecode(form.GetValueOrDefault("idcard"));
            if (name.Length == 0 || idcard.Length != 18 || !idcard.Substring(0, 17).All(char.IsDigit)
                || !DateTime.TryParseExact(idcard.Substring(6, 8), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime birth)
                || birth > DateTime.Now)
            {
                return Error("212");
            }
            var accounts = ReadList<Account>("accounts.json");
            var acc = accounts.First(a => a.id == userId);
            acc.account_type = birth.AddYears(18) <= DateTime.Now ? 2 : 1;
            WriteList("accounts.json", accounts);
            return LoginReply(acc);
        }

        /// <summary>
        /// 200 when the client's last save date lies in an earlier month: the client then resets its monthly counts.
        /// </summary>
        object SaveCheck(string date)
        {
            DateTime now = DateTime.Now;
            bool newMonth = !DateTime.TryParse(date, out DateTime last) || last.Year != now.Year || last.Month != now.Month;
            return new Dictionary<string, object> { ["state"] = newMonth ? 200 : 201, ["date"] = now.ToString("yyyy-MM-dd HH:mm:ss") };
        }

        string SaveFile(string dirAndUser)
        {
            var parts = dirAndUser.Split('/');
            if (parts.Length != 2 || parts.Any(p => p.Length == 0 || p.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || p.StartsWith("."))) return null;
            return DataFile("save_" + parts[0] + "_" + parts[1]);
        }

        object SaveUpload(string dir, string fileName, byte[] data)
        {
            string file = SaveFile(dir + "/" + fileName);
            if (file == null || data == null) return new Dictionary<string, object> { ["error"] = "数据错误" };
            File.WriteAllBytes(file, data);
            return new Dictionary<string, object> { ["state"] = 200, ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
        }

        /// <summary>
        /// 200 with the award, 201 expired, 202 no uses left, 203 already used by this user, 204 unknown code.
        /// </summary>
        object UseCdKey(string userId, string code)
        {
            var keys = ReadList<CdKey>("cdkeys.json");
            var key = keys.FirstOrDefault(k => k.code == code);
            int state;
            if (key == null) state = 204;
            else if (DateTime.Parse(key.expire) < DateTime.Now) state = 201;
            else if (key.users.Contains(userId)) state = 203;
            else if (key.users.Count >= key.uses) state = 202;
            else
            {
                key.users.Add(userId);
                WriteList("cdkeys.json", keys);
                return new Dictionary<string, object> { ["state"] = 200, ["award"] = key.award };
            }
            return new Dictionary<string, object> { ["state"] = state };
        }

        object ReadVersion()
        {
            string path = DataFile("version.json");
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(path))
                : new Dictionary<string, object> { ["version"] = "1.0.0", ["url"] = "" };
        }
    }
}
