/*
 * Plays multiplayer races against a peer that stands in for the other player, reached by quick
 * match or by a friend's invitation, and checks the fee and battery taken, the result and the
 * win/loss record kept in the profile. Output is split on "\n> ", so element k begins with the
 * echo of command k-1 and holds what it printed, which is how fixed indexes pick screens. Because
 * the track is random, a race's outcome is read from the printed times by TimesWin rather than
 * fixed in advance. The last test checks ScoringSystem.IsRTMWin directly on score data.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MultiplayerTests
{
    // 1000 cash from the cheat menu, then Multiplayer's prompt signs the player in to Google Play.
    static readonly string[] SignedInWithCash = { "tap CheatMenuButton", "type CashField 1000", "tap GiveCashButton", "tap CloseCheatMenuButton",
        "tap MultiplayerButton", "tap OkButton", "wait 1" };

    // The race track is drawn at random, and its wind blocks can blow a drone that only flies straight into a wall: the
    // drone comes back standing, and the player presses Accelerate again. 48 s of flight.
    static readonly string[] Race = Enumerable.Repeat(new[] { "wait 3.5", "hold AccelerateButton" }, 12).SelectMany(step => step).ToArray();

    // The outcome the result's race times decide: the shorter time wins ("mm:ss:fff", a non-finisher's DNF sorts last).
    static bool TimesWin(string result)
    {
        // Each match is one player's time, in the order the result screen lists them.
        MatchCollection times = Regex.Matches(result, @"P[12]RaceTimeText: (\S+)");
        // Zero-padded times compare as text in time order: "00:40:900" against "00:41:200" differs
        // first at '0' < '1', so the first player wins; equal times give no win.
        return string.CompareOrdinal(times[0].Groups[1].Value, times[1].Groups[1].Value) < 0;
    }

    [Fact]
    public void SignedInPlayerRacesTheLoopbackPeerInClassCToTheResultAndTheProfileKeepsIt()
    {
        using var game = new GameSession();
        string output = game.Play([.. SignedInWithCash, "tap MultiplayerButton", "tap UI_MPClassSelector",
            "tap QuickMatchButton", "wait 4", "wait 8", "hold AccelerateButton", "hold FlipButton", "tilt 0.2 0", "tilt 0 0",
            "release FlipButton", .. Race]);
        string[] screens = output.Split("\n> ");
        // Element 5 follows the first tap of Multiplayer, which asks to sign in before anything
        // else.
        Assert.Contains("InfoText: Sign into Google Play", screens[5]);
        // Element 8 is the class selector: class C costs 400 to enter and pays 800 to the winner.
        Assert.Contains("(ClassCIcon)\n  FeeAmtText: 400\n  RewardAmtText: 800", screens[8]);
        Assert.Contains("StatusText: Searching...", screens[10]);
        string room = screens[11];
        // the fee and a battery are taken when the countdown ends
        Assert.Contains("CashText: 1000", room);
        Assert.Contains("(BatteryCharge) x10", room);
        Assert.Contains("P2Name: Opponent", room);
        Assert.Contains("(StartingGameIndicator)", room);
        // Element 12 follows "wait 8", by which time the countdown has ended and the race level is
        // loaded.
        Assert.StartsWith("wait 8\n== MainLevel ==", screens[12]);
        string result = GameSession.LastScreen(output);
        bool win = TimesWin(result);
        Assert.Contains("Heading: You " + (win ? "Win!" : "Lose!"), result);
        Assert.Matches(@"P1RaceTimeText: 00:\d\d:\d+", result);
        Assert.Contains("P2Name: Opponent", result);
        // A first race leaves either one win or one loss.
        string record = win ? "1 W / 0 L [100%]" : "0 W / 1 L [0%]";
        Assert.Contains("P1StatsText: " + record, result);
        // The flip's combo cash the HUD showed is paid with the result, on top of a win's class reward.
        Assert.Contains("RewardForText: Flip Bonus\n  RewardAmtText: 10", result);
        // 810 is the 800 class reward plus the 10 flip bonus; a loss pays only the 10.
        Assert.Contains("RewardForText: Total Cash\n  RewardAmtText: " + (win ? 810 : 10), result);
        Assert.DoesNotContain("\n! ", output);

        // A second run signs in again through the prompt and opens the class selector, which must
        // show the record and one battery fewer, both read back from storage.
        string again = GameSession.LastScreen(game.Play("tap MultiplayerButton", "tap OkButton", "wait 1", "tap MultiplayerButton", "tap UI_MPClassSelector"));
        Assert.Contains("P1StatsText: " + record, again);
        Assert.Contains("(BatteryCharge) x9", again);
    }

    [Fact]
    public void AnOpponentWhoLeavesDuringTheCountdownCostsNoFeeAndNoBattery()
    {
        using var game = new GameSession();
        string output = game.Play([.. SignedInWithCash, "tap MultiplayerButton", "tap UI_MPClassSelector",
            "tap QuickMatchButton", "wait 4", "friend leaves", "wait 4", "screen"]);
        Assert.DoesNotContain("\n! ", output);
        // Element 11 is the room after "wait 4", with the countdown already started when the
        // opponent leaves.
        Assert.Contains("(StartingGameIndicator)", output.Split("\n> ")[11]);
        string screen = GameSession.LastScreen(output);
        // After the opponent leaves, the player is back at the main menu with the 1000 cash and 10
        // batteries untouched.
        Assert.StartsWith("== MainMenu ==", screen);
        Assert.Contains("CashText: 1000", screen);
        Assert.Contains("(BatteryCharge) x10", screen);
    }

    [Fact]
    public void ARematchRacesAgainForAnotherFeeAndBatteryThenHomeReturnsToTheMenu()
    {
        using var game = new GameSession();
        string output = game.Play([.. SignedInWithCash, "tap MultiplayerButton", "tap UI_MPClassSelector", "tap QuickMatchButton",
            "wait 12", "hold AccelerateButton", .. Race,
            "tap RematchButton", "wait 12", "release AccelerateButton", "hold AccelerateButton", .. Race, "screen", "tap HomeButton", "wait 3", "tap ProfileButton"]);
        Assert.DoesNotContain("\n! ", output);
        Assert.Contains("InfoText: Rematch request sent", output);
        string[] screens = output.Split("\n> ");
        // The first result is the element just before the rematch tap; the second is the "screen"
        // output, fourth from the end before home, wait and profile.
        string first = screens[Array.FindIndex(screens, x => x.StartsWith("tap RematchButton")) - 1], second = screens[^4];
        int wins = (TimesWin(first) ? 1 : 0) + (TimesWin(second) ? 1 : 0);
        Assert.Contains("Heading: You " + (TimesWin(second) ? "Win!" : "Lose!"), second);
        // The record adds up both races, so wins and losses always total 2.
        Assert.Contains($"P1StatsText: {wins} W / {2 - wins} L", second);
        string home = GameSession.LastScreen(output);
        Assert.StartsWith("== MainMenu ==", home);
        // Each race took one battery: 10 - 2 = 8.
        Assert.Contains("(BatteryCharge) x8", home);
        // Cash earned counts the 1000 given and every reward, so two fees are what is missing.
        int earned = int.Parse(Regex.Match(home, @"Cash earned\n  ValueText: (\d+)").Groups[1].Value);
        // Two class C fees of 400 make the 800 that cash earned exceeds the cash held.
        Assert.Contains("CashText: " + (earned - 800) + "\n", home);
    }

    [Fact]
    public void AFriendsAcceptedInvitationOpensTheRoomTheFriendHostsAndRacesToTheResult()
    {
        using var game = new GameSession();
        string output = game.Play([.. SignedInWithCash, "friend invites", "tap ConfirmButton", "wait 3", "wait 12",
            "hold AccelerateButton", .. Race]);
        Assert.DoesNotContain("\n! ", output);
        string[] screens = output.Split("\n> ");
        // Element 8 follows "friend invites" and shows the challenge dialog.
        Assert.Contains("TitleText: Challenge Received\n  InfoText: Friend has challenged you for a game!", screens[8]);
        // The friend's participant id sorts first, so the friend hosts: the race starts on the track it sends.
        Assert.Contains("CashText: 1000", screens[10]);
        Assert.Contains("P2Name: Friend", screens[10]);
        Assert.Contains("(StartingGameIndicator)", screens[10]);
        string result = GameSession.LastScreen(output);
        Assert.Contains("Heading: You " + (TimesWin(result) ? "Win!" : "Lose!"), result);
        Assert.Contains("P2Name: Friend", result);
        // The friend finished too, so a real time is shown for P2.
        Assert.Matches(@"P2RaceTimeText: 00:\d\d:\d+", result);
    }

    [Fact]
    public void AnOpponentWhoLeavesMidRaceIsAnnouncedAndLosesAsANonFinisher()
    {
        using var game = new GameSession();
        string output = game.Play([.. SignedInWithCash, "tap MultiplayerButton", "tap UI_MPClassSelector",
            "tap QuickMatchButton", "wait 12", "hold AccelerateButton", "wait 5", "friend leaves", .. Race]);
        Assert.DoesNotContain("\n! ", output);
        // Element 14 is what "friend leaves" printed mid-race, five seconds in.
        string left = output.Split("\n> ")[14];
        Assert.StartsWith("friend leaves\n== MainLevel ==", left);
        Assert.Contains("InfoText: Opponent left", left);
        string result = GameSession.LastScreen(output);
        Assert.Contains("Heading: You Win!", result);
        // The opponent who left counts as a non-finisher and gives the player the win.
        Assert.Contains("P2RaceTimeText: DNF", result);
        Assert.Contains("P1StatsText: 1 W / 0 L [100%]", result);
    }

    [Fact]
    public void AFinisherBeatsANonFinisherAndTheShorterTimeWins()
    {
        // The first score is judged against the second: 40 beats 41, and a tie at 40 is no win.
        Assert.True(ScoringSystem.IsRTMWin(new RTMPlayerScoreData(true, 40f), new RTMPlayerScoreData(true, 41f)));
        Assert.False(ScoringSystem.IsRTMWin(new RTMPlayerScoreData(true, 40f), new RTMPlayerScoreData(true, 40f)));
        // A finisher with a long time still beats a non-finisher, and a non-finisher never beats a
        // finisher.
        Assert.True(ScoringSystem.IsRTMWin(new RTMPlayerScoreData(true, 90f), new RTMPlayerScoreData(false, 0f)));
        Assert.False(ScoringSystem.IsRTMWin(new RTMPlayerScoreData(false, 0f), new RTMPlayerScoreData(true, 90f)));
    }
}
