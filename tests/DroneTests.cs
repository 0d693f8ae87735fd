/*
 * Drives the drone garage through scripted sessions and checks both the last screen dump and the
 * save. The sessions cover buying with and without enough cash, buying paint, filtering the
 * nameplate, and unlocking a level-locked drone with a key written into the item save. Give
 * prefixes commands that add cash through the cheat menu, and XP too when it is above 0. Screen
 * asserts that the output holds no "\n! " and returns the last dump.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class DroneTests
{
    /// Cash and XP come through the main menu's cheat menu, as the game offers them.
    static string[] Give(int cash, int xp, params string[] then) =>
        new[] { "tap CheatMenuButton", "type CashField " + cash, "tap GiveCashButton" }
            .Concat(xp > 0 ? new[] { "type XPField " + xp, "tap GiveXPButton" } : new string[0])
            .Append("tap CloseCheatMenuButton").Concat(then).ToArray();

    static string Screen(string output)
    {
        Assert.DoesNotContain("\n! ", output);
        return GameSession.LastScreen(output);
    }

    [Fact]
    public void BuyingACashDroneWithEnoughCashSelectsItAndTheMainMenuShowsLessCash()
    {
        using var game = new GameSession(); // 144 XP is level 2, hornet's level, and pays 200 cash
        EconomyTests.SkipFirstBoot(game);
        // the menu is closed and opened again first, so its slots are re-enabled
        string output = game.Play(Give(2000, 144, ["tap DronesButton", "tap BackButton", "tap DronesButton", "tap NextButton", "tap BuyButton", "tap DoneButton", "wait 1", "screen",
            .. EconomyTests.ToTheCareerMapAndBack, "tap DronesButton", "screen"]));
        string[] screens = GameSession.Screens(output);
        // 2000 given plus 200 for reaching level 2 makes 2200, and 700 left means hornet costs
        // 1500.
        Assert.Contains("CashText: 700", screens[0]);
        string menu = Screen(output);
        // the scene loads of the trip leave the quick-select strip its slots
        Assert.Equal(9, menu.Split("[UI_DroneQuickSelectSlot]").Length - 1);
        Assert.Contains("(hornet)\n  DroneNameText: Hornet\n  (ClassCIcon)\n  (TickMarkIcon)", menu);
        JObject save = game.ReadSave();
        Assert.Equal("hornet", (string)save["CurrentSelectedDroneID"]);
        Assert.True((bool)save["DronesDataDict"]["hornet"]["isBought"]);
    }

    [Fact]
    public void TooLittleCashShowsThePopupAndBuysNothing()
    {
        using var game = new GameSession();
        string screen = Screen(game.Play(Give(800, 144, "tap DronesButton", "tap NextButton", "tap BuyButton", "screen")));
        // 800 plus 200 makes 1000, which is 500 short of hornet's 1500.
        Assert.Contains("500</color> more Cash Required!", screen);
        Assert.Contains("[DoneButton] (off)", screen);
        Assert.False((bool)game.ReadSave()["DronesDataDict"]["hornet"]["isBought"]);
    }

    [Fact]
    public void PaintingAnOwnedDroneAndBuyingThePaintSavesTheColourWhereThePlayerTapped()
    {
        using var game = new GameSession();
        string screen = Screen(game.Play(Give(1000, 0, "tap DronesButton", "tap CustomizeButton", "drag PaintPicker 75 -25",
            "tap BuyButton", "tap CloseButton", "tap DoneButton", "wait 1", "screen")));
        Assert.Contains("CashText: 750", screen); // class C paint costs 250
        // The paint is saved under scout, the drone the garage shows when NextButton is not
        // tapped.
        Assert.Equal("0000FF", (string)game.ReadSave()["DronesDataDict"]["scout"]["customizationData"]["paintData"]["_paintColorHex"]);
    }

    [Fact]
    public void ABadWordTypedOnTheNameplateIsReplaced()
    {
        using var game = new GameSession();
        string screen = Screen(game.Play("tap DronesButton", "tap CustomizeButton", "tap NameplateTab", "type NameplateInput crap", "screen"));
        Assert.Contains("NameplateText: ****", screen);
    }

    [Fact]
    public void ALevelLockedDroneOpensWithAKey()
    {
        using var game = new GameSession();
        game.Play("quit"); // keys come only from the store, so the key is put into the save the game wrote
        JObject vs = game.ReadSave("VSData.DRS");
        vs["items"]["velterel_dr_key"]["_balance"] = 1;
        game.WriteSave("VSData.DRS", vs);
        string screen = Screen(game.Play("tap DronesButton", "tap NextButton", "tap BuyButton", "tap UnlockButton", "screen"));
        Assert.Contains("BuyButtonText: Buy", screen);
        Assert.DoesNotContain("LevelReqText", screen);
        Assert.DoesNotContain("[UnlockButton]", screen);
        Assert.True((bool)game.ReadSave()["DronesDataDict"]["hornet"]["isFreeFromLevelReq"]);
        // Unlocking spends the key, so its balance drops from 1 to 0.
        Assert.Equal(0, (int)game.ReadSave("VSData.DRS")["items"]["velterel_dr_key"]["_balance"]);
    }
}
