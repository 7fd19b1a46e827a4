using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game from its start (dotnet Game.dll) the way a player does, typing lines on standard input,
/// in a working folder of its own; a second Play in the same folder is the next run on the same machine.
/// </summary>
public class GameRun : IDisposable
{
    /// <summary>
    /// Each run gets a folder of its own under the temp path, so stored accounts and prefs never
    /// pass from one test to another.
    /// </summary>
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "ldkp-" + Guid.NewGuid().ToString("N"));

    public GameRun()
    {
        Directory.CreateDirectory(Dir);
    }

    /// <summary>What the game printed for these typed lines.</summary>
    public string Play(params string[] lines)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\"")
        {
            WorkingDirectory = Dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardInputEncoding = new UTF8Encoding(false),
            UseShellExecute = false,
        };
        using (Process p = Process.Start(psi))
        {
            // The appended quit line ends the game. Closing standard input afterwards means the
            // game waits for no more lines, so ReadToEnd can return.
            p.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            // Output is read to its end before the wait, so a full output pipe cannot stall the
            // game while the test waits; the wait is capped at two minutes.
            Assert.True(p.WaitForExit(120000), "the game did not end");
            return output;
        }
    }

    /// <summary>The server's stored accounts, as the server stand-in keeps them in the run's folder.</summary>
    public JsonArray Accounts
    {
        get { return (JsonArray)JsonNode.Parse(File.ReadAllText(StoreFile))["Item1"]; }
    }

    string StoreFile
    {
        get { return Path.Combine(Dir, "PersistentData", "KBEServer.json"); }
    }

    /// <summary>
    /// Marks the stored accounts' tutorial run (and, if asked, the lobby guide) as done, as AccountInformation.SomeDataDeal
    /// stores it: shorter than racing the tutorial to its finish line (`touch Finish`), which its own job test does.
    /// </summary>
    public void FinishTutorial(bool guideToo)
    {
        JsonNode root = JsonNode.Parse(File.ReadAllText(StoreFile));
        foreach (JsonNode account in (JsonArray)root["Item1"])
        {
            string[] special = ((string)account["specialData"]).Split(',');
            // The first field of specialData is the tutorial run and the second the lobby guide;
            // "0" marks each as done.
            special[0] = "0";
            if (guideToo)
            {
                special[1] = "0";
            }
            account["specialData"] = string.Join(",", special);
        }
        File.WriteAllText(StoreFile, root.ToJsonString());
    }

    /// <summary>Sets an int property (gold, diamond…) of the stored accounts, tagged as the server stand-in stores it.</summary>
    public void SetProp(string name, int value)
    {
        JsonNode root = JsonNode.Parse(File.ReadAllText(StoreFile));
        foreach (JsonNode account in (JsonArray)root["Item1"])
        {
            // Each int property is stored as a pair of the tag 9 and the value as text, which is
            // why readers take index 1.
            account["props"][name] = new JsonArray(9, value.ToString());
        }
        File.WriteAllText(StoreFile, root.ToJsonString());
    }

    /// <summary>Changes each stored account between runs (its characters, costumes…), as the server stand-in keeps them.</summary>
    public void EditAccounts(Action<JsonNode> edit)
    {
        JsonNode root = JsonNode.Parse(File.ReadAllText(StoreFile));
        foreach (JsonNode account in (JsonArray)root["Item1"])
        {
            edit(account);
        }
        File.WriteAllText(StoreFile, root.ToJsonString());
    }

    /// <summary>
    /// The next run in this folder, in this process: the static method `body` of class T, with the game, engine, plug-ins,
    /// server stand-in and tests loaded anew, so the server's test API (KBEServer.Server) reaches the game and no static state
    /// carries over from another test.
    /// </summary>
    public void InProcess<T>(string body)
    {
        string cwd = Directory.GetCurrentDirectory();
        // As in Play, the run's folder is the working directory; the old one is restored even when
        // the body fails.
        Directory.SetCurrentDirectory(Dir);
        try
        {
            // Loading the test assembly through Fresh also brings in Game, Plugins and UnityEngine
            // anew, so the body's statics are its own. The body must be a non-public static method
            // without parameters.
            new Fresh().LoadFromAssemblyPath(typeof(T).Assembly.Location).GetType(typeof(T).FullName)
                .GetMethod(body, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }
        catch (TargetInvocationException e)
        {
            // This rethrows the body's own exception with its stack, so a failed assertion shows
            // as itself rather than as a TargetInvocationException.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
    }

    /// <summary>A guest's first run (its tutorial marked done), then T's `body` as the next run, in this process.</summary>
    public static void InLobby<T>(string body)
    {
        using (GameRun game = new GameRun())
        {
            game.Play("click Btn_other", "wait 2");
            game.FinishTutorial(true);
            game.InProcess<T>(body);
        }
    }

    /// <summary>In this process: what the game printed (its log and `show`) for these typed lines.</summary>
    public static string Typed(params string[] lines)
    {
        TextWriter was = Console.Out;
        StringWriter o = new StringWriter();
        Console.SetOut(o);
        try
        {
            foreach (string line in lines)
            {
                // Both what Execute returns and what it writes to the console end up in o, in
                // order.
                o.Write(Player.Execute(line));
            }
        }
        finally
        {
            Console.SetOut(was);
        }
        return o.ToString();
    }

    class Fresh : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            // Null leaves every other assembly, xunit included, to the default context, so an
            // assertion thrown inside the fresh load is still the type the runner knows.
            return new[] { "Game", "Plugins", "UnityEngine", "Game.Tests" }.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    public void Dispose()
    {
        // This deletes the folder recursively, together with the PersistentData the runs wrote.
        Directory.Delete(Dir, true);
    }
}
