/*
 * Checks objectives, achievements, settings, the profile and reminders on a fresh profile, using
 * the cheat menu to add won and lost 1v1 games without racing. Results are read from the printed
 * screens and from the files the game writes: the save, playerprefs.json and notifications.json.
 * Several tests run the game twice on the same data folder, so the second run shows only what the
 * first one saved. Achieved reads one achievement's IsAchieved flag from the save.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class ObjectivesSettingsTests
{
    static bool Achieved(GameSession game, string id) => (bool)game.ReadSave()["GameAchievements"][id]["IsAchieved"];

    static void NoErrors(string output) => Assert.DoesNotContain("\n! ", output);

    [Fact]
    public void AnObjectivesRewardIsClaimedOnceItsTargetIsMetAndTheNextTargetIsKept()
    {
        using var game = new GameSession();
        // The battery cheat saves the won game, so only the claim's own save can keep it from paying again.
        string output = game.Play("tap CheatMenuButton", "tap DebugRTMWinButton", "tap DebugBatteryButton", "tap CloseCheatMenuButton",
            "screen", "tap ObjectivesButton", "wait 1", "tap RewardButton", "wait 1");
        NoErrors(output);
        Assert.Contains("[ObjectivesButton]\n  (ExclamationMark)", output);
        string screen = GameSession.LastScreen(output);
        // The claim paid once, leaving 100 cash.
        Assert.Contains("CashText: 100", screen);
        // The Play 5 goal counts the one cheat win as 1/5, so its button stays off.
        Assert.Contains("ObjectiveText: Play 5 games in 1v1\n  ProgressCountText: 1/5\n[RewardButton] (off)", screen);
        Assert.Contains("ObjectiveText: Win 1 games in 1v1\n  ProgressCountText: 1/1\n[RewardButton]\n", screen);

        // A second run taps the reward again; the cash staying at 100 shows the claim was saved
        // and is not paid twice.
        screen = GameSession.LastScreen(game.Play("tap ObjectivesButton", "wait 1", "tap RewardButton", "wait 1"));
        Assert.Contains("CashText: 100", screen);
        Assert.Contains("ObjectiveText: Play 5 games in 1v1\n  ProgressCountText: 1/5\n[RewardButton] (off)", screen);
    }

    [Fact]
    public void ObjectivesCountTheirStatisticAndClassGamesOnlyInTheClassPlayed()
    {
        using var game = new GameSession();
        string screen = GameSession.LastScreen(game.Play("tap CheatMenuButton", "tap DebugRTMWinButton", "tap DebugRTMWinButton",
            "tap DebugRTMLossButton", "tap DebugRTMWinButton", "tap CloseCheatMenuButton", "tap ObjectivesButton", "wait 1", "screen"));
        // The order win, win, loss, win reaches a 2-game streak on the first two wins.
        Assert.Contains("Get a 2 win streak in 1v1\n  ProgressCountText: 2/2\n[RewardButton]\n", screen);
        Assert.Contains("Win 1 games in 1v1\n  ProgressCountText: 1/1", screen);
        // Four cheat games count toward class C and none toward class B; the progress shown stops
        // at the target, as 3/3 and 1/1 show.
        Assert.Contains("Play 3 games in C class\n  ProgressCountText: 3/3", screen);
        Assert.Contains("Play 3 games in B class\n  ProgressCountText: 0/3", screen);
    }

    [Fact]
    public void AnAchievementUnlockedWhileSignedInIsKeptAfterARestart()
    {
        using var game = new GameSession();
        // Tapping Achievements first signs in, so the five wins that follow are counted while
        // signed in.
        string output = game.Play("tap AchievementsButton", "tap CheatMenuButton", "tap DebugRTMWinButton", "tap DebugRTMWinButton",
            "tap DebugRTMWinButton", "tap DebugRTMWinButton", "tap DebugRTMWinButton");
        NoErrors(output);
        Assert.Contains("ProfileNameText: Player", output);
        Assert.True(Achieved(game, "YOUR_ACHIEVEMENT_ID_RTM_HATTRICK"));

        // A second run that only waits must still read the achievement from the save.
        game.Play("wait 1");
        Assert.True(Achieved(game, "YOUR_ACHIEVEMENT_ID_RTM_HATTRICK"));
    }

    [Fact]
    public void AchievementsWaitForSignInAndUnlockOnlyPastTheirCount()
    {
        using var game = new GameSession();
        game.Play("tap CheatMenuButton", "tap DebugRTMWinButton", "tap DebugRTMWinButton", "tap DebugRTMWinButton",
            "tap DebugRTMWinButton", "tap DebugRTMWinButton");
        // Five wins without signing in unlock nothing.
        Assert.False(Achieved(game, "YOUR_ACHIEVEMENT_ID_RTM_HATTRICK"));

        // Signing in re-checks every achievement; the next save keeps the result.
        game.Play("tap AchievementsButton", "tap CheatMenuButton", "tap DebugRTMLossButton");
        Assert.True(Achieved(game, "YOUR_ACHIEVEMENT_ID_RTM_HATTRICK"));
        // Wins alone do not pass this achievement's count.
        Assert.False(Achieved(game, "YOUR_ACHIEVEMENT_ID_RTM_WINNER"));
    }

    [Fact]
    public void SettingsAreSavedAndReadBackAfterARestart()
    {
        using var game = new GameSession();
        string output = game.Play("tap SettingsButton", "slide MusicSlider -20", "slide SensitivitySlider 1.5",
            "tap JoystickToggle", "tap LeftHandToggle", "tap CreditsButton", "screen", "tap CloseButton", "tap CloseButton");
        NoErrors(output);
        Assert.Contains("CreditsText: Credits", output);
        // Volume and sensitivity are kept in playerprefs.json, while the control type is kept in
        // the save.
        Assert.Equal(-20f, (float)game.PlayerPrefs()["MusicVolume"]);
        Assert.Equal(1.5f, (float)game.PlayerPrefs()["ControlSensitivity"]);
        Assert.Equal(1, (int)game.ReadSave()["userSelectedControlType"]);

        string screen = GameSession.LastScreen(game.Play("tap SettingsButton", "screen"));
        // The second run reads the settings back; SFX, never moved, stays at 0.
        Assert.Contains("MusicSlider: -20\nSFXSlider: 0\nSensitivitySlider: 1.5", screen);
        // Each toggle pair allows one choice, so picking Joystick and Left turns off Accelerometer
        // and Right.
        Assert.Contains("[ ] AccelerometerToggle\n[x] JoystickToggle\n[ ] RightHandToggle\n[x] LeftHandToggle", screen);
    }

    [Fact]
    public void ControlAndHandChosenInTheTutorialStayWhenTheSettingsSeenBeforeOpenAgain()
    {
        using var game = new GameSession();
        // Opening Settings before the first Play marks them as seen; the tutorial then sets
        // joystick and left hand, and the pause menu's Settings must show those choices.
        string output = game.Play("tap SettingsButton", "tap CloseButton", "tap PlayButton", "wait 2", "tap JoystickToggle", "tap LeftHandToggle",
            "tap DoneButton", "wait 3", "tap OkButton", "wait 2", "tap PauseButton", "tap SettingsButton", "screen");
        NoErrors(output);
        Assert.Contains("[ ] AccelerometerToggle\n[x] JoystickToggle\n[ ] RightHandToggle\n[x] LeftHandToggle", GameSession.LastScreen(output));
        // The tutorial's hand choice is stored as -1 in prefs and the control type as 1 in the
        // save.
        Assert.Equal(-1, (int)game.PlayerPrefs()["HandType"]);
        Assert.Equal(1, (int)game.ReadSave()["userSelectedControlType"]);
    }

    [Fact]
    public void TheProfileListsTheVisibleStatisticsAndSignsInAndOut()
    {
        using var game = new GameSession();
        string output = game.Play("tap CheatMenuButton", "tap DebugRTMWinButton", "tap DebugRTMLossButton", "tap CloseCheatMenuButton",
            "tap ProfileButton", "wait 1", "screen", "tap LogInOutButton");
        NoErrors(output);
        // Signed out, the profile shows Guest, a Sign In button and 0 minutes played.
        Assert.Contains("ProfileName: Guest\n[LogInOutButton]\n  LogInOutButtonText: Sign In\n  DescriptionText: Time played\n  ValueText: 0 mins", output);
        Assert.Contains("DescriptionText: Career Progress\n  ValueText: 0.0%", output);
        Assert.Contains("DescriptionText: 1v1 wins\n  ValueText: 1\n  DescriptionText: 1v1 losses\n  ValueText: 1", output);
        // Only statistics marked visible are listed, so the RTM game total is absent.
        Assert.DoesNotContain("Total RTM Games", output);
        // After tapping LogInOutButton the profile shows the signed-in name and Sign Out.
        Assert.Contains("ProfileName: Player\n[LogInOutButton]\n  LogInOutButtonText: Sign Out", GameSession.LastScreen(output));
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheRemindersAndComingBackCancelsThem()
    {
        using var game = new GameSession();
        string notifications = Path.Combine(game.DataDir, "notifications.json");
        game.Play("background");
        JArray scheduled = JArray.Parse(File.ReadAllText(notifications));
        // Reminder 14 is set 14 × 86400 = 1,209,600 after going to the background, fourteen days
        // if Time counts seconds.
        Assert.Contains(scheduled, n => (int)n["Id"] == 14 && (int)n["Time"] == 14 * 86400);
        Assert.Contains(scheduled, n => ((string)n["Message"]).Contains("starter pack"));

        game.Play("background", "foreground");
        // Coming back to the foreground cancels every reminder, leaving the file an empty list.
        Assert.Empty(JArray.Parse(File.ReadAllText(notifications)));
    }
}
