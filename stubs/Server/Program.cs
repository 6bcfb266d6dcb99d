// Stand-in for the quiz app's game server, written for this machine (the README names it): a plain
// console program that lets the scripts in src/ run here. It is not the app's real server; it was
// written from what the client's callers send and read. This file: the HTTP side (listener,
// routing, forms, files). Store.cs holds the tables and the operations.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
    /// <summary>The seed file shipped beside the program (also copied beside tests that reference it).</summary>
    public static string DefaultSeed => Path.Combine(AppContext.BaseDirectory, "seed.json");

    /// <summary>Every message the server would have sent to an outside service (SMS, payment), newest last.</summary>
    public static readonly ConcurrentQueue<string> Outbox = new ConcurrentQueue<string>();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
        string seed = args.Length > 1 && args[1] != "" ? args[1] : DefaultSeed;
        Start(port, seed, args.Length > 2 ? args[2] : null);
        Console.WriteLine("[server] game server stand-in listening on port " + port + ", seed " + seed);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts a server with fresh tables from seedPath (files served from "files/" beside it), or with
    /// the tables kept in statePath by an earlier run.</summary>
    public static HttpListener Start(int port, string seedPath, string statePath = null)
    {
        var store = new Store(seedPath, statePath);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        try { listener.Start(); }
        catch (HttpListenerException)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
        }
        Task.Run(() => Loop(listener, store));
        return listener;
    }

    public static void Stop(HttpListener listener)
    {
        if (listener.IsListening) listener.Stop();
        listener.Close();
    }

    /// <summary>Prints what would go to an outside service and keeps it in Outbox.</summary>
    internal static void Say(string message)
    {
        Outbox.Enqueue(message);
        Console.WriteLine("[server] " + message);
    }

    static async Task Loop(HttpListener listener, Store store)
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Handle(ctx, store));
        }
    }

    // Routes on the path only: requests come through a proxy with the app's own host name.
    static void Handle(HttpListenerContext ctx, Store store)
    {
        var req = ctx.Request;
        var res = ctx.Response;
        try
        {
            string path = req.Url.AbsolutePath;
            Console.WriteLine("[server] " + req.HttpMethod + " " + path + (req.QueryString["type"] is string op ? " " + op : ""));
            string type = "application/json; charset=utf-8";
            byte[] body;
            if (req.HttpMethod == "POST" && path.EndsWith("/server/post_app.php"))
                body = Encoding.UTF8.GetBytes(store.Post(req.QueryString["type"], req.QueryString["webNo"], ReadForm(req)));
            else if (path == "/config.chao")
            {
                body = Encoding.UTF8.GetBytes(store.WebVersion);
                type = "text/plain; charset=utf-8";
            }
            else if ((body = store.File(path)) != null)
                type = Mime(path);
            else
            {
                res.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("not found");
                type = "text/plain";
            }
            res.ContentType = type;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("[server] " + e);
            try { res.StatusCode = 500; } catch (Exception) { }
        }
        finally
        {
            try { res.Close(); } catch (Exception) { }
        }
    }

    static string Mime(string path)
    {
        switch (Path.GetExtension(path).ToLowerInvariant())
        {
            case ".jpg": case ".jpeg": return "image/jpeg";
            case ".png": return "image/png";
            case ".chao": return "text/plain; charset=utf-8";
            default: return "application/octet-stream";
        }
    }

    // Form fields of a urlencoded or multipart post (WWWForm sends multipart when it carries files).
    static Dictionary<string, byte[]> ReadForm(HttpListenerRequest req)
    {
        var form = new Dictionary<string, byte[]>();
        var ms = new MemoryStream();
        req.InputStream.CopyTo(ms);
        byte[] raw = ms.ToArray();
        string ct = req.ContentType ?? "";
        var m = Regex.Match(ct, "boundary=\"?([^\";]+)");
        if (ct.StartsWith("multipart/") && m.Success)
        {
            byte[] sep = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
            int pos = IndexOf(raw, sep, 0);
            while (pos >= 0)
            {
                int start = pos + sep.Length;
                int head = IndexOf(raw, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = head < 0 ? -1 : IndexOf(raw, sep, head + 4);
                if (next < 0) break;
                var name = Regex.Match(Encoding.UTF8.GetString(raw, start, head - start), "name=\"([^\"]*)\"");
                if (name.Success) form[name.Groups[1].Value] = raw[(head + 4)..Math.Max(head + 4, next - 2)];
                pos = next;
            }
            return form;
        }
        foreach (string pair in Encoding.UTF8.GetString(raw).Split('&'))
        {
            int i = pair.IndexOf('=');
            if (i > 0) form[WebUtility.UrlDecode(pair[..i])] = Encoding.UTF8.GetBytes(WebUtility.UrlDecode(pair[(i + 1)..]));
        }
        return form;
    }

    static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        int i = data.AsSpan(from).IndexOf(pattern);
        return i < 0 ? -1 : i + from;
    }
}
