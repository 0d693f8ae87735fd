using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using RalraTo;
using UnityEngine;
using UnityEngine.Purchasing;
using VELTEREL.Store;
using Xunit;

public class EconomyTests
{
    // Rewrites the game's save between two runs, as time passing while the game was away would.
    static void EditSave(GameSession game, Action<SaveData> edit)
    {
        string path = Path.Combine(game.DataDir, "DRData.DRS");
        var serializer = new JsonSerializer();
        SaveData data;
        using (var reader = new BsonReader(File.OpenRead(path))) data = serializer.Deserialize<SaveData>(reader);
        edit(data);
        using (var writer = new BsonWriter(File.Create(path))) serializer.Serialize(writer, data);
    }

    static int SavedBatteries(GameSession game)
    {
        int count = -1;
        EditSave(game, data => count = data.batteryData.currBatteryCount);
        return count;
    }

    [Fact]
    public void ARaceStartUsesABatteryAndTheRechargeIntervalGivesItBack()
    {
        using var game = new GameSession();
        string race = game.Play("tap PlayButton", "wait 2");
        Assert.DoesNotContain("\n! ", race);
        Assert.StartsWith("== MainLevel ==", GameSession.LastScreen(race));
        Assert.Equal(9, SavedBatteries(game));

        EditSave(game, data => data.batteryData.batteryTimerStamp = DateTime.UtcNow.AddSeconds(-400));
        string menu = GameSession.LastScreen(game.Play("screen"));
        Assert.Contains("(BatteryCharge) x10", menu);
        Assert.Contains("BatteryTimerText: Full", menu);
        Assert.Equal(10, SavedBatteries(game));
    }

    [Fact]
    public void WhileTheGameRunsTheRechargeIntervalGivesABatteryBack()
    {
        using var game = new GameSession();
        game.Play();
        EditSave(game, data => { data.batteryData.currBatteryCount = 9; data.batteryData.batteryTimerStamp = DateTime.UtcNow; });
        string output = game.Play("wait 360", "wait 40");
        Assert.DoesNotContain("\n! ", output);
        string[] screens = output.Split("\n> ");
        Assert.Contains("(BatteryCharge) x9", screens[1]);
        Assert.Contains("(BatteryCharge) x10", screens[2]);
        Assert.Equal(10, SavedBatteries(game));
    }

    [Fact]
    public void WithNoBatteryTheDetailsOpenInsteadOfTheRaceAndARewardedAdAddsCharges()
    {
        using var game = new GameSession();
        game.Play();
        EditSave(game, data => { data.batteryData.currBatteryCount = 0; data.batteryData.batteryTimerStamp = DateTime.UtcNow; });
        File.WriteAllText(Path.Combine(game.DataDir, "playerprefs.json"), "{\"FirstTimeBoot\":1}");

        string output = game.Play("tap PlayButton", "tap CareerButton", "wait 2", "tap PlayButton", "tap WatchAdButton");
        Assert.DoesNotContain("\n! ", output);
        string[] screens = output.Split("\n> ");
        Assert.Contains("== CareerLevelsMap ==", screens[4]);
        Assert.Contains("LowBatteryText: Out of battery!", screens[4]);
        Assert.StartsWith("tap WatchAdButton\n~ ad: rewarded video\n==", screens[5]);
        Assert.DoesNotContain("LowBatteryText", screens[5]);
        Assert.Contains("(BatteryCharge) x2", screens[5]);
        Assert.Equal(2, SavedBatteries(game));
    }

    [Fact]
    public void ABuyInTheStoreAnswersPurchaseFailedAndGivesNothing()
    {
        using var game = new GameSession();
        string output = game.Play("tap StoreButton", "tap RemoveAdsBuy");
        string screen = GameSession.LastScreen(output);
        Assert.DoesNotContain("\n! ", output);
        Assert.Contains("RemoveAdsPrice: Buy", screen);
        Assert.Contains("InfoText: Purchase Failed", screen);
        Assert.Contains("[RemoveAdsBuy]", screen);
    }

    // In-process: only the test's own call to the billing stand-in pays; the game's store path grants.
    [Fact]
    public void APurchaseTheTestMarksPaidGivesItsItemsAndAnOwnedNonConsumableIsNotBoughtAgain()
    {
        string dir = Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        new GameObject("Store").AddComponent<Store>().Init(() => { });
        var pack = new GameObject("PackBuy").AddComponent<StoreBuyHelper>();
        pack.prod_id = "velterel_dr_starter_pack";
        var key = new GameObject("KeyBuy").AddComponent<StoreBuyHelper>();
        key.prod_id = "velterel_dr_key";
        int cash = VirtualStorage.GetItemBalance("Cash"), keys = VirtualStorage.GetItemBalance("velterel_dr_key");

        FakeBilling.MarkNextPurchasePaid("velterel_dr_starter_pack");
        pack.BuyMarketItem();
        pack.BuyMarketItem();
        FakeBilling.MarkNextPurchasePaid("velterel_dr_key");
        FakeBilling.MarkNextPurchasePaid("velterel_dr_key");
        key.BuyMarketItem();
        key.BuyMarketItem();

        Assert.Equal(1, VirtualStorage.GetItemBalance("velterel_dr_starter_pack"));
        Assert.Equal(cash + 10000, VirtualStorage.GetItemBalance("Cash"));
        Assert.Equal(keys + 2, VirtualStorage.GetItemBalance("velterel_dr_key"));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void TheMysteryBoxPaysOnceAndThenShowsItsTimer()
    {
        using var game = new GameSession();
        game.Play();
        EditSave(game, data => data.mysteryBoxData.LastOpenedTimerStamp = DateTime.UtcNow.AddHours(-5));

        string output = game.Play("tap MysteryBoxButton", "tap ClosedBox", "wait 3", "tap CollectButton", "tap ClosedBox", "wait 3", "screen");
        Assert.DoesNotContain("\n! ", output);
        string opened = output.Substring(output.IndexOf("> wait 3"));
        string reward = opened.Substring(opened.IndexOf("RewardAmountText: ") + 18).Split('\n')[0];
        Assert.True(int.Parse(reward) > 0);
        string screen = GameSession.LastScreen(output);
        Assert.True(screen.Contains("CashText: " + reward + "\n") || screen.Contains("GoldText: " + reward + "\n"));
        Assert.Contains("error: ClosedBox is not interactable", output);
        Assert.Contains("BoxTimerText: 03:59:", screen);
        Assert.Contains("MysteryBoxTimerText: 03:59:", screen);
    }

    [Fact]
    public void EscapeOpensTheQuitMenuCancelClosesItAndQuitEndsTheProgram()
    {
        using var game = new GameSession();
        string output = game.Play("key Escape", "tap CancelQuitButton", "key Escape", "tap QuitGameButton", "screen");
        Assert.DoesNotContain("\n! ", output);
        string[] screens = output.Split("\n> ");
        Assert.Contains("QuitMessageText: Do you want to quit?", screens[1]);
        Assert.DoesNotContain("[QuitGameButton]", screens[2]);
        Assert.Equal(5, screens.Length);
        Assert.StartsWith("tap QuitGameButton\n~ ad: interstitial\n==", screens[4]);
    }
}
