// Stand-in of the game's web servers: the score server (gettopten.php, addscore.php)
// and the video-frame server (any .jpg path). One loopback server, reached through http_proxy.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class Program
{
    private const int DEFAULT_PORT = 8765;
    private const int TOP_COUNT = 10;
    private const string SCORE_SECRET = "YOUR_SCORE_SECRET";
    private const string PATH_TOP_TEN = "/game/gettopten.php";
    private const string PATH_ADD_SCORE = "/game/addscore.php";
    private const string BLANK_JPEG_FILE = "blank.jpg";

    // One stored score
    private sealed class ScoreEntry
    {
        public string Name;
        public int Score;
    }

    // Scores by level id, in the order they came; guarded by s_lock
    private static readonly Dictionary<string, List<ScoreEntry>> s_scores = new Dictionary<string, List<ScoreEntry>>();
    private static readonly object s_lock = new object();
    private static byte[] s_blankJpeg;

    public static int Main(string[] pArgs)
    {
        int port = DEFAULT_PORT;
        if (pArgs.Length > 0 && (!int.TryParse(pArgs[0], NumberStyles.None, CultureInfo.InvariantCulture, out port) || port > 65535))
        {
            Console.Error.WriteLine("usage: GameServer [PORT]   (default " + DEFAULT_PORT + ")");
            return 2;
        }

        s_blankJpeg = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, BLANK_JPEG_FILE));

        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();
        app.Urls.Clear();
        app.Urls.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture));

        // Route by path only: the proxy form gives an absolute URL, Kestrel keeps its path
        app.Run(HandleAsync);

        app.StartAsync().GetAwaiter().GetResult();
        Console.WriteLine("GameServer listening on " + app.Urls.First());
        app.WaitForShutdownAsync().GetAwaiter().GetResult();
        return 0;
    }

    private static Task HandleAsync(HttpContext pContext)
    {
        HttpRequest request = pContext.Request;
        string path = request.Path.Value ?? string.Empty;

        if (path == PATH_TOP_TEN && HttpMethods.IsGet(request.Method))
        {
            return WriteTextAsync(pContext, StatusCodes.Status200OK, GetTopTen(request.Query["levelid"].ToString()));
        }
        if (path == PATH_ADD_SCORE && HttpMethods.IsPost(request.Method))
        {
            return AddScoreAsync(pContext);
        }
        if (path.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
            && (HttpMethods.IsGet(request.Method) || HttpMethods.IsHead(request.Method)))
        {
            pContext.Response.ContentType = "image/jpeg";
            pContext.Response.ContentLength = s_blankJpeg.Length;
            return HttpMethods.IsHead(request.Method) ? Task.CompletedTask : pContext.Response.Body.WriteAsync(s_blankJpeg, 0, s_blankJpeg.Length);
        }
        return WriteTextAsync(pContext, StatusCodes.Status404NotFound, "Not found");
    }

    // "name;score," for the level's ten best, highest first (ties: earliest first)
    private static string GetTopTen(string pLevelId)
    {
        StringBuilder text = new StringBuilder();
        lock (s_lock)
        {
            List<ScoreEntry> entries;
            if (s_scores.TryGetValue(pLevelId, out entries))
            {
                foreach (ScoreEntry entry in entries.OrderByDescending(e => e.Score).Take(TOP_COUNT))
                {
                    text.Append(entry.Name).Append(';').Append(entry.Score.ToString(CultureInfo.InvariantCulture)).Append(',');
                }
            }
        }
        return text.ToString();
    }

    private static async Task AddScoreAsync(HttpContext pContext)
    {
        if (!pContext.Request.HasFormContentType)
        {
            await WriteTextAsync(pContext, StatusCodes.Status400BadRequest, "Error: expected a form");
            return;
        }
        IFormCollection form = await pContext.Request.ReadFormAsync();
        string levelId = form["levelid"].ToString();
        string userName = form["username"].ToString();
        string scoreText = form["score"].ToString();
        string token = form["token"].ToString();

        int score;
        if (!int.TryParse(scoreText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out score))
        {
            await WriteTextAsync(pContext, StatusCodes.Status400BadRequest, "Error: score is not an integer");
            return;
        }
        if (token != GetSha1Hex(levelId + userName + scoreText + SCORE_SECRET))
        {
            await WriteTextAsync(pContext, StatusCodes.Status403Forbidden, "Error: bad token");
            return;
        }

        lock (s_lock)
        {
            List<ScoreEntry> entries;
            if (!s_scores.TryGetValue(levelId, out entries))
            {
                entries = new List<ScoreEntry>();
                s_scores[levelId] = entries;
            }
            entries.Add(new ScoreEntry { Name = userName, Score = score });
        }
        await WriteTextAsync(pContext, StatusCodes.Status200OK, "OK");
    }

    // Lowercase hex SHA-1 of the UTF-8 bytes
    private static string GetSha1Hex(string pText)
    {
        return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(pText)));
    }

    private static Task WriteTextAsync(HttpContext pContext, int pStatus, string pText)
    {
        pContext.Response.StatusCode = pStatus;
        pContext.Response.ContentType = "text/plain; charset=utf-8";
        return pContext.Response.WriteAsync(pText, Encoding.UTF8);
    }
}
