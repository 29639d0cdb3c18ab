// Stand-in for the red-packet switch server: answers GET /lwgame/get_game_switch?game=ID with
// {"code":"0","data":"V"}, V being the switch set for that game id ("0" for an unknown id).
// Usage: SwitchServer PORT GAMEID=V ...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class SwitchServer
{
    /// <summary>Listens on the loopback port until the listener is stopped.</summary>
    public static HttpListener Serve(int port, IDictionary<string, string> switches)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context, switches);
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, IDictionary<string, string> switches)
    {
        HttpListenerRequest request = context.Request;
        string body = "not found";
        if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/lwgame/get_game_switch")
            body = JsonSerializer.Serialize(new { code = "0", data = switches.TryGetValue(request.QueryString["game"] ?? "", out string v) ? v : "0" });
        else
            context.Response.StatusCode = 404;
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static void Main(string[] args)
    {
        Serve(int.Parse(args[0]), args.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(a => a[0], a => a[1]));
        Console.WriteLine("switch server on 127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
