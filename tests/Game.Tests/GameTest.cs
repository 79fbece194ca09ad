using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the example's host with a prefs file of its own, and drives it with
/// the example's typed commands. The log and the screen are read from the console.
/// </summary>
public abstract class GameTest : IDisposable {

    readonly TextWriter m_Console = Console.Out;
    readonly StringWriter m_Output = new StringWriter();
    readonly string m_Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    protected GameTest() {
        Console.SetOut(m_Output);
        Loader.manualStart = true;
        Host.Start(m_Prefs);
    }

    /// <summary>Quits and starts again, as a new process on the same phone.</summary>
    protected void Restart() {
        Player.Quit();
        Loader.manualStart = true;
        Host.Start(m_Prefs);
    }

    protected bool Run(params string[] commands) {
        return commands.Select(Host.Run).ToArray().Last();
    }

    protected string Log { get { return m_Output.ToString(); } }

    protected int Count(string text) { return Regex.Matches(Log, Regex.Escape(text)).Count; }

    protected string Show() {
        int start = m_Output.GetStringBuilder().Length;
        Host.Run("screen");
        return Log.Substring(start);
    }

    /// <summary>Play from the menu and close the first-time tutorial screen.</summary>
    protected void StartRun() {
        Run("press Interface.Play", "wait 0.6", "press Interface.DoneTutorial");
    }

    /// <summary>A run of the given floors, ended by the dev button, up to the game-over screen.</summary>
    protected void GameOver(int floors) {
        StartRun();
        Punch(floors);
        Run("press Interface.GoToGameOver", "wait 1.1");
    }

    protected void Punch(int times) {
        for (int i = 0; i < times; i++) {
            Run("tap 360 640");
        }
    }

    protected static Interface Ui { get { return Interface.s_Instance; } }

    protected static Monster Hero { get { return Monster.instance; } }

    public void Dispose() {
        Console.SetOut(m_Console);
        Player.Reset();
        File.Delete(m_Prefs);
    }
}
