// Stand-in for the launcher's web API: an HttpListener on a loopback port that answers
// login, getGames, accstatus-cuser, the game icons and the game packages from data.json.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net;
using Newtonsoft.Json.Linq;

namespace LauncherApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "5080";
            string root = $"http://127.0.0.1:{port}/";
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "data.json")));
            var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            Console.WriteLine("Stand-in launcher API at " + root + "api/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, data, root, folder);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context, JObject data, string root, string folder)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);
            JToken? game = data["games"]!.FirstOrDefault(g => path.EndsWith("/" + g["name"] + ".png") || path.EndsWith("/" + g["name"] + ".zip"));
            byte[] body = new byte[0];

            if (request.HttpMethod == "POST" && path == "/api/login")
            {
                JObject login = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
                bool known = data["users"]!.Any(u => (string?)u["username"] == (string?)login["username"] && (string?)u["password"] == (string?)login["password"]);
                response.StatusCode = known ? 200 : 401;
            }
            else if (path == "/api/getGames")
            {
                var games = new JArray(data["games"]!.Select(g => new JObject(new JProperty((string)g["name"]!, new JObject(
                    new JProperty("title", g["title"]),
                    new JProperty("description", g["description"]),
                    new JProperty("image", root + "icons/" + g["name"] + ".png"),
                    new JProperty("file", root + "packages/" + g["name"] + ".zip"))))));
                body = System.Text.Encoding.UTF8.GetBytes(games.ToString());
                response.ContentType = "application/json";
            }
            else if (path == "/api/accstatus-cuser")
            {
                string? username = request.QueryString["username"];
                JToken? user = data["users"]!.FirstOrDefault(u => (string?)u["username"] == username);
                response.StatusCode = string.IsNullOrEmpty(username) ? 400 : user != null && (bool)user["moderated"]! ? 403 : 200;
            }
            else if (game != null && path.StartsWith("/icons/"))
            {
                using var icon = new Bitmap(100, 100);
                using var stream = new MemoryStream();
                icon.Save(stream, ImageFormat.Png);
                body = stream.ToArray();
                response.ContentType = "image/png";
            }
            else if (game != null && path.StartsWith("/packages/"))
            {
                body = Zip("REL_WIN.zip", Zip("REL_WIN/" + game["name"] + ".exe", File.ReadAllBytes(Path.Combine(folder, "Game.exe"))));
                response.ContentType = "application/zip";
            }
            else
            {
                response.StatusCode = 404;
            }
            response.OutputStream.Write(body, 0, body.Length);
        }

        private static byte[] Zip(string entryName, byte[] content)
        {
            using var stream = new MemoryStream();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            using (Stream entry = archive.CreateEntry(entryName).Open())
            {
                entry.Write(content, 0, content.Length);
            }
            return stream.ToArray();
        }
    }
}
