// Stand-in for the game's matchmaking web backend (its PHP service can't be had here):
// serves the six .php calls on 127.0.0.1, keeping state in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

class Backend
{
    static readonly HashSet<string> names = new HashSet<string>();
    static readonly HashSet<string> queued = new HashSet<string>();
    static readonly Dictionary<int, DateTime> matches = new Dictionary<int, DateTime>();
    static readonly TimeSpan staleAfter = TimeSpan.FromSeconds(5);

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Backend stand-in listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string call = context.Request.Url.AbsolutePath.Split('/').Last();
            string answer;
            try
            {
                answer = Answer(call, HttpUtility.ParseQueryString(body));
                context.Response.StatusCode = answer == null ? 404 : 200;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentNullException)
            {
                answer = "bad request";
                context.Response.StatusCode = 400;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Answer(string call, NameValueCollection form)
    {
        string name = form["username"] ?? "";
        switch (call)
        {
            case "register.php":
                return names.Add(name) ? "7" : "9";
            case "login.php":
                return names.Contains(name) ? "7" : "0";
            case "requestMatch.php":
                if (!names.Contains(name))
                {
                    return "0";
                }
                if (form["matchType"] == "1")
                {
                    queued.Add(name);
                }
                else if (form["matchType"] == "0")
                {
                    queued.Remove(name);
                }
                return "7";
            case "updateMenu.php":
                int port = 0;
                var fresh = matches.Where(m => DateTime.UtcNow - m.Value < staleAfter).Select(m => m.Key).ToList();
                if (queued.Contains(name) && fresh.Count > 0)
                {
                    port = fresh.Min();
                    queued.Remove(name);
                }
                return "{\"connected_port\":" + port + "}";
            case "updateAvailableMatch.php":
                matches[int.Parse(form["port"])] = DateTime.UtcNow;
                return "7";
            case "deleteAvailableMatch.php":
                matches.Remove(int.Parse(form["port"]));
                return "7";
            default:
                return null;
        }
    }
}
