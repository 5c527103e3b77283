// REST server stand-in. This is not the product's cloud server: a small replacement that serves the
// calls of shared/PROTOCOL.md on 127.0.0.1, from the files in data/ beside it (categories, families,
// users), computing every answer from the request and that data.
//   Pictures are plain placeholders drawn on request: a colour taken from the family and the file,
//   with the family's title on it. A family's .rfa is the Revit stand-in's plain-text format, made
//   from the family's parameters and types.
//   Machine score of an upload: 50 + 10 for each family type + 5 for each parameter, at most 100
//   (types and parameters as the client lists them in attrFile).
//   Uploads, artificial and customised requests and use reports are kept as JSON lines in the store
//   folder: uploads.txt, requests.txt, reports.txt.
// Usage: mono RestServer.exe <port> [store folder, default ./store]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RestServer
{
    public class Server
    {
        readonly JArray categories, families, users;
        readonly string store;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>(); // uToken -> sToken
        readonly Dictionary<string, JObject> uploads = new Dictionary<string, JObject>();

        public Server(string dataFolder, string storeFolder)
        {
            categories = JArray.Parse(File.ReadAllText(Path.Combine(dataFolder, "categories.json")));
            families = JArray.Parse(File.ReadAllText(Path.Combine(dataFolder, "families.json")));
            users = JArray.Parse(File.ReadAllText(Path.Combine(dataFolder, "users.json")));
            store = storeFolder;
            Directory.CreateDirectory(store);
        }

        static void Main(string[] args)
        {
            string here = AppDomain.CurrentDomain.BaseDirectory;
            Server server = new Server(Path.Combine(here, "data"), args.Length > 1 ? args[1] : "store");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/1.0/restserver/");
            listener.Start();
            Console.WriteLine("REST stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => server.Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            JObject answer;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject request = body.Length > 0 ? JObject.Parse(body) : new JObject();
                foreach (string key in context.Request.QueryString.AllKeys)
                    request[key] = context.Request.QueryString[key];
                string call = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath.Split(new[] { "/restserver/" }, StringSplitOptions.None)[1];
                lock (this)
                    answer = Answer(call, request);
            }
            catch (Exception ex)
            {
                answer = Fail("9999", ex.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JObject Ok(JToken message) { return new JObject { ["result"] = "0000", ["message"] = message }; }
        static JObject Fail(string code, string message) { return new JObject { ["result"] = code, ["message"] = message }; }

        public JObject Answer(string call, JObject q)
        {
            switch (call)
            {
                case "POST users/login.json": return Login(q);
                case "POST users/logout.json":
                    if (!LoggedIn(q)) return Fail("1002", "未登录");
                    sessions.Remove((string)q["uToken"]);
                    return Ok("");
                case "POST bim/categorys.json":
                    return Ok(new JArray(categories.Where(c => LoggedIn(q) || !(bool)c["loginOnly"])));
                case "POST bims/query.json": return Query(q);
                case "GET bim/files.json": return Files(q);
                case "POST bim/files.json": return Upload(q);
                case "POST bim/assess.json": return Assess(q);
                case "POST report/plugin.json":
                    Keep("reports.txt", q);
                    return Ok("");
            }
            return Fail("9404", "unknown call " + call);
        }

        JObject Login(JObject q)
        {
            string password = Encoding.UTF8.GetString(Convert.FromBase64String((string)q["userpassword"]));
            if (!users.Any(u => (string)u["name"] == (string)q["username"] && (string)u["password"] == password))
                return Fail("1001", "用户名或密码错误");
            string uToken = Guid.NewGuid().ToString("N"), sToken = Guid.NewGuid().ToString("N");
            sessions[uToken] = sToken;
            return Ok(new JObject { ["uToken"] = uToken, ["sToken"] = sToken }.ToString(Formatting.None));
        }

        bool LoggedIn(JObject q)
        {
            string sToken;
            return q["uToken"] != null && sessions.TryGetValue((string)q["uToken"], out sToken)
                && (q["sToken"] == null || (string)q["sToken"] == sToken);
        }

        /// <summary>The category, its sub-categories and theirs.</summary>
        IEnumerable<JToken> Subtree(JToken category)
        {
            return new[] { category }.Concat((category["subCategory"] ?? new JArray()).SelectMany(Subtree));
        }

        JToken Category(string id)
        {
            return categories.SelectMany(r => r["bimCategoryList"].SelectMany(Subtree)).FirstOrDefault(c => (string)c["categoryId"] == id);
        }

        JObject Query(JObject q)
        {
            IEnumerable<JToken> found = families;
            if (q["title"] != null)
                found = found.Where(f => ((string)f["title"]).Contains(Uri.UnescapeDataString((string)q["title"])));
            if (q["categoryId"] != null)
            {
                HashSet<string> ids = new HashSet<string>(Subtree(Category((string)q["categoryId"])).Select(c => (string)c["categoryId"]));
                found = found.Where(f => ids.Contains((string)f["categoryId"]));
            }
            if (q["ownerId"] != null)
                found = found.Where(f => (string)f["ownerId"] == (string)q["ownerId"]);
            if ((string)q["recommend"] == "1")
                found = found.Where(f => (bool)f["recommend"]);
            if (q["sameBim"] != null)
                found = found.Where(f => (string)f["bimId"] != (string)q["sameBim"]);
            List<JToken> all = found.ToList();
            int page = int.Parse((string)q["currentPage"] ?? "1"), size = int.Parse((string)q["pageSize"] ?? "12");
            JArray list = new JArray(all.Skip((page - 1) * size).Take(size).Select(f => Brief((JObject)f)));
            return Ok(new JObject { ["totalSize"] = all.Count, ["pageList"] = list });
        }

        JObject Brief(JObject f)
        {
            JObject brief = new JObject(f.Properties().Where(p => p.Value.Type == JTokenType.String));
            brief["categoryName"] = (string)Category((string)f["categoryId"])["categoryName"];
            string id = (string)f["bimId"] + "-" + (string)f["rev"];
            brief["filesJson"] = new JObject
            {
                ["facilitatorId"] = (string)f["bimFacilitatorId"], ["listImageId"] = "L" + id, ["coverImageId"] = "C" + id,
                ["modelImageId"] = "M" + id, ["resourceUrlId"] = "R" + id,
                ["album"] = new JArray(Album.Select((a, i) => new JObject { ["thumbImageId"] = "T" + i + id, ["middleImageId"] = a == "属性图" ? "" : "M" + i + id })),
            }.ToString(Formatting.None);
            return brief;
        }

        /// <summary>The tags of every family's album; the 属性图 entry has no middle picture.</summary>
        static readonly string[] Album = { "正视图", "侧视图", "属性图" };

        /// <summary>files: one digit per file: logo, list image, cover, model, resource, album.</summary>
        JObject Files(JObject q)
        {
            string digits = ((string)q["files"]).PadRight(6, '0');
            JArray answer = new JArray();
            foreach (string id in ((string)q["bimIds"]).Split(','))
            {
                JObject f = (JObject)families.FirstOrDefault(x => (string)x["bimId"] == id);
                if (f == null)
                    continue;
                JObject item = new JObject { ["bimId"] = id };
                if (digits[0] == '1') item["facilitatorLogo"] = Picture(f, "logo " + f["bimFacilitatorName"], 64, 64);
                if (digits[1] == '1') item["listImage"] = Picture(f, "list", 200, 150);
                if (digits[2] == '1') item["coverImage"] = Picture(f, "cover", 600, 400);
                if (digits[3] == '1') item["modelImage"] = Picture(f, "model", 600, 400);
                if (digits[4] == '1')
                {
                    if (!LoggedIn(q)) return Fail("3001", "请先登录");
                    if ((string)f["credit"] != "0") return Fail("3002", "该族需收费");
                    item["resourceType"] = "rfa";
                    item["resource"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(Rfa(f)));
                }
                if (digits[5] == '1')
                {
                    item["album"] = new JArray(Album.Select((tag, i) => new JObject
                    {
                        ["thumbImage"] = Picture(f, tag + " " + i, 150, 100),
                        ["middleImage"] = tag == "属性图" ? "" : Picture(f, tag, 600, 400),
                        ["tagName"] = tag,
                    }));
                    item["attributes"] = new JArray(((JObject)f["params"]).Properties().Select(p => new JObject { ["title"] = p.Name, ["note"] = p.Value }));
                }
                answer.Add(item);
            }
            return Ok(answer);
        }

        static string Rfa(JToken f)
        {
            return "# " + f["title"] + "\n" + string.Concat(((JObject)f["params"]).Properties().Select(p => p.Name + "=" + p.Value + "\n"))
                + string.Concat(f["types"].Select(t => "[" + t + "]\n"));
        }

        /// <summary>A plain picture in the family's colour, with its title and the file's name.</summary>
        static string Picture(JToken f, string what, int width, int height)
        {
            int hash = ((string)f["bimId"] + what).GetHashCode();
            using (Bitmap bmp = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bmp))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.FromArgb(255, 128 + (hash & 127), 128 + (hash >> 8 & 127), 128 + (hash >> 16 & 127)));
                g.DrawString(f["title"] + "\n" + what, new Font(FontFamily.GenericSansSerif, Math.Max(6, height / 12), GraphicsUnit.Pixel), Brushes.Black, 2, 2);
                bmp.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        JObject Upload(JObject q)
        {
            if (!LoggedIn(q)) return Fail("4001", "请先登录");
            JObject attributes = JObject.Parse(Uri.UnescapeDataString((string)q["attrFile"]));
            string id = "U" + (uploads.Count + 1);
            uploads[id] = attributes;
            Keep("uploads.txt", new JObject { ["bimFileId"] = id, ["bytes"] = Convert.FromBase64String((string)q["file"]).Length, ["attrFile"] = attributes });
            return Ok(id);
        }

        JObject Assess(JObject q)
        {
            if (!LoggedIn(q)) return Fail("5001", "请先登录");
            switch ((string)q["type"])
            {
                case "machine":
                    JObject attributes;
                    if (!uploads.TryGetValue((string)q["bimFileId"], out attributes)) return Fail("5002", "未找到上传的族");
                    int types = attributes[""] == null ? 0 : attributes[""].Count();
                    int score = Math.Min(100, 50 + 10 * types + 5 * attributes.Properties().Count(p => p.Name != ""));
                    return Ok(score.ToString());
                case "artificial":
                    if (!uploads.ContainsKey((string)q["bimFileId"] ?? "")) return Fail("5002", "未找到上传的族");
                    break;
                case "customized":
                    if (!families.Any(f => (string)f["bimId"] == (string)q["bimId"])) return Fail("5003", "未找到该族");
                    break;
                default:
                    return Fail("5004", "未知的测评类型");
            }
            q.Remove("uToken");
            q.Remove("sToken");
            q["name"] = Uri.UnescapeDataString((string)q["name"]);
            q["requirement"] = Uri.UnescapeDataString((string)q["requirement"]);
            Keep("requests.txt", q);
            return Ok("已受理");
        }

        void Keep(string file, JObject record)
        {
            File.AppendAllText(Path.Combine(store, file), record.ToString(Formatting.None) + "\n");
        }
    }
}
