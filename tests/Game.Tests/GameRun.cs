using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh game: the game, the engine stand-in, the host and this assembly are loaded
/// into their own load context, so every static starts new, as in a new process; the game server
/// stand-in runs once for the whole test run on a free loopback port.
/// </summary>
public static class GameRun
{
    static readonly System.Collections.Generic.Dictionary<string, string> s_Servers = new System.Collections.Generic.Dictionary<string, string>();
    static int s_Device;

    /// <summary>
    /// Runs body(session) inside a new game booted to the login screen; serverSetting ("NAME=value")
    /// plays against a server stand-in of its own started with that setting, serverUrl against that
    /// address instead.
    /// </summary>
    public static void Play(string body, string device = null, string serverSetting = "", string serverUrl = null)
    {
        string url = serverUrl ?? StartServer(serverSetting);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        Environment.SetEnvironmentVariable("GAME_FG_URL", url);
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", device ?? "test-device-" + Interlocked.Increment(ref s_Device) + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
        var context = new GameContext();
        try
        {
            var self = context.LoadFromAssemblyPath(typeof(GameRun).Assembly.Location);
            var inside = self.GetType(typeof(GameRun).FullName).GetMethod(nameof(Inside), BindingFlags.NonPublic | BindingFlags.Static);
            inside.Invoke(null, new object[] { body });
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    static void Inside(string body)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out, errors = Console.Error;
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            var host = new Host(output);
            host.Boot();
            FindBody(body).Invoke(null, new object[] { new Session(host, output) });
        }
        finally
        {
            Console.SetOut(console);
            Console.SetError(errors);
        }
        // The engine logs an exception a script threw, as Unity does, and plays on: here it fails the game.
        var thrown = System.Text.RegularExpressions.Regex.Match(output.ToString(), @"^\S+Exception: .*$", System.Text.RegularExpressions.RegexOptions.Multiline);
        Assert.False(thrown.Success, thrown.Value);
    }

    /// <summary>Plays the bodies one after another as the same player (one device), each a new game.</summary>
    public static void PlayAsOnePlayer(params string[] bodies)
    {
        string device = "player-" + Guid.NewGuid().ToString("N");
        foreach (var body in bodies) Play(body, device);
    }

    /// <summary>What the server stand-in has logged so far (its requests and the FG reports).</summary>
    public static string ServerLog()
    {
        return string.Join("\n", (System.Collections.Concurrent.ConcurrentQueue<string>)AppDomain.CurrentDomain.GetData("GameServerLines"));
    }

    static MethodInfo FindBody(string name)
    {
        foreach (var type in typeof(GameRun).Assembly.GetTypes())
        {
            var m = type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            if (m != null) return m;
        }
        throw new MissingMethodException(name);
    }

    static string StartServer(string setting)
    {
        if (s_Servers.TryGetValue(setting, out var url)) return url;
        var dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" 0") { RedirectStandardOutput = true, UseShellExecute = false };
        if (setting != "") info.Environment[setting.Split('=')[0]] = setting.Split('=')[1];
        var server = Process.Start(info);
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening ")) { }
        url = s_Servers[setting] = line.Substring("listening ".Length).Trim();
        var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
        if (setting == "") AppDomain.CurrentDomain.SetData("GameServerLines", lines);
        new Thread(() => { string l; while ((l = server.StandardOutput.ReadLine()) != null) lines.Enqueue(l); }) { IsBackground = true }.Start();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch { } };
        return url;
    }

    class GameContext : AssemblyLoadContext
    {
        static readonly string[] s_Own = { "Game", "UnityEngine", "Start", "Game.Tests", "Newtonsoft.Json" };

        public GameContext() : base("game", true) { }

        protected override Assembly Load(AssemblyName name)
        {
            if (Array.IndexOf(s_Own, name.Name) < 0) return null;
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }
}

/// <summary>The player's side of a test game: typed lines, and what the screen and the logs showed.</summary>
public class Session
{
    public readonly Host Host;
    readonly StringWriter m_Output;

    public Session(Host host, StringWriter output)
    {
        Host = host;
        m_Output = output;
    }

    /// <summary>Plays the lines and returns what they printed.</summary>
    public string Do(params string[] lines)
    {
        int from = m_Output.GetStringBuilder().Length;
        foreach (var line in lines) Host.Run(line);
        return m_Output.ToString().Substring(from);
    }

    /// <summary>Plays the lines while the rewarded videos fail to load (the ad stand-in's GAME_AD_NO_FILL).</summary>
    public string DoWithNoFill(params string[] lines)
    {
        Environment.SetEnvironmentVariable("GAME_AD_NO_FILL", "1");
        try { return Do(lines); }
        finally { Environment.SetEnvironmentVariable("GAME_AD_NO_FILL", null); }
    }

    public string Screen()
    {
        return Do("screen");
    }

    /// <summary>
    /// A guest login as a returning player: past the tutorial (GuideState 1) at the level reached, as
    /// the player's saved record has them, set before the Main scene starts.
    /// </summary>
    public Player LogInReturning(int level = 0)
    {
        Do("tap GuestLoginBtn");
        var player = SingleDataMgr<WordManager>.Instance.CurPlayer;
        player.GuideState = 1;
        player.SencenLv = level;
        Do("wait 5");
        return player;
    }
}
