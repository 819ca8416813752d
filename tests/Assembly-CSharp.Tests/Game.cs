using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player does, in a fresh data folder, with the log caught.</summary>
static class Game
{
    /// <summary>
    /// Taken when Game is first used, before any test changes a static; Reset writes these back so
    /// each test starts as a new process.
    /// </summary>
    static readonly Dictionary<FieldInfo, object> initialStatics = SnapshotStatics();
    static StringWriter log = new StringWriter();

    public static string Log { get { return log.ToString(); } }
    public static string DataPath { get; private set; }

    static Dictionary<FieldInfo, object> SnapshotStatics()
    {
        Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
        // Open generic types are skipped because their statics cannot be read, and GetTypes gives
        // no closed types, so the one closed singleton in use is added by hand.
        IEnumerable<Type> types = typeof(DPCommon).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .Concat(new[] { typeof(SingletonMonoBehaviour<SceneNavigator>) });
        foreach (Type t in types)
        {
            // Forces the static initializers first, so the snapshot holds initialised values and
            // not defaults.
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) values[f] = Copy(f.GetValue(null));
        }
        return values;
    }

    static object Copy(object value)
    {
        // A generic list is copied through its collection constructor, so a test that fills it
        // leaves the snapshot unchanged; other values, arrays included, are shared as they are.
        return value is IList list && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), list) : value;
    }

    /// <summary>Starts the game; online, its web requests go to newsServer (default: a closed local port).</summary>
    public static Host Start(string dataPath = null, bool online = false, Action beforeBoot = null, string newsServer = null)
    {
        Reset(dataPath);
        Application.reachabilityOverride = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", newsServer ?? "http://127.0.0.1:1");
        // Runs after the network state and the news address are set and before the boot.
        beforeBoot?.Invoke();
        return Host.Start();
    }

    /// <summary>A new install: no saved data, every static of the game and the engine as at process start.</summary>
    public static void Reset(string dataPath = null)
    {
        Engine.Reset();
        foreach (KeyValuePair<FieldInfo, object> e in initialStatics) e.Key.SetValue(null, Copy(e.Value));
        // Each start gets its own GUID folder unless one is given, so saves of earlier tests are
        // never seen; Restart passes DataPath back in to keep them.
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "dp-tests", Guid.NewGuid().ToString("N"), "data");
        Application.persistentDataPath = DataPath;
        // Reloaded after the path is set, so the prefs come from the new folder.
        PlayerPrefs.Reload();
        USnd.AudioManager.StopAll();
        // Each start begins a new log, so after a Restart Log holds only the new run.
        log = new StringWriter();
        Debug.Output = log;
    }

    /// <summary>Quits, then starts again on the same data (the next run of the app).</summary>
    public static Host Restart(Host host, bool online = false, string newsServer = null)
    {
        host.Quit();
        return Start(DataPath, online, null, newsServer);
    }

    public static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>A player who has agreed to the terms, changed as given, with these puzzles cleared, at Home.</summary>
    public static Host AtHome(Action<PlayerData> change = null, params string[] cleared)
    {
        return AtHomeWithNews(change, null, cleared);
    }

    public static Host AtHomeWithNews(Action<PlayerData> change, string newsServer, params string[] cleared)
    {
        Host host = Start();
        SavePlayer(p =>
        {
            p.agreeFlag = true;
            p.privacyAgreeFlag = true;
            p.countryRegion = 1;
            p.SetAgreeDate(DateUtil.GetCurrentDateTime());
            p.tutorialFlag = false;
            change?.Invoke(p);
        });
        PuzzleClearData clear = new PuzzleClearData();
        // Every cleared puzzle gets the time "00:01:00", which the Collection tests read back.
        foreach (string id in cleared) clear.StoreClearData(id, "00:01:00");
        // The restart makes the game boot on the saved player and clears; it goes online only when
        // a news server is given.
        host = Restart(host, newsServer != null, newsServer);
        host.Execute("click NextSceneFilter");
        Assert.Equal("Home", Engine.ActiveScene);
        return host;
    }

    /// <summary>A player past the tutorial who opens the puzzle in slot 1 from Home (the first-play tips already seen unless asked for).</summary>
    public static Host AtPlay(string puzzleId, bool tips = false, Action<PlayerData> change = null, params string[] cleared)
    {
        Host host = AtHome(p =>
        {
            p.slot1.puzzleId = puzzleId;
            p.slot1.puzzleType = MasterLoader.getInstance().GetMasterDataByPuzzleId(puzzleId).puzzleType;
            p.slot1.setFlag = true;
            change?.Invoke(p);
        }, cleared.Length > 0 ? cleared : new[] { "twi_05_01" });
        if (!tips) foreach (int size in new[] { 5, 10, 15 }) PlayerPrefs.SetInt("SAVE_PLAYSUPPORTPOPUP_" + size, 100);
        host.Execute("click button.Puzzleplay");
        host.Execute("click Root/AsyncLoad/Puzzle.Select.Contents/Button.puzzle1");
        Assert.Equal("PlayGame", Engine.ActiveScene);
        return host;
    }

    /// <summary>The marks of one row of the board, as the save writes them: 3 blank, 1 ○, 0 ×.</summary>
    public static string Row(int y, int size = 5)
    {
        return string.Concat(Enumerable.Range(0, size).Select(x =>
        {
            Transform tile = Host.Resolve("tile_" + x + "_" + y).transform;
            // ○ is checked before ×, so a tile showing both reads "1"; a row ○, blank, × reads
            // "130".
            return tile.Find("maru").gameObject.activeSelf ? "1" : tile.Find("batsu").gameObject.activeSelf ? "0" : "3";
        }));
    }

    /// <summary>Taps every answer cell of the open puzzle that is not yet ○, with the ○ tool, as a player solving it would.</summary>
    public static void Solve(Host host)
    {
        List<string[]> answer = Host.Resolve("Script").GetComponent<puzzleLoad>().LineAnswer;
        for (int y = 0; y < answer.Count; y++)
            for (int x = 0; x < answer[y][0].Length; x++)
                if (answer[y][0][x] == '1' && !Host.Resolve("tile_" + x + "_" + y).transform.Find("maru").gameObject.activeSelf)
                    host.Execute("tap tile_" + x + "_" + y);
    }

    /// <summary>The news server replacement on a free port, serving this JSON for both languages (default: its own data).</summary>
    public static NewsServer.Server ServeNews(string json, out string url)
    {
        string folder = NewsServer.Server.DefaultDataFolder;
        if (json != null)
        {
            // A new folder per call; both language files get the same JSON.
            folder = Path.Combine(Path.GetTempPath(), "dp-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "news_JA.json"), json);
            File.WriteAllText(Path.Combine(folder, "news_EN.json"), json);
        }
        int port = FreePort();
        url = "http://127.0.0.1:" + port;
        return new NewsServer.Server(port, folder);
    }

    public static int FreePort()
    {
        // Port 0 lets the system choose a free port; the listener stops at once so the news server
        // can bind it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Saves a player as the game does, for tests that start from a given player.</summary>
    public static void SavePlayer(Action<PlayerData> change)
    {
        PlayerData player = DataManager.getPlayerData(true);
        change(player);
        DataManager.SaveData(player);
    }
}
