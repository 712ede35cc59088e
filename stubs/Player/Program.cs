// Stand-in for Unity's player. It points Application.dataPath at Assets/ in the repo, loads the
// first scene and runs frames until told to stop. Its scene table names, per scene, only the root
// scripts that the scene holds. The touch screen is a device: typed commands on stdin stand for it.
//   click Type.Method [arg...]   calls that public handler on the live object, as NGUI's
//                                inspector-wired EventDelegate does
//   type Type.field text         sets the value of that UIInput (or string field)
//   screen                       prints the text of every active UILabel
//   wait N                       runs N frames
//   quit                         stops
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Player
{
    const float FrameStep = 1f / 30f;
    const string FirstScene = "Logo";

    /// <summary>The root scripts of each scene, as the code shows them; any other scene is a map
    /// scene: an empty scene with a "MAP" object.</summary>
    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        ["Logo"] = new[] { "UILogoPage" },
        ["Patcher"] = new[] { "PatchLuncher" },
        ["StarGate"] = new[] { "StarGateManager", "ObjectManager", "ConnectRewardData" },
        ["ServerSelect_mobile"] = new[] { "UIServerSelect_mobile" },
        ["CharSelect_New2"] = new[] { "UI_CharSelectScene" },
        ["TutorialScene"] = new[] { "TutorialManager" },
        ["ClearScene"] = new[] { "MAP" },
    };

    static int Main(string[] args)
    {
        string root = FindRoot();
        string data = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(root, "PlayerData");
        StandIn.Configure(Path.Combine(root, "Assets"), data, FrameStep);
        Assembly.Load("Assembly-CSharp");
        var ngui = new HashSet<string>(Directory.GetFiles(Path.Combine(root, "stubs", "NGUI"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"\bclass\s+(\w+)").Select(m => m.Groups[1].Value)));
        StandIn.isPrefabContent = t => t.Namespace == null && ngui.Contains(t.Name);
        StandIn.sceneTable = name => Scenes.TryGetValue(name, out var roots) ? roots : new[] { "MAP" };
        SceneManager.sceneLoaded += (scene, mode) =>
            Console.Out.WriteLine($"[Player] scene loaded: {scene.name}{(mode == LoadSceneMode.Additive ? " (additive)" : "")}");

        SceneManager.LoadScene(FirstScene);
        Run();
        StandIn.Quit();
        Console.Out.WriteLine("[Player] quit");
        return 0;
    }

    static string FindRoot()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    /// <summary>Frames run at the pace of the clock. Commands typed at a terminal run between
    /// frames as they come; piped commands run in order, with frames only where they wait, so that
    /// a run repeats.</summary>
    static void Run()
    {
        var clock = Stopwatch.StartNew();
        long frames = 0;
        int waiting = 0;
        bool piped = Console.IsInputRedirected, eof = false;
        var typed = new ConcurrentQueue<string>();
        if (!piped)
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) typed.Enqueue(l); typed.Enqueue("quit"); }) { IsBackground = true }.Start();

        while (!StandIn.quitRequested)
        {
            string command = null;
            if (waiting == 0)
            {
                if (piped && !eof) { command = Console.ReadLine(); eof = command == null; }
                else if (!piped) typed.TryDequeue(out command);
            }
            if (command != null)
            {
                try { waiting = Execute(command.Trim()); }
                catch (Exception e) { Console.Out.WriteLine($"[Player] {command}: {e.GetBaseException().Message}"); }
                continue;
            }
            StandIn.Frame();
            frames++;
            if (waiting > 0) waiting--;
            var ahead = TimeSpan.FromSeconds(frames * FrameStep) - clock.Elapsed;
            if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
        }
    }

    /// <summary>Runs one typed command; gives the number of frames to run before the next one.</summary>
    static int Execute(string line)
    {
        if (line.Length == 0) return 0;
        var parts = line.Split(' ', 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "quit": Application.Quit(); return 0;
            case "wait": return int.Parse(rest);
            case "screen": Screen(); return 0;
            case "click": Click(rest); return 0;
            case "type": Type(rest); return 0;
            default: Console.Out.WriteLine($"[Player] unknown command: {parts[0]} (click, type, screen, wait, quit)"); return 0;
        }
    }

    static Component Live(string typeName)
    {
        var type = StandIn.FindScriptType(typeName) ?? throw new Exception($"no script named {typeName}");
        return (Component)UnityEngine.Object.FindObjectOfType(type) ?? throw new Exception($"no live {typeName}");
    }

    static void Click(string rest)
    {
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var target = words[0].Split('.');
        var live = Live(target[0]);
        var method = live.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == words.Length - 1)
            ?? throw new Exception($"{target[0]} has no public {target[1]} taking {words.Length - 1} argument(s)");
        var args = method.GetParameters().Select((p, i) => Argument(live, p.ParameterType, words[i + 1])).ToArray();
        method.Invoke(live, args);
    }

    /// <summary>A handler's argument: an object or component by name (below the handler's object
    /// first), or a number, flag, enum or text.</summary>
    static object Argument(Component owner, Type type, string word)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var go = owner.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == word)?.gameObject ?? GameObject.Find(word)
                ?? throw new Exception($"no object named {word}");
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }
        if (type.IsEnum) return Enum.Parse(type, word);
        return Convert.ChangeType(word, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Type(string rest)
    {
        var parts = rest.Split(' ', 2);
        var target = parts[0].Split('.');
        string text = parts.Length > 1 ? parts[1] : "";
        var live = Live(target[0]);
        var field = live.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            ?? throw new Exception($"{target[0]} has no field {target[1]}");
        if (field.FieldType == typeof(string)) { field.SetValue(live, text); return; }
        var input = field.GetValue(live) ?? throw new Exception($"{target[0]}.{target[1]} is empty");
        input.GetType().GetProperty("value").SetValue(input, text);
    }

    static void Screen()
    {
        var label = StandIn.FindScriptType("UILabel");
        if (label == null) return;
        foreach (Component c in UnityEngine.Object.FindObjectsOfType(label))
        {
            if (c is Behaviour b && !b.enabled) continue;
            Console.Out.WriteLine($"[screen] {PathOf(c.transform)}: {label.GetProperty("text").GetValue(c)}");
        }
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}
