/*
 * Drives the slalom game through Program's host with a fresh Load per test, tapping buttons by
 * setting GUI.tapped and stepping 0.02 s ticks. Results are read from the labels OnGUI drew, the
 * console text and the PlayerPrefs file. The constructor deletes that file and points the console
 * at a new writer. As a result, every key reads as 0 and each test sees only its own output. All
 * of this state is static, so the tests rely on running one at a time, as xUnit runs the tests of
 * one class.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SlalomTests {
    StringWriter output = new StringWriter();

    public SlalomTests() {
        File.Delete("PlayerPrefs.txt");
        Console.SetOut(output);
    }

    static void Steps(int n) {
        for (var k = 0; k < n; k++) {
            Program.Step();
        }
    }

    /// <summary>
    /// During this step's OnGUI, Button returns true for the matching label and clears tapped. A
    /// label that no button draws stays in tapped for later steps.
    /// </summary>
    static void Tap(string text) {
        GUI.tapped = text;
        Program.Step();
    }

    /// <summary>
    /// With tilt left at zero, the run must end (md 2) within 500 steps, which is 10 s of game
    /// time.
    /// </summary>
    static slalom Crash(bool iphone) {
        var game = Program.Load(iphone);
        Tap("Start");
        for (var k = 0; k < 500 && slalom.md != 2; k++) {
            Program.Step();
        }
        Assert.Equal(2, slalom.md);
        return game;
    }

    static float[] GateDepths() {
        return GameObject.FindGameObjectsWithTag("koi").Select(g => g.transform.position.z).ToArray();
    }

    [Fact]
    public void LaunchReadsTheBestSignsInAndCountsTowardTheAds() {
        PlayerPrefs.SetFloat("hm", 12.5f);
        PlayerPrefs.SetInt("cb", 1);
        var game = Program.Load(true);
        Assert.Equal(12.5f, game.hm);
        // Launch counts cb up by one, here from 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("cb"));
        Assert.Contains("Authentication failed", output.ToString());
        Assert.Contains("ad: banner shows, Bottom Right", output.ToString());
    }

    [Fact]
    public void TitleShowsStartAndGameCenterWithGatesDriftingBehind() {
        Program.Load(true);
        Program.Step();
        Assert.Equal(new[] { "tit", "Start", "Game Center", "", " 0m ", "Best 0m " }, GUI.drawn);
        var before = GateDepths();
        Assert.NotEmpty(before);
        Tap("Game Center");
        Assert.True(GateDepths()[0] > before[0]);
        Assert.Contains("leaderboard:", output.ToString());
    }

    [Fact]
    public void StartLaysFiveGatesAndEntersPlay() {
        var game = Program.Load(false);
        Steps(10);
        Tap("Start");
        Assert.Equal(1, slalom.md);
        Assert.Equal(-100, game.tm);
        Assert.Equal(new[] { -20f, -40f, -60f, -80f, -100f }, GateDepths());
        // Carriage returns are stripped so that the check also holds with Windows line endings.
        Assert.EndsWith("ad: banner gone\n", output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void CountdownBeepsTwiceThenGoesAndOnlyThenCountsDistance() {
        var game = Program.Load(false);
        Tap("Start");
        // The Start step plus 99 more bring game time to about 2.0 s with the distance still at 0.
        // The 101st step is the first to add any distance.
        Steps(99);
        Assert.Equal(0f, game.m);
        Assert.Equal(new[] { "", "arl", "arr", "phone", "Tilt phone to turn", "", " 0m ", "Best 0m " }, GUI.drawn);
        Program.Step();
        Assert.True(game.m > 0);
        var sounds = output.ToString().Split('\n').Where(l => l.StartsWith("sound:")).Select(l => l.Trim());
        Assert.Equal(new[] { "sound: beep", "sound: beep", "sound: go" }, sounds);
    }

    [Fact]
    public void TiltSteersThePlayerAndTheBarShowsOneDecimal() {
        var game = Program.Load(false);
        Tap("Start");
        Input.acceleration = new Vector3(0.02f, 0, 0);
        Steps(150);
        Assert.Equal(1, slalom.md);
        Assert.True(game.mx > 0);
        Assert.Equal(-game.mx, game.chic.position.x);
        // The second-last label is the distance, shown with one decimal, as in " 3.4m ".
        Assert.Matches(@"^ \d+\.\dm $", GUI.drawn[GUI.drawn.Count - 2]);
    }

    [Fact]
    public void GatesPastThePlayerAreRemovedAndSceneryGoesBack() {
        var game = Program.Load(false);
        // Without Start, the title screen keeps the gates drifting for 700 steps, or 14 s. Any
        // gate past z = 40 must be gone.
        Steps(700);
        Assert.NotEmpty(GateDepths());
        Assert.All(GateDepths(), z => Assert.True(z <= 40));
        Assert.InRange(game.co.position.z, -230f, 0f);
    }

    [Fact]
    public void HittingAGateEndsTheRunAndSavesTheBest() {
        var game = Crash(false);
        var text = output.ToString();
        Assert.Contains(",chic", text);
        Assert.Contains("sound: hit", text);
        Assert.Contains("sound: crash", text);
        // The trailing newline makes the match exact, so a score of 12 cannot pass on text that
        // reads 123.
        Assert.Contains("score: gsscore " + (int)game.m + "\n", text);
        Assert.Equal(game.m, PlayerPrefs.GetFloat("hm"));
        Assert.Equal(game.m, game.hm);
        var z = game.chic.position.z;
        Program.Step();
        Assert.True(game.chic.position.z < z);
    }

    [Fact]
    public void ARunShorterThanTheBestLeavesIt() {
        // 1000 m is above what the run reaches, so neither the stored best nor the leaderboard
        // changes.
        PlayerPrefs.SetFloat("hm", 1000);
        var game = Crash(false);
        Assert.Equal(1000f, game.hm);
        Assert.Equal(1000f, PlayerPrefs.GetFloat("hm"));
        Assert.DoesNotContain("score:", output.ToString());
    }

    [Fact]
    public void TheEdgeEndsTheRun() {
        var game = Program.Load(false);
        Tap("Start");
        Input.acceleration = new Vector3(1, 0, 0);
        Steps(40);
        Assert.Equal(2, slalom.md);
        // Full tilt pins mx at 7 within 40 steps and ends the run without touching a gate.
        Assert.Equal(7f, game.mx);
        Assert.Contains("sound: crash", output.ToString());
        Assert.DoesNotContain("sound: hit", output.ToString());
    }

    [Fact]
    public void GameOverOffersRetryWhichStartsANewRun() {
        var game = Crash(false);
        Assert.Equal(new[] { "Retry", "Share on twitter", "TITLE" }, GUI.drawn.Take(3));
        Tap("Retry");
        Assert.Equal(1, slalom.md);
        Assert.Equal(0f, game.m);
        Assert.Equal(5, GateDepths().Length);
    }

    [Fact]
    public void ShareOnTwitterOpensTheComposePageWithTheRunsScore() {
        var game = Crash(false);
        Assert.True(game.m > 1);
        Tap("Share on twitter");
        Assert.Contains("open: https://mobile.twitter.com/compose/tweet?status=I scored " + (int)game.m + "pts", output.ToString());
    }

    [Fact]
    public void OnIPhoneSharingHandsTheScoreOn() {
        var game = Crash(true);
        Assert.Equal(new[] { "Retry", "Share on facebook", "Share on twitter", "TITLE" }, GUI.drawn.Take(4));
        Tap("Share on facebook");
        Tap("Share on twitter");
        // On iPhone, the score is handed over through the fb and tw keys instead of by opening a
        // URL.
        Assert.Equal((int)game.m, PlayerPrefs.GetInt("fb"));
        Assert.Equal((int)game.m, PlayerPrefs.GetInt("tw"));
        Assert.DoesNotContain("open:", output.ToString());
    }

    [Fact]
    public void TheThirdCountSetsTheAdFlagAndStartsAgain() {
        Crash(false);
        Assert.Equal(0, PlayerPrefs.GetInt("ad"));
        // After launch and one run, cb stands at 2. TITLE then makes the third count: ad is set to
        // 1 and cb goes back to 0.
        Assert.Equal(2, PlayerPrefs.GetInt("cb"));
        Tap("TITLE");
        Assert.Equal(0, slalom.md);
        Assert.Equal(1, PlayerPrefs.GetInt("ad"));
        Assert.Equal(0, PlayerPrefs.GetInt("cb"));
    }

    [Fact]
    public void TkTakesTheNumbersBeforeEachUnderscore() {
        var game = Program.Load(false);
        // Each call reads the digits before the next underscore and drops them along with it. So
        // "12_345_x" gives 12, then 345, and leaves "x".
        game.s = "12_345_x";
        Assert.Equal(12, game.tk());
        Assert.Equal(345, game.tk());
        Assert.Equal("x", game.s);
    }

    [Theory]
    [InlineData("")]
    [InlineData("12")]
    [InlineData("_5")]
    public void TkReturnsZeroAndLeavesS(string s) {
        var game = Program.Load(false);
        game.s = s;
        Assert.Equal(0, game.tk());
        Assert.Equal(s, game.s);
    }
}
