using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class RaceRulesTests
{
    static string Timer(string screen) => screen.Split('\n').First(l => l.Contains("TimerText:"));

    // The career map always offers the latest open level; each race is flown by holding Accelerate after "GO".
    static readonly string[] NextLevel = { "tap CareerMapButton", "wait 2", "tap PlayButton", "wait 3", "tap OkButton", "wait 3", "hold AccelerateButton" };

    [Fact]
    public void FlipsCarryAComboStarsWinAStarRunFogComesAndGoesAtTheWeatherTriggersAndOneCrashTooManyLosesACrashLimitedRun()
    {
        using var game = new GameSession();
        string[] tutorial = { "tap PlayButton", "wait 2", "tap DoneButton", "wait 3", "tap OkButton", "wait 2", "hold AccelerateButton",
            "wait 5", "tap OkButton", "wait 4", "tap OkButton", "release AccelerateButton", "hold AccelerateButton", "wait 18", "tap CloseButton" };
        string[] twoFlips = { "hold FlipButton", "tilt 0.2 0", "tilt 0 0", "release FlipButton",
            "hold FlipButton", "tilt -0.2 0", "tilt 0 0", "wait 0.5", "screen", "release FlipButton", "wait 4", "screen" };
        // Level 3 turns fog on at its first block's weather trigger and off (a 5 s fade) at its last block's.
        string output = game.Play(tutorial.Concat(NextLevel).Concat(twoFlips).Append("wait 8")
            .Concat(NextLevel).Concat(new[] { "wait 15", "screen", "tap CloseButton" })
            .Concat(NextLevel).Concat(new[] { "screen", "wait 10", "screen", "wait 10", "screen" })
            .Concat(NextLevel).Concat(new[] { "tilt 1 0", "wait 25", "screen" }).ToArray());
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        // A second flip within the combo's life carries it on, for twice the time; the combo then ends.
        Assert.Contains("ComboNumberText: 2\n  BonusText: +1.0s", s[0]);
        Assert.DoesNotContain("ComboNumberText", s[1]);
        // A pickup may hold several stars, so the run can end past its 10.
        Assert.True(int.Parse(Regex.Match(s[2], @"ObjectiveText: Collect 10 Stars in given time\n  ObjectiveProgressText: (\d+)/10").Groups[1].Value) >= 10);
        Assert.Contains("ResultText: Objective Complete", s[2]);
        Assert.Contains("RewardForText: Objective Complete\n  RewardAmtText: 300", s[2]);
        Assert.DoesNotContain("(fog)", s[3]);
        Assert.Contains("(fog)", s[4]);
        Assert.DoesNotContain("(fog)", s[5]);
        Assert.Contains("ObjectiveText: Dont crash more than 3 times\n  ObjectiveProgressText: 4/3", s[6]);
        Assert.Contains("ResultText: Objective Failed", s[6]);
        Assert.DoesNotContain("TimeUpText", s[6]);
        JToken levels = game.ReadSave()["CareerLevelsDataDict"];
        Assert.True((bool)levels["2"]["isComplete"]);
        Assert.True((bool)levels["3"]["isComplete"]);
        Assert.False((bool)levels["4"]["isComplete"]);
    }

    [Fact]
    public void AccelerateHeldAgainMidFlipKeepsTheDroneGoingAndBrakingDrainsTheCharge()
    {
        using var game = new GameSession();
        // In the tutorial race: Accelerate is let go and held again while the first flip turns.
        string output = game.Play("tap PlayButton", "wait 2", "tap DoneButton", "wait 3", "tap OkButton", "wait 2",
            "hold AccelerateButton", "wait 1", "hold FlipButton", "tilt 0.2 0", "release AccelerateButton", "hold AccelerateButton",
            "tilt 0 0", "release FlipButton", "screen", "hold BrakeButton", "screen");
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        // The brake charge bar (green while over a third full) shows only while the charge is below full.
        Assert.DoesNotContain("(RGBA(0, 255, 0, 255))", s[0]);
        Assert.Contains("(RGBA(0, 255, 0, 255))", s[1]);
    }

    [Fact]
    public void PauseHoldsTheRaceResumesWithACountdownRestartsForABatteryAndQuitsHome()
    {
        using var game = new GameSession();
        string output = game.Play("tap PlayButton", "wait 2", "tap DoneButton", "wait 3", "tap OkButton", "wait 2",
            "tap PauseButton", "screen", "wait 2", "screen", "tap SettingsButton", "screen", "tap CloseButton",
            "tap ResumeButton", "screen", "wait 2", "screen", "key Escape", "screen",
            "tap RestartButton", "wait 3", "screen", "tap DoneButton", "wait 3", "tap OkButton", "wait 3",
            "background", "foreground", "wait 2", "screen", "tap QuitButton", "wait 3", "screen");
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        Assert.Contains("PausedText: Paused", s[0]);
        Assert.Equal(Timer(s[0]), Timer(s[1]));
        Assert.Contains("MusicSlider", s[2]);
        Assert.DoesNotContain("PausedText", s[3]);
        Assert.Contains("GoText: ", s[3]);
        Assert.NotEqual(Timer(s[3]), Timer(s[4]));
        Assert.Contains("PausedText: Paused", s[5]);
        Assert.Contains("TimerText: 120.0", s[6]);
        Assert.Contains("[DoneButton]", s[6]);
        Assert.Contains("PausedText: Paused", s[7]);
        Assert.Contains("== MainMenu ==", s[8]);
        // The first race and the restart took a battery each.
        Assert.Contains("(BatteryCharge) x8", s[8]);
    }

    [Fact]
    public void StarsWinAStarRunAndCrashesPastTheLimitLoseACrashLimitedRun()
    {
        var stars = new LevelMap { _gameType = GameType.StarCollectRun, _starsToCollect = 10 };
        var crashes = new LevelMap { _gameType = GameType.LimitedCrashRun, _maxRespawns = 3 };
        Assert.True(ScoringSystem.IsCareerRaceWon(stars, false, 10, 0));
        Assert.False(ScoringSystem.IsCareerRaceWon(stars, false, 9, 0));
        Assert.True(ScoringSystem.IsCareerRaceWon(crashes, false, 0, 3));
        Assert.False(ScoringSystem.IsCareerRaceWon(crashes, false, 0, 4));
        Assert.False(ScoringSystem.IsCareerRaceWon(crashes, true, 0, 0));
        Assert.False(ScoringSystem.IsCareerRaceWon(new LevelMap { _gameType = GameType.Checkpoint }, true, 0, 0));
    }
}
