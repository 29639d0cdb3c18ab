using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using welvabex;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in this process as the example does, with a new data folder per save, the switch
/// server on a free loopback port, and frames of 1/60 s. A launch puts every static of the game and
/// of the SDK stand-in back as at process start, as a new launch of the app would.
/// </summary>
static class Game
{
    static readonly List<(FieldInfo field, object value)> atStart = Snapshot();
    static HttpListener server;
    internal static StringWriter Out = new StringWriter();
    internal static string DataPath;

    static List<(FieldInfo, object)> Snapshot()
    {
        Program.Register();
        var fields = new List<(FieldInfo, object)>();
        IEnumerable<Type> types = typeof(GameLoder).Assembly.GetTypes()
            .Concat(typeof(LyGames).Assembly.GetTypes().Where(t => t.Namespace == "welvabex"));
        foreach (Type type in types.Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) fields.Add((f, f.GetValue(null)));
        }
        return fields;
    }

    /// <summary>A new data folder, with a save made from the defaults of Data and edit, if given.</summary>
    internal static void NewSave(Action<Data> edit = null)
    {
        DataPath = Directory.CreateTempSubdirectory("game-").FullName;
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("WELVABEX_RANK_STORE", null);
        Environment.SetEnvironmentVariable("UNITY_SAFE_AREA", null);
        if (edit == null) return;
        var data = new Data();
        edit(data);
        File.WriteAllText(SaveFile, JsonMapper.ToJson(data));
    }

    internal static string SaveFile => Path.Combine(DataPath, "GameData11.json");
    internal static Data Saved => JsonMapper.ToObject<Data>(File.ReadAllText(SaveFile));

    /// <summary>Builds the first scene, the switch answering answer (null: no server).</summary>
    internal static void StartFirstScene(string answer)
    {
        foreach ((FieldInfo field, object value) in atStart) field.SetValue(null, value);
        Out = new StringWriter();
        Console.SetOut(Out);
        server?.Stop();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", $"{Program.SwitchHost}=http://127.0.0.1:{port}");
        server = answer == null ? null : SwitchServer.Serve(port, new Dictionary<string, string> { [LyGames.getPrjectId()] = answer });
        Engine.Start("GameLoder");
    }

    /// <summary>A launch up to the main menu's first frames; behindCheck runs right after the first scene is built.</summary>
    internal static void Launch(string answer, Action behindCheck = null)
    {
        StartFirstScene(answer);
        behindCheck?.Invoke();
        Until(() => Engine.sceneName == "GameScence");
        Run(0.2f);
    }

    /// <summary>GameLoder.Init, which only a valid signature reaches: called directly.</summary>
    internal static void Init() =>
        typeof(GameLoder).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(UnityEngine.Object.FindObjectOfType<GameLoder>(), null);

    internal static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame(1 / 60f);
    }

    internal static void Until(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 20) throw new TimeoutException(Out.ToString());
            Engine.Frame(1 / 60f);
            Thread.Sleep(1);
        }
    }

    internal static void Click(string path) => Engine.Command("click " + path);
    internal static GameObject Get(string path) => Engine.Get(path) ?? throw new ArgumentException("nothing at " + path);
    internal static bool Shown(string path) => Get(path).activeInHierarchy;
    internal static string Text(string path) => Get(path).GetComponent<Text>().text;
    internal static Image Image(string path) => Get(path).GetComponent<Image>();
    internal static int Count(string line) => Out.ToString().Split('\n').Count(l => l.TrimEnd() == line);
    /// <summary>MusicMgr's sources: the music's first, then the effects'.</summary>
    internal static AudioSource Bg => Get("MusicMgr").components.OfType<AudioSource>().First();
    internal static AudioSource Effect => Get("MusicMgr").components.OfType<AudioSource>().Last();

    /// <summary>Hides and shows the main menu again, as coming back from a game would.</summary>
    internal static void ShowMenuAgain()
    {
        Get("Canvas/MainPanel").SetActive(false);
        Get("Canvas/MainPanel").SetActive(true);
        Run(0.1f);
    }
}
