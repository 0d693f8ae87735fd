/*
 * Drives the player program through endless and career runs with typed commands, then checks the
 * printed screens, the save files and the stats they hold. Each test starts from Returning, which
 * runs the game once so its files exist, replaces the prefs so Play skips the tutorial, and lets a
 * test edit the save before the next Play. Screens are cut from the output in the order the
 * "screen" commands were typed, and Score reads the score back from each. Every test also checks
 * that no line starting with "! " was printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class EndlessTests
{
    // A returning player: the first Play press no longer runs the tutorial.
    static GameSession Returning(Action<GameSession> edit = null)
    {
        var game = new GameSession();
        // A first run that only quits, so the game has written its files into DataDir before the
        // prefs are replaced and the edit callback reads the save.
        game.Play("quit");
        // Written after that run, so it replaces the prefs the run left behind instead of being
        // overwritten by them.
        File.WriteAllText(Path.Combine(game.DataDir, "playerprefs.json"), "{\"FirstTimeBoot\":1,\"TutorialAccelerate\":1}");
        // Edits land between two runs, so the next Play starts from the changed files.
        edit?.Invoke(game);
        return game;
    }

    /// <summary>
    /// Takes the first "ScoreText: N" on the screen; a screen without one makes int.Parse throw,
    /// which fails the test.
    /// </summary>
    static int Score(string screen) => int.Parse(Regex.Match(screen, @"ScoreText: (\d+)").Groups[1].Value);

    [Fact]
    public void AnEndlessRunContinuesForGoldThenEndsWhenThePlayerGivesUpAndKeepsTheHighscore()
    {
        using var game = Returning();
        // Steering into the side wall crashes the drone; the continue menu stays up for 6 s.
        string output = game.Play("tap CheatMenuButton", "type GoldField 7", "tap GiveGoldButton", "tap CloseCheatMenuButton",
            "tap PlayButton", "tap EndlessButton", "tap SunnyButton", "wait 4", "hold AccelerateButton", "wait 4", "tilt 1 0", "wait 2", "screen",
            "tilt 0 0", "tap ContinueGoldButton", "wait 5", "screen",
            "tilt 1 0", "wait 3", "tap GiveUpButton", "wait 3", "screen",
            "tap HomeButton", "wait 2", "tap PlayButton", "screen");
        Assert.DoesNotContain("\n! ", output);
        // s[0] is the crash with the continue offer, s[1] is after continuing, s[2] is the result
        // after giving up, and s[3] is the menu after going home.
        string[] s = GameSession.Screens(output);
        // The cheat gave 7 gold and the offer asks 5 of it.
        Assert.Contains("ContinueGoldAmtText: 5", s[0]);
        Assert.DoesNotContain("ContinueGoldAmtText", s[1]);
        // The score went on rising after the continue, so the respawned run was live.
        Assert.True(Score(s[1]) > Score(s[0]));
        int score = Score(s[2]);
        Assert.True(score > Score(s[1]));
        Assert.Contains("ResultText: Score: " + score, s[2]);
        Assert.Contains("RewardForText: Total Cash", s[2]);
        Assert.Contains("HighscoreText: " + score, s[3]);
        Match gold = Regex.Match(s[2], @"Gold Collected\n  RewardAmtText: (\d+)");
        // Gold left is 7 - 5 = 2 plus any gold the result lists as collected; with 3 collected the
        // menu must show GoldText: 5.
        Assert.Contains("GoldText: " + (2 + (gold.Success ? int.Parse(gold.Groups[1].Value) : 0)), s[3]);
        Assert.Contains("(BatteryCharge) x9", s[3]);
        JToken stats = game.ReadSave()["GameStats"];
        // The highscore is kept both overall and for the Sunny weather that was played; Fog stays
        // 0 and the one continue is counted once.
        Assert.Equal(score, (int)stats["STAT_HIGHSCORE"]["Count"]);
        Assert.Equal(score, (int)stats["STAT_HIGHSCORE_SUN"]["Count"]);
        Assert.Equal(0, (int)stats["STAT_HIGHSCORE_FOG"]["Count"]);
        Assert.Equal(1, (int)stats["STAT_TIMES_HIGHSCORE_CONTINUE_USED"]["Count"]);
    }

    [Fact]
    public void RestartingFromThePauseMenuWhileTheContinueOfferIsUpLetsTheNewRunGoOn()
    {
        using var game = Returning();
        // Escape opens the pause menu while the continue offer is still up; Accelerate is released
        // and held again so the new run starts with a fresh press.
        string output = game.Play("tap PlayButton", "tap EndlessButton", "tap SunnyButton", "wait 4", "hold AccelerateButton", "wait 4", "tilt 1 0", "wait 2",
            "key Escape", "tap RestartButton", "release AccelerateButton", "tilt 0 0", "wait 4", "hold AccelerateButton", "wait 6", "screen");
        Assert.DoesNotContain("\n! ", output);
        string screen = GameSession.LastScreen(output);
        // No result screen means the crash of the old run did not end the restarted one.
        Assert.DoesNotContain("ResultText", screen);
        Assert.True(Score(screen) > 0);
    }

    [Fact]
    public void ContinuingForARewardedAdRespawnsTheDroneAndCountsTheContinue()
    {
        using var game = Returning();
        string output = game.Play("tap PlayButton", "tap EndlessButton", "tap SunnyButton", "wait 4", "hold AccelerateButton", "wait 4", "tilt 1 0", "wait 2",
            "tilt 0 0", "tap ContinueAdButton", "wait 5", "screen", "tilt 1 0", "wait 3", "tap GiveUpButton", "wait 3", "screen", "tap HomeButton", "wait 2");
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        // The ad line is printed right after the tap and before the next screen, so the continue
        // waits on the rewarded video.
        Assert.Contains("> tap ContinueAdButton\n~ ad: rewarded video\n==", output);
        Assert.DoesNotContain("ContinueAdButton", s[0]);
        // s[1] is the result after giving up; its score is checked against s[0] to show the run
        // went on after the ad.
        Assert.Contains("ResultText: Score: " + Score(s[1]), s[1]);
        Assert.True(Score(s[1]) > Score(s[0]));
        Assert.Equal(1, (int)game.ReadSave()["GameStats"]["STAT_TIMES_HIGHSCORE_CONTINUE_USED"]["Count"]);
    }

    [Fact]
    public void ACareerHighscoreLevelIsCompletedWhenItsScoreTargetIsReached()
    {
        using var game = Returning(g =>
        {
            JObject d = g.ReadSave();
            // Marks every career level complete except the one named "11", so that one is the
            // level the career Play button starts.
            foreach (JProperty l in d["CareerLevelsDataDict"].Children<JProperty>().Where(l => l.Name != "11"))
                l.Value["isComplete"] = true;
            g.WriteSave("DRData.DRS", d);
        });
        // The track is drawn at random, and its wind blocks can blow a drone that only flies straight into a wall: then
        // the player continues for an ad and presses Accelerate again. Each round is 2.5 s of flight.
        string[] fly = { "wait 2", "tap ContinueAdButton", "hold AccelerateButton" };
        // 12 rounds of flight, a screen, 6 more rounds, a screen, then home and Play for the
        // career progress screen.
        string output = game.Play(new[] { "tap PlayButton", "tap CareerButton", "wait 2", "tap PlayButton", "wait 4", "hold AccelerateButton" }
            .Concat(Enumerable.Repeat(fly, 12).SelectMany(step => step)).Append("screen")
            .Concat(Enumerable.Repeat(fly, 6).SelectMany(step => step)).Concat(new[] { "screen", "tap HomeButton", "wait 2", "tap PlayButton", "screen" }).ToArray());
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        // After the first 12 rounds the score is still under the 10000 target and no result is
        // shown.
        Assert.True(Score(s[0]) < 10000);
        Assert.DoesNotContain("ResultText", s[0]);
        Assert.Contains("ResultText: Objective Complete", s[1]);
        Assert.Contains("RewardForText: Objective Complete\n  RewardAmtText: 2000", s[1]);
        Assert.Contains("RewardForText: Total XP\n  RewardAmtText: 500", s[1]);
        // With level 11 done, all twelve levels count as complete.
        Assert.Contains("CareerProgressText: 12/12", s[2]);
    }

    [Fact]
    public void FogIsLockedBelowItsLevelAndOpensWithAKey()
    {
        using var game = Returning(g =>
        {
            JObject vs = g.ReadSave("VSData.DRS");
            // Gives the player one key before the run starts.
            vs["items"]["velterel_dr_key"]["_balance"] = 1;
            g.WriteSave("VSData.DRS", vs);
        });
        string output = game.Play("tap PlayButton", "tap EndlessButton", "screen", "tap FogUnlockButton", "tap UnlockButton", "screen");
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        Assert.Contains("[SunnyButton]\n", s[0]);
        // Before the unlock Fog is off and shows level 8 as its requirement, while Sunny is open.
        Assert.Contains("[FogButton] (off)\n  FogLevelReqText: 8", s[0]);
        Assert.Contains("[FogButton]\n", s[1]);
        Assert.DoesNotContain("FogUnlockButton", s[1]);
        // The key opens only Fog; Night stays off.
        Assert.Contains("[NightButton] (off)", s[1]);
        // The unlock spends the key.
        Assert.Equal(0, (int)game.ReadSave("VSData.DRS")["items"]["velterel_dr_key"]["_balance"]);
        // The waiver is saved: the next start shows Fog open.
        Assert.Contains("[FogButton]\n", GameSession.LastScreen(game.Play("tap PlayButton", "tap EndlessButton", "screen")));
    }
}
