// The reward claim through CriptoScript and CodeConfirm against the campaign API replacement, run on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardClaimTests : IDisposable
{
    /// <summary>
    /// Handle to the separately started campaign API process; tests read its standard output to
    /// learn which codes it sent, and one test kills it to make requests fail.
    /// </summary>
    readonly Process api;

    public RewardClaimTests()
    {
        // Binding to port 0 makes the OS pick a free loopback port; the probe stops again right
        // away so the child process can bind that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
        probe.Stop();
        ProcessStartInfo run = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "CampaignApi.dll")) { RedirectStandardOutput = true };
        run.Environment["CAMPAIGN_API_PORT"] = port;
        run.Environment["CAMPAIGN_API_CLIENTS"] = "+79121234567";
        api = Process.Start(run);
        // Blocks until the child writes its first output line, so no test presses a button before
        // the API is listening.
        api.StandardOutput.ReadLine();
        // The game code under test takes its API base address from this variable, so every request
        // goes to the child on the probed port.
        Environment.SetEnvironmentVariable("UNITY_BANK_API_BASE", "http://127.0.0.1:" + port);
    }

    public void Dispose()
    {
        api.Kill();
        api.Dispose();
    }

    static GameObject Named(string name)
    {
        // Only objects active in the hierarchy count, so a hidden panel gives null; Until relies
        // on this to wait for a panel to appear.
        return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    static string Shown(string name)
    {
        return Named(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Polls for at most 10 seconds, stepping a frame and sleeping 5 ms each round, then asserts
    /// the object exists and steps one more frame so its first update has run.
    /// </summary>
    static void Until(string name)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (Named(name) == null && clock.ElapsedMilliseconds < 10000)
        {
            TestScenes.Step();
            Thread.Sleep(5);
        }
        Assert.NotNull(Named(name));
        TestScenes.Step();
    }

    // Opens the final panel with 12 coins, sends the phone (pressing OK `sends` times) and returns the codes the
    // replacement "sent" by SMS.
    string[] SendPhone(string phone, int sends = 1)
    {
        // Starts in scene 1 at level 3 with 12 coins collected there and that level's story panel
        // already marked, so the final panel opens without a story in the way.
        TestScenes.Load(1, ("currentLvl", 3), ("currentLvlCollectedCoins3", 12), ("storyTellingPanel3", 1));
        GameObject.Find("LvlController").GetComponent<LvlController>().finalPanelSetOn();
        TestScenes.Step();
        Named("phoneInput").GetComponent<InputField>().text = phone;
        // The phone field shows digits grouped after the country digit, e.g. "79121234567" is
        // expected as "+7 912 123 4567".
        Assert.Equal("+" + phone[0] + " " + phone.Substring(1, 3) + " " + phone.Substring(4, 3) + " " + phone.Substring(7), Shown("phoneText"));
        for (int i = 0; i < sends; i++)
        {
            Named("okButton").GetComponent<Button>().onClick.Invoke();
        }
        Until("codeInput");
        // Reads two output lines per OK press and keeps only those starting with "SMS"; this
        // blocks if the API writes fewer lines.
        string[] sms = Enumerable.Range(0, 2 * sends).Select(i => api.StandardOutput.ReadLine()).Where(l => l.StartsWith("SMS")).ToArray();
        // The code is the four characters just before the 11-character tail " (12 coins)", so it
        // starts 15 characters from the end.
        string[] codes = sms.Select(s => s.Substring(s.Length - 15, 4)).ToArray();
        Assert.Equal(codes.Select(c => "SMS to +" + phone + ": your code is " + c + " (12 coins)"), sms);
        return codes;
    }

    static void Confirm(string code, string panel)
    {
        Named("codeInput").GetComponent<InputField>().text = code;
        Assert.Equal(string.Join(" ", code.ToCharArray()), Shown("codeText"));
        Named("confirmButton").GetComponent<Button>().onClick.Invoke();
        Until(panel);
    }

    [Fact]
    public void ClientGetsTheReward()
    {
        Confirm(SendPhone("79121234567")[0], "okPanel");
        // Only "+79121234567" is listed as a client when the API starts, so this number gets the
        // reward and the other test's number does not.
        Assert.Equal(1, PlayerPrefs.GetInt("RocketRubles"));
    }

    [Fact]
    public void NotClientOpensSignUpThenStartScreenAndKeepsThePanel()
    {
        Confirm(SendPhone("79990001122")[0], "notClientPanel");
        Named("urlButton").GetComponent<Button>().onClick.Invoke();
        TestScenes.Step(3);
        Assert.Equal(0, Engine.ActiveScene);
        // The sign-up address is saved in the "URL" pref; after scene 1 is reloaded the final
        // panel reopens straight on notClientPanel with that address and with no phone input.
        Assert.Equal("https://bank.example/signup", PlayerPrefs.GetString("URL"));
        Engine.LoadNow(1);
        GameObject.Find("LvlController").GetComponent<LvlController>().finalPanelSetOn();
        TestScenes.Step();
        Assert.NotNull(Named("notClientPanel"));
        Assert.Null(Named("phoneInput"));
        Assert.Equal("https://bank.example/signup", Named("notClientPanel").GetComponent<URLConteiner>().URL);
    }

    [Fact]
    public void WrongCodeShowsTheServersError()
    {
        string[] sent = SendPhone("79121234567", 2);
        // Takes the first four-digit code counting up from "0000" that was not among the sent
        // codes; two sends rule out at most two, so one of the first three candidates is always
        // picked.
        Confirm(Enumerable.Range(0, 10000).Select(n => n.ToString("D4")).First(c => !sent.Contains(c)), "errorText");
        Assert.Equal("Wrong code", Shown("errorText"));
        Assert.Null(Named("okPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("RocketRubles"));
    }

    [Fact]
    public void NoAnswerShowsTheRequestsError()
    {
        string code = SendPhone("79121234567")[0];
        // Stopping the API before confirming makes the request fail, so the shown error comes from
        // the request rather than the server; the test only checks that it is not empty.
        api.Kill();
        api.WaitForExit();
        Confirm(code, "errorText");
        Assert.NotEqual("", Shown("errorText"));
        Assert.Null(Named("okPanel"));
    }
}
