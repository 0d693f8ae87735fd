/*
 * Starts the game once on a fresh data folder and checks the main menu's zero cash and gold, level
 * 1, ten battery charges and both save files, then starts it again on the same folder, where
 * BootCount must rise from 1 to 2.
 */
using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootsToTheMainMenuAndReadsItsSavesBackOnTheNextStart()
    {
        using var game = new GameSession();
        string screen = GameSession.LastScreen(game.Play("wait 1", "screen"));
        Assert.StartsWith("== MainMenu ==", screen);
        Assert.Contains("CashText: 0", screen);
        Assert.Contains("GoldText: 0", screen);
        Assert.Contains("LevelText: 1", screen);
        Assert.Contains("(BatteryCharge) x10", screen);
        Assert.Contains("[PlayButton]", screen);
        Assert.True(File.Exists(Path.Combine(game.DataDir, "DRData.DRS")));
        Assert.True(File.Exists(Path.Combine(game.DataDir, "VSData.DRS")));
        Assert.Equal(1, (int)game.PlayerPrefs()["BootCount"]);

        string again = GameSession.LastScreen(game.Play("screen"));
        Assert.StartsWith("== MainMenu ==", again);
        Assert.Contains("CashText: 0", again);
        Assert.Equal(2, (int)game.PlayerPrefs()["BootCount"]);
    }
}
