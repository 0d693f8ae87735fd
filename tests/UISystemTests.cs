/*
 * Drives the game through scripted commands in a GameSession and checks the printed text after
 * each one: that two unlock toasts raised together queue rather than overlap, and that each social
 * button opens its page.
 */
using Xunit;

public class UISystemTests
{
    [Fact]
    public void TwoToastsAskedForAtOnceShowOneAfterTheOther()
    {
        // Jumping from level 1 to 3 unlocks hornet (level 2) and wasp (level 3) in one go.
        using var game = new GameSession();
        string output = game.Play("tap CheatMenuButton", "type XPField 400", "tap GiveXPButton", "wait 4", "wait 4");
        // Piece i holds the i-th command and what it printed, with the text before the first
        // command in piece 0; so 3 is the GiveXP tap and 4 and 5 are the two waits.
        string[] screens = output.Split("\n> ");
        Assert.Contains("(hornet)\n  InfoText: Unlocked Hornet", screens[3]);
        Assert.DoesNotContain("Unlocked Wasp", screens[3]);
        Assert.Contains("(wasp)\n  InfoText: Unlocked Wasp", screens[4]);
        Assert.DoesNotContain("Unlocked Hornet", screens[4]);
        // By the second wait, both toasts have run out.
        Assert.DoesNotContain("Unlocked", screens[5]);
        Assert.DoesNotContain("\n! ", output);
    }

    [Fact]
    public void TheSocialButtonsOpenTheirPages()
    {
        using var game = new GameSession();
        string[] screens = game.Play("tap FacebookButton", "tap TwitterButton", "tap GooglePlusButton").Split("\n> ");
        Assert.StartsWith("tap FacebookButton\n~ opened https://www.facebook.com/", screens[1]);
        Assert.StartsWith("tap TwitterButton\n~ opened https://twitter.com/", screens[2]);
        Assert.StartsWith("tap GooglePlusButton\n~ opened https://plus.google.com/", screens[3]);
    }
}
