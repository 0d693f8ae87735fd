using Xunit;

public class DebugToolsTests
{
    [Fact]
    public void InspectorEditsAnIntFieldOfAListedObject()
    {
        using var game = new GameSession();
        string output = game.Play("tap ET_MaximizeButton", "tap ET_ListItem(Clone)", "wait 1", "tap UIBatteryBar", "wait 1",
            "tap lowBatteryCount", "tap ET_EditSaveButton", "type ET_ValueInput 7", "tap ET_EditSaveButton",
            "tap ET_CloseButton", "tap lowBatteryCount", "screen");
        // The reopened window reads the field back from the main menu's battery bar.
        string screen = GameSession.LastScreen(output);
        Assert.Contains("PathText: UI_MainMenu > UIBatteryBar", screen);
        Assert.Contains("ET_ValueInput: \"7\"", screen);
        Assert.DoesNotContain("\n! ", "\n" + output);
    }

    [Fact]
    public void CheatMenuGiveCashRaisesTheCashOnTheMainMenu()
    {
        using var game = new GameSession();
        string output = game.Play("tap CheatMenuButton", "type CashField 500", "tap GiveCashButton", "wait 1", "screen");
        Assert.Contains("CashText: 500", GameSession.LastScreen(output));
        Assert.DoesNotContain("\n! ", "\n" + output);
    }

    [Fact]
    public void CheatMenuTakesNegativeAmountsAndIgnoresText()
    {
        using var game = new GameSession();
        string output = game.Play("tap CheatMenuButton", "type CashField 500", "tap GiveCashButton", "type CashField -200",
            "tap GiveCashButton", "type CashField abc", "tap GiveCashButton", "wait 1", "screen");
        Assert.Contains("CashText: 300", GameSession.LastScreen(output));
    }
}
