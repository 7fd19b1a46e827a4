using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game from its start (dotnet Game.dll) the way a player does, typing lines on standard input,
/// in a working folder of its own; a second Play in the same folder is the next run on the same machine.
/// </summary>
public class GameRun : IDisposable
{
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
            p.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the game did not end");
            return output;
        }
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }
}
