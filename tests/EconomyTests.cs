/*
 * Tests the game's economy: battery use and recharge, saved item balances, store purchases, the
 * starter pack, the rate prompt, interstitial timing, the mystery box and the quit menu. Many
 * tests run the game through GameSession and, between runs, read or rewrite its BSON save with
 * EditSave to set counts and time stamps. Their output is read by splitting it at each "\n> "
 * command echo or at "> tap PlayButton". EconomyInProcessTests instead buys through the store and
 * its view in the test's own process, then starts the game on the folder they saved to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using RalraTo;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using VELTEREL.Store;
using Xunit;

public class EconomyTests
{
    // Rewrites the game's save between two runs, as time passing while the game was away would.
    static void EditSave(GameSession game, Action<SaveData> edit)
    {
        // Also used only to read a value out, as SavedBatteries does; the save is rewritten from
        // the deserialized object either way.
        string path = Path.Combine(game.DataDir, "DRData.DRS");
        var serializer = new JsonSerializer();
        SaveData data;
        using (var reader = new BsonReader(File.OpenRead(path))) data = serializer.Deserialize<SaveData>(reader);
        edit(data);
        using (var writer = new BsonWriter(File.Create(path))) serializer.Serialize(writer, data);
    }

    // A player past the first boot: Play offers the career map, whose Back returns to the main menu.
    internal static void SkipFirstBoot(GameSession game) => File.WriteAllText(Path.Combine(game.DataDir, "playerprefs.json"), "{\"FirstTimeBoot\":1}");

    /// <summary>
    /// Each pass starts with tap PlayButton, so splitting the output at that command gives one part
    /// per trip, plus the part before the first trip.
    /// </summary>
    internal static readonly string[] ToTheCareerMapAndBack = { "tap PlayButton", "tap CareerButton", "wait 2", "tap BackButton", "wait 2" };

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

        // A stamp 400 seconds old makes the next start refill the one missing charge and report
        // Full.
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
        // After 360 seconds the count is still 9 and after 400 it is 10, so the interval lies
        // above 360 and at most 400 seconds.
        string output = game.Play("wait 360", "wait 40");
        Assert.DoesNotContain("\n! ", output);
        // Part 0 is the start, part 1 follows wait 360, and part 2 follows wait 40.
        string[] screens = output.Split("\n> ");
        Assert.Contains("(BatteryCharge) x9", screens[1]);
        Assert.Contains("(BatteryCharge) x10", screens[2]);
        Assert.Equal(10, SavedBatteries(game));
    }

    [Fact]
    public void ANewSaveWestOfUtcStartsTheBatteryTimerAtTheFirstStart()
    {
        using var game = new GameSession { TimeZone = "America/New_York" };
        game.Play();
        DateTime stamp = default;
        EditSave(game, data => stamp = data.batteryData.batteryTimerStamp);
        // The stamp, taken to UTC, must lie 0 to 10 minutes before now, so a stamp shifted by the
        // New York offset would miss by hours.
        Assert.InRange((DateTime.UtcNow - stamp.ToUniversalTime()).TotalMinutes, 0, 10);
    }

    [Fact]
    public void AnItemsBalanceInTheSaveIsKeptWhenTheGameSavesAgain()
    {
        using var game = new GameSession();
        game.Play();
        EditSave(game, data => data.virtualItemsData = new List<VirtualItemsData> { new VirtualItemsData("velterel_dr_key", 2) });
        game.Play("wait 1");
        List<VirtualItemsData> items = null;
        EditSave(game, data => items = data.virtualItemsData);
        // A missing item gives null through ?., so the assertion fails instead of throwing.
        Assert.Equal(2, items.Find(item => item.virtualItemID == "velterel_dr_key")?.balance);
    }

    [Fact]
    public void WithNoBatteryTheDetailsOpenInsteadOfTheRaceAndARewardedAdAddsCharges()
    {
        using var game = new GameSession();
        game.Play();
        // Zero charges with a fresh stamp, so no charge comes back before the taps.
        EditSave(game, data => { data.batteryData.currBatteryCount = 0; data.batteryData.batteryTimerStamp = DateTime.UtcNow; });
        SkipFirstBoot(game);

        string output = game.Play("tap PlayButton", "tap CareerButton", "wait 2", "tap PlayButton", "tap WatchAdButton");
        Assert.DoesNotContain("\n! ", output);
        // The parts are 0 the start, 1 PlayButton, 2 CareerButton, 3 the wait, 4 PlayButton on the
        // map with no battery, and 5 the rewarded ad, which takes the count from 0 to 2.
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
        // The failed buy leaves the price text at Buy and the buy button in place.
        Assert.Contains("RemoveAdsPrice: Buy", screen);
        Assert.Contains("InfoText: Purchase Failed", screen);
        Assert.Contains("[RemoveAdsBuy]", screen);
    }

    [Fact]
    public void TheStarterPackOpensAfter30MinutesOfPlayAndOnceAtAPointOfItsWindowAndBuyingItAnswersUnpaid()
    {
        using var game = new GameSession();
        game.Play();
        // 1800 seconds of play is the 30 minutes, and the pack's stamp is moved seven hours back.
        EditSave(game, data => { data.GameStats["STAT_PLAY_TIME"].SetCount(1800); data.starterPackData.StarterPackTimerStamp = DateTime.UtcNow.AddHours(-7); });
        SkipFirstBoot(game);

        string output = game.Play("tap StarterPackBuy", "tap StarterPackCloseButton", "tap PlayButton", "tap CareerButton", "wait 2",
            "tap StarterPackCloseButton", "tap BackButton", "wait 2");
        Assert.DoesNotContain("\n! ", output);
        // Part 0 is the start with the pack open, 1 its failed buy, 2 after closing it, 5 the
        // career map where it opens again, and 8 the main menu after Back, where it stays shut.
        string[] screens = output.Split("\n> ");
        Assert.Contains("[StarterPackBuy]", screens[0]);
        Assert.Contains("InfoText: Purchase Failed", screens[1]);
        Assert.DoesNotContain("[StarterPackBuy]", screens[2]);
        Assert.StartsWith("wait 2\n== CareerLevelsMap ==", screens[5]);
        Assert.Contains("[StarterPackBuy]", screens[5]);
        Assert.Contains("== MainMenu ==", screens[8]);
        Assert.DoesNotContain("[StarterPackBuy]", screens[8]);
        // The newline makes the match exact, so only a cash balance of 0 passes.
        Assert.Contains("CashText: 0\n", screens[8]);
    }

    [Fact]
    public void RateOurGameAsksAfter1200SecondsOfPlayLaterAsksAgainAfterAnother1200NoStopsItAndYesOpensTheStorePage()
    {
        using var game = new GameSession();
        SkipFirstBoot(game);
        string output = game.Play(["wait 1200", .. ToTheCareerMapAndBack, "tap LaterButton", .. ToTheCareerMapAndBack, "wait 1200",
            .. ToTheCareerMapAndBack, "tap NoButton", "wait 1200", .. ToTheCareerMapAndBack]);
        Assert.DoesNotContain("\n! ", output);
        // trips[1] ends with Later, trips[2] is the return right after it and then 1200 more
        // seconds, trips[3] ends with No and another 1200 seconds, and trips[4] is the return
        // after that.
        string[] trips = output.Split("> tap PlayButton");
        Assert.DoesNotContain("RateText", trips[0]);
        Assert.Contains("RateText", trips[1]);
        Assert.DoesNotContain("RateText", trips[2]);
        Assert.Contains("RateText", trips[3]);
        Assert.DoesNotContain("RateText", trips[4]);

        JObject prefs = game.PlayerPrefs();
        // RateOurGameResult is set to 0 in the prefs so that the next start shows the prompt at
        // once, for Yes to be tapped.
        prefs["RateOurGameResult"] = 0;
        File.WriteAllText(Path.Combine(game.DataDir, "playerprefs.json"), prefs.ToString());
        // Opening the store page shows up in the output as a "~ opened" line.
        Assert.Contains("> tap YesButton\n~ opened https://play.google.com/store/apps/", game.Play("tap YesButton"));
    }

    [Fact]
    public void TheInterstitialShowsOnTheFirstReturnToTheMainMenuNotAgainWithin150SecondsAndAgainAfter()
    {
        using var game = new GameSession();
        SkipFirstBoot(game);
        // trips[2] is the return right after the first one, and trips[3] is the return after 150
        // more seconds.
        string[] trips = game.Play([.. ToTheCareerMapAndBack, .. ToTheCareerMapAndBack, "wait 150", .. ToTheCareerMapAndBack]).Split("> tap PlayButton");
        Assert.Contains("~ ad: interstitial", trips[1]);
        Assert.DoesNotContain("~ ad: interstitial", trips[2]);
        Assert.Contains("~ ad: interstitial", trips[3]);
    }

    [Fact]
    public void TheMysteryBoxPaysOnceAndThenShowsItsTimer()
    {
        using var game = new GameSession();
        game.Play();
        // Last opened five hours ago, so the box is ready at the start.
        EditSave(game, data => data.mysteryBoxData.LastOpenedTimerStamp = DateTime.UtcNow.AddHours(-5));

        string output = game.Play("tap MysteryBoxButton", "tap ClosedBox", "wait 3", "tap CollectButton", "tap ClosedBox", "wait 3", "screen");
        Assert.DoesNotContain("\n! ", output);
        string opened = output.Substring(output.IndexOf("> wait 3"));
        // Adding 18 skips "RewardAmountText: ", which is 18 characters long, and the amount runs
        // to the end of that line.
        string reward = opened.Substring(opened.IndexOf("RewardAmountText: ") + 18).Split('\n')[0];
        Assert.True(int.Parse(reward) > 0);
        string screen = GameSession.LastScreen(output);
        // The box pays either cash or gold, so either balance may hold the reward.
        Assert.True(screen.Contains("CashText: " + reward + "\n") || screen.Contains("GoldText: " + reward + "\n"));
        Assert.Contains("error: ClosedBox is not interactable", output);
        // Both timers read just under four hours a few seconds after the box was opened.
        Assert.Contains("BoxTimerText: 03:59:", screen);
        Assert.Contains("MysteryBoxTimerText: 03:59:", screen);
    }

    [Fact]
    public void TheMysteryBoxTappedAgainRightAfterItsRewardPaysNoSecondReward()
    {
        using var game = new GameSession();
        game.Play();
        EditSave(game, data => data.mysteryBoxData.LastOpenedTimerStamp = DateTime.UtcNow.AddHours(-5));

        // the shake ends between two of the box's one-second ticks, and the box is tapped before the next tick
        string output = game.Play("tap MysteryBoxButton", "wait 0.7", "tap ClosedBox", "wait 1.55", "tap CollectButton", "tap ClosedBox", "wait 3", "screen");
        Assert.DoesNotContain("\n! ", output);
        string reward = output.Substring(output.IndexOf("RewardAmountText: ") + 18).Split('\n')[0];
        string screen = GameSession.LastScreen(output);
        // The reward must land in exactly one balance with the other still at 0, so the second tap
        // paid nothing.
        Assert.True(screen.Contains("CashText: " + reward + "\n") && screen.Contains("GoldText: 0\n")
            || screen.Contains("GoldText: " + reward + "\n") && screen.Contains("CashText: 0\n"));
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
        // Five parts mean the screen command after quitting printed nothing, not even its echo.
        Assert.Equal(5, screens.Length);
        Assert.StartsWith("tap QuitGameButton\n~ ad: interstitial\n==", screens[4]);
    }
}

// In-process: only the test's own call to the billing stand-in pays; the store view's buttons buy through the game's store
// into a save folder that the game then starts on. The engine stand-in's state is shared, so no other test runs alongside.
[CollectionDefinition(nameof(EconomyInProcessTests), DisableParallelization = true)]
[Collection(nameof(EconomyInProcessTests))]
public class EconomyInProcessTests
{
    [Fact]
    public void APurchaseTheTestMarksPaidGivesItsItemsAndOwnedRemoveAdsStopsTheInterstitial()
    {
        using var game = new GameSession();
        // GAME_DATA_DIR is pointed at the session's folder so the in-process store saves there,
        // and it is restored in finally for other code in this process.
        string previousDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", game.DataDir);
        try
        {
            new GameObject("Store").AddComponent<Store>().Init(() => { });
            Transform view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/_UI/UI_Store")).transform;
            // Buttons are found by path under the view and clicked by invoking onClick directly.
            void Tap(string button) => view.Find(button).GetComponent<Button>().onClick.Invoke();

            // Each mark pays for one purchase, because InitiatePurchase removes one entry per
            // call. The two Remove Ads taps share one mark and the two key taps have two, which
            // gives the expected balances of 1 and 2.
            FakeBilling.MarkNextPurchasePaid("velterel_dr_remove_ads");
            FakeBilling.MarkNextPurchasePaid("velterel_dr_key");
            FakeBilling.MarkNextPurchasePaid("velterel_dr_key");
            Tap("RemoveAds/RemoveAdsBuy");
            Tap("RemoveAds/RemoveAdsBuy");
            Tap("Key/KeyBuy");
            Tap("Key/KeyBuy");

            Assert.Equal(1, VirtualStorage.GetItemBalance("velterel_dr_remove_ads"));
            Assert.Equal(2, VirtualStorage.GetItemBalance("velterel_dr_key"));
        }
        finally { Environment.SetEnvironmentVariable("GAME_DATA_DIR", previousDataDir); }

        EconomyTests.SkipFirstBoot(game);
        // The game then starts on that folder, and a return to the main menu must show no ad line,
        // since Remove Ads is owned.
        string output = game.Play(EconomyTests.ToTheCareerMapAndBack);
        Assert.StartsWith("== MainMenu ==", GameSession.LastScreen(output));
        Assert.DoesNotContain("~ ad:", output);
    }
}
