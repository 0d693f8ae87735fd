using Xunit;

public class UISystemTests
{
    [Fact]
    public void MultiplayerWhileSignedOutAsksToSignInAndItsOkRunsTheSignIn()
    {
        using var game = new GameSession();
        string output = game.Play("tap MultiplayerButton", "screen", "tap OkButton", "wait 1", "screen");
        string[] screens = output.Split("> screen");
        Assert.Contains("InfoText: Sign into Google Play", screens[1]);
        Assert.Contains("[OkButton]", screens[1]);
        Assert.Contains("ProfileNameText: Guest", screens[1]);
        string last = GameSession.LastScreen(output);
        Assert.DoesNotContain("Sign into Google Play", last);
        Assert.DoesNotContain("[OkButton]", last);
        Assert.Contains("ProfileNameText: Player", last);
        Assert.DoesNotContain("\n! ", output);
    }

    [Fact]
    public void TwoToastsAskedForAtOnceShowOneAfterTheOther()
    {
        // Jumping from level 1 to 3 unlocks hornet (level 2) and wasp (level 3) in one go.
        using var game = new GameSession();
        string output = game.Play("tap CheatMenuButton", "type XPField 400", "tap GiveXPButton", "wait 4", "wait 4");
        string[] screens = output.Split("\n> ");
        Assert.Contains("(hornet)\n  InfoText: Unlocked Hornet", screens[3]);
        Assert.DoesNotContain("Unlocked Wasp", screens[3]);
        Assert.Contains("(wasp)\n  InfoText: Unlocked Wasp", screens[4]);
        Assert.DoesNotContain("Unlocked Hornet", screens[4]);
        Assert.DoesNotContain("Unlocked", screens[5]);
        Assert.DoesNotContain("\n! ", output);
    }
}
