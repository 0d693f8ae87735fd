/*
 * Drives the in-game inspector and the cheat menu through scripted sessions. An int field of the
 * main menu's battery bar and a colour field of a TestScript object are edited, then read back by
 * reopening their windows. A nested list window is opened after browsing to another script, and
 * the cheat menu's cash field is fed numbers and text.
 */
using Xunit;

public class DebugToolsTests
{
    [Fact]
    public void InspectorEditsAnIntFieldOfAListedObjectAndTheTestScriptsColour()
    {
        using var game = new GameSession();
        string output = game.Play("tap ET_MaximizeButton", "tap ET_ListItem(Clone)", "wait 1", "tap UIBatteryBar", "wait 1",
            "tap lowBatteryCount", "tap ET_EditSaveButton", "type ET_ValueInput 7", "tap ET_EditSaveButton",
            "tap ET_CloseButton", "tap lowBatteryCount", "screen", "tap ET_CloseButton", "tap ET_HomeButton", "tap TestObject",
            "tap TestScript", "tap testColor", "tap ET_EditSaveButton", "type ET_HexInput FF8000", "tap ET_EditSaveButton",
            "tap ET_CloseButton", "tap testColor", "screen");
        // The reopened windows read the fields back from the main menu's battery bar and TestScript.
        string[] screens = GameSession.Screens(output);
        Assert.Contains("PathText: UI_MainMenu > UIBatteryBar", screens[0]);
        Assert.Contains("ET_ValueInput: \"7\"", screens[0]);
        // FF8000 reads back as 255, 128 and 0, with alpha at 255.
        Assert.Contains("PathText: TestObject > TestScript\n  NameText: testColor\n  TypeText: Color\n  (RGBA(255, 128, 0, 255))", screens[1]);
        // The leading newline lets a "! " on the output's first line count too.
        Assert.DoesNotContain("\n! ", "\n" + output);
    }

    [Fact]
    public void InspectorOpensANestedListOfItsOwnScriptAfterBrowsingToAnotherScript()
    {
        using var game = new GameSession();
        string output = game.Play("tap ET_MaximizeButton", "tap TestObject", "tap TestScript", "wait 1", "tap nestedStrList",
            "tap ET_HomeButton", "tap UI_MainMenu", "tap UIBatteryBar", "tap Open", "wait 1", "screen");
        // The nested window watches TestScript's field, not the script the inspector shows now.
        Assert.Contains("NameText: nestedStrList[0]\n  TypeText: List\n  CountText: 4", GameSession.LastScreen(output));
        Assert.DoesNotContain("\n! ", "\n" + output);
    }

    [Fact]
    public void CheatMenuTakesNegativeAmountsAndIgnoresText()
    {
        using var game = new GameSession();
        string output = game.Play("tap CheatMenuButton", "type CashField 500", "tap GiveCashButton", "type CashField -200",
            "tap GiveCashButton", "type CashField abc", "tap GiveCashButton", "wait 1", "screen");
        // 500 then -200 leaves 300, and "abc" changes nothing.
        Assert.Contains("CashText: 300", GameSession.LastScreen(output));
    }
}
