/*
 * Checks career play three ways: scripted sessions run through GameSession.Play and read from its
 * screen dumps, direct calls to ScoringSystem's static reward and bonus functions with one fixed
 * LevelMap, and a data check that loads the levels XML and block prefabs and reaches private
 * members by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class CareerRaceTests
{
    [Fact]
    public void FirstPlayRunsTheTutorialToItsRewardsThenLevelOneIsLostOnTime()
    {
        using var game = new GameSession();
        // The four screen commands give the dumps s[0] to s[3]: the tutorial's result, the career
        // map, level 1's result after the 80-second wait, and the main menu after Home.
        string output = game.Play("tap PlayButton", "wait 2", "tap JoystickToggle", "tap DoneButton", "wait 3", "tap OkButton",
            "wait 2", "hold AccelerateButton", "wait 5", "tap OkButton", "wait 4", "tap OkButton",
            "release AccelerateButton", "hold AccelerateButton", "wait 18", "screen",
            "tap CloseButton", "tap CareerMapButton", "wait 2", "screen",
            "tap PlayButton", "wait 3", "tap OkButton", "wait 80", "screen",
            "tap HomeButton", "wait 2", "screen");
        Assert.DoesNotContain("\n! ", output);
        string[] s = GameSession.Screens(output);
        Assert.Contains("ResultText: Objective Complete", s[0]);
        Assert.Contains("RewardForText: Total Cash\n  RewardAmtText: 100", s[0]);
        Assert.Contains("RewardForText: Total XP\n  RewardAmtText: 150", s[0]);
        Assert.Contains("NewLevelText: 2", s[0]);
        Assert.Contains("CurrLevelNameText: Level 1", s[1]);
        Assert.Contains("ResultText: Objective Failed", s[2]);
        Assert.Contains("TimeUpText: Time up", s[2]);
        Assert.DoesNotContain("RewardAmtText", s[2]);
        // 100 for the tutorial and 200 for reaching level 2; two races took two batteries.
        Assert.Contains("CashText: 300", s[3]);
        Assert.Contains("GoldText: 1", s[3]);
        Assert.Contains("(BatteryCharge) x8", s[3]);
        // ReadSave gives the save as JSON, and its career levels are keyed "tutorial" and then by
        // number as a string.
        JToken levels = game.ReadSave()["CareerLevelsDataDict"];
        Assert.True((bool)levels["tutorial"]["isComplete"]);
        Assert.False((bool)levels["1"]["isComplete"]);
    }

    [Fact]
    public void TheJoystickSteersByHowFarItIsPulledFromWhereItSits()
    {
        using var game = new GameSession();
        string[] tutorial = { "tap PlayButton", "wait 2", "tap JoystickToggle", "tap DoneButton", "wait 3", "tap OkButton", "wait 2" };
        string output = game.Play(tutorial.Concat(Enumerable.Repeat("drag TouchJoystick 3 0", 8)).Append("screen")
            .Concat(Enumerable.Repeat("drag TouchJoystick 0 -100", 6)).ToArray());
        Assert.DoesNotContain("\n! ", output);
        // Nudges barely steer; pulled right down, the drone sinks into the floor.
        string[] parts = output.Split("> screen\n");
        Assert.DoesNotContain("Crashed", parts[0]);
        Assert.Contains("CrashedText: Crashed", parts[1]);
    }

    /// <summary>
    /// One fixed level paying 250 cash, 120 XP and 2 bonus gold, with a bonus time of 10 that
    /// exactly 10 seconds left still meets.
    /// </summary>
    static LevelMap Level() => new LevelMap { _cashReward = 250, _xpReward = 120, _bonusGoldReward = 2, _bonusWithTimeLeft = 10 };

    /// <summary>
    /// Calls GetRewardLines with the bonus not won (third argument) and no gold picked up (eighth
    /// argument), and keeps only the three totals.
    /// </summary>
    static (int cash, int gold, int xp) Rewards(bool replay = false, DroneBoostType boost = DroneBoostType.None,
        int percent = 0, bool doubleCash = false, int picked = 0, params WeatherType[] weathers)
    {
        ScoringSystem.GetRewardLines(Level(), replay, false, new DroneBoostData { _boostType = boost, _boostPercentage = percent },
            new List<WeatherType>(weathers), doubleCash, picked, 0, out int cash, out int gold, out int xp);
        return (cash, gold, xp);
    }

    [Fact]
    public void RewardLinesAddTheBonusPickupsReplayBoostWeatherAndDoubleCash()
    {
        // A replay pays a tenth of the cash, 25 of 250, and the full 120 XP.
        Assert.Equal((25, 0, 120), Rewards(replay: true));
        // An XP boost of 20 percent gives 120 × 1.2 = 144 XP and leaves cash at 250.
        Assert.Equal((250, 0, 144), Rewards(boost: DroneBoostType.XP, percent: 20));
        // Each weather adds its own cash on top of 250, here 37 for fog and 75 for night, while XP
        // stays at 120.
        Assert.Equal((250 + 37 + 75, 0, 120), Rewards(weathers: new[] { WeatherType.Fog, WeatherType.Night }));
        // Cash picked up is doubled with the rest but earns no boost share.
        Assert.Equal((2 * (275 + 27), 0, 120), Rewards(picked: 27, boost: DroneBoostType.Cash, percent: 10, doubleCash: true));
        // With the bonus won and 40 cash and 4 gold picked up, Total Cash is 250 + 40 = 290, and
        // the 2 bonus gold and 4 collected gold are listed apart from it.
        List<ResultRewardComponent> lines = ScoringSystem.GetRewardLines(Level(), false, true, new DroneBoostData(),
            new List<WeatherType>(), false, 40, 4, out _, out _, out _);
        Assert.Equal(new[] { "Objective Complete:250", "Cash Collected:40", "Bonus:2", "Gold Collected:4", "Total Cash:290", "Total XP:120" },
            lines.Select(l => l._rewardForName + ":" + l._rewardInfo));
    }

    [Fact]
    public void BonusNeedsAWinWithEnoughTimeLeftOnALevelThatHasOne()
    {
        Assert.Equal(BonusObjectiveStatus.AvailableAndCompleted, ScoringSystem.GetBonusStatus(Level(), true, 10f));
        Assert.Equal(BonusObjectiveStatus.AvailableButFailed, ScoringSystem.GetBonusStatus(Level(), false, 30f));
        Assert.Equal(BonusObjectiveStatus.NotAvailable, ScoringSystem.GetBonusStatus(new LevelMap(), true, 30f));
    }

    [Fact]
    public void EveryStarRunAsksForNoMoreStarsThanItsBlocksAlwaysSpawn()
    {
        // ReadLevelsXML is private, so it is invoked by reflection to fill LevelsDataDict from the
        // loaded asset.
        var generator = new GameObject("EnvironmentGenerator").AddComponent<EnvironmentGenerator>();
        generator.LevelsXML = Resources.Load<TextAsset>("Data/Levels");
        typeof(EnvironmentGenerator).GetMethod("ReadLevelsXML", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(generator, null);
        FieldInfo amounts = typeof(PickupGenerator).GetField("pickupAmtValues", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (LevelMap level in generator.LevelsDataDict.Values.Where(l => l._gameType == GameType.StarCollectRun))
        {
            // A star run spawns at least minCount pickups from every generator, each worth its size's gold amount.
            int fewest = level._envBlocksList.SelectMany(b => Resources.Load<GameObject>(EnvironmentGenerator.EnvBlocksPath + "/" + b._ID)
                .GetComponentsInChildren<PickupGenerator>(true)).Sum(p => p.minCount * ((Dictionary<PickupAmount, int>)amounts.GetValue(p))
                [p.pickupAmt == PickupAmount.CashBig || p.pickupAmt == PickupAmount.GoldBig ? PickupAmount.GoldBig : PickupAmount.GoldSmall]);
            // fewest sums, over every block's generators, minCount times the GoldBig amount for
            // CashBig or GoldBig pickups, or times the GoldSmall amount for any other size.
            Assert.True(level._starsToCollect <= fewest, $"level {level._levelID} asks for {level._starsToCollect} stars, its blocks spawn {fewest}");
        }
    }
}
