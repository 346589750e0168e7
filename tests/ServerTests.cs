/*
 * Drives the title screen's phone login through simulated clicks and typing while a separately
 * launched server process prints what it does, and checks both the on-screen message box and that
 * printed log. Output lines arrive on another thread into the shared list said, so every read of
 * it locks. Said counts lines by prefix, and Wait steps engine frames until a condition holds or
 * twenty seconds pass. Login must run before each typed code, since it builds a fresh scene in a
 * new data folder and opens the code field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The phone login and the cloud save against the server stand-in, started on a free port.
public class ServerTests
{
    /// <summary>
    /// Path prefix for every login control; Type and the clicks append the control name to it.
    /// </summary>
    const string Panel = "CanvasNormal/UIStart(Clone)/";
    const string Phone = "13900000001";
    /// <summary>
    /// Every stdout line of the server, appended from the output-reading thread; null lines are
    /// stored as empty strings so StartsWith never meets null.
    /// </summary>
    readonly List<string> said = new List<string>();

    [Fact]
    public void LoginRefusesAWrongCodeAcceptsTheRightOneAndAFreshPhoneReadsTheSaveBack()
    {
        // The last argument, 0, is the port; the address actually bound is read back from the
        // server's output.
        var server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" 0")
        {
            RedirectStandardOutput = true
        });
        server.OutputDataReceived += (s, e) => { lock (said) said.Add(e.Data ?? ""); };
        server.BeginOutputReadLine();
        try
        {
            Wait(() => Said("listening on ") > 0);
            // Takes said[0] rather than the matched line, so the listening line must be the first
            // one printed.
            string url = said[0].Substring("listening on ".Length);

            string code = Login(url);
            // A wrong code one above the real one, kept to four digits: a sent 9999 gives (9999 +
            // 1) % 10000 = 0, formatted D4 as 0000.
            Type("LoginPanel/Code", ((int.Parse(code) + 1) % 10000).ToString("D4"));
            Wait(() => Box() != null);
            Assert.Equal("短信码错误，请检查后重新输入", Box());
            Assert.Null(GameManager.Instance.game);
            Assert.True(EventSystem.Click("CanvasMessage/UIMessageBox(Clone)/Frame/Ok/BtnOk"));

            Type("LoginPanel/Code", code);
            // A new account leads to one read and one save before the game appears.
            Wait(() => GameManager.Instance.game != null && Said("POST user/save") == 1);
            GameData first = GameManager.Instance.game;
            Assert.Equal(1, Said("POST user/read"));

            // A second fresh data folder with the same number, so any game found here can only
            // come from the server's copy.
            Type("LoginPanel/Code", Login(url));
            Wait(() => GameManager.Instance.game != null && Said("POST user/save") == 2);
            Assert.Equal(2, Said("POST user/read"));
            // Loaded, not created anew: a new game would have a creation time of its own.
            Assert.Equal(first.CreateTimeStamp, GameManager.Instance.game.CreateTimeStamp);
        }
        finally
        {
            // In finally so the server process ends even when an assert fails.
            server.Kill();
            server.Dispose();
        }
    }

    [Fact]
    public void NoServerGivesTheNetworkErrorBoxAndEndsTheWait()
    {
        // The scene is built without a server address, so asking for a code ends in a network
        // error.
        TestGame.NewScene();
        Assert.True(EventSystem.Click(Panel + "TapPanel"));
        Type("LoginPanel/Phone", Phone);
        Assert.True(EventSystem.Click(Panel + "LoginPanel/BtnGetCode"));
        Wait(() => Box() != null);
        Assert.StartsWith("Network Error", Box());
        // The waiting overlay must be gone once the error box shows.
        Assert.Null(GameObject.Find("/CanvasMessage/UINetworkWaiting(Clone)"));
    }

    // A fresh phone at the title asks a code for the number; returns the code the server sent.
    string Login(string server)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        EngineLoop.Reset();
        Scene.Build(server);
        TestGame.Run(0.5f);
        // Counts earlier SMS lines so the wait below ends only on a code sent for this login.
        int sent = Said("SMS to " + Phone);
        Assert.True(EventSystem.Click(Panel + "TapPanel"));
        Type("LoginPanel/Phone", Phone);
        Assert.True(EventSystem.Click(Panel + "LoginPanel/BtnGetCode"));
        Wait(() => Said("SMS to " + Phone) > sent && Box() != null);
        Assert.True(EventSystem.Click("CanvasMessage/UIMessageBox(Clone)/Frame/Ok/BtnOk"));
        string line;
        // FindLast takes this login's code when earlier logins sent to the same number; the code
        // is the line's last four characters.
        lock (said) line = said.FindLast(l => l.StartsWith("SMS to " + Phone));
        return line.Substring(line.Length - 4);
    }

    // Types into a login field; a code field is then sent with the start button.
    void Type(string field, string text)
    {
        Assert.True(EventSystem.Type(Panel + field, text));
        TestGame.Run(0.1f);
        // A code field also presses start, so every typed code is submitted at once.
        if (field.EndsWith("Code"))
        {
            Assert.True(EventSystem.Click(Panel + "LoginPanel/BtnStartGame"));
        }
    }

    int Said(string start)
    {
        lock (said) return said.FindAll(l => l.StartsWith(start)).Count;
    }

    static string Box()
    {
        // Null when no message box is open.
        return GameObject.Find("/CanvasMessage/UIMessageBox(Clone)/Frame/Content")?.GetComponent<Text>().text;
    }

    // Frames run until the condition holds (the answers come over the network).
    static void Wait(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            // Each step is 0.1 s of game time plus a 10 ms real sleep, giving the server's answers
            // time to arrive; the real clock caps the whole wait.
            EngineLoop.Frame(0.1f);
            Thread.Sleep(10);
        }
    }
}
