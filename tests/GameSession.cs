using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

/// Runs the player program as a child process on a fresh data folder, as a player would, with a fixed random
/// seed so that every run draws the same numbers.
public sealed class GameSession : IDisposable
{
    public readonly string DataDir = Directory.CreateTempSubdirectory("game-test-").FullName;

    /// The phone's time zone (TZ), e.g. "America/New_York"; null keeps this machine's.
    public string TimeZone;

    /// Starts the game, types the commands and returns everything the screen showed.
    public string Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["GAME_DATA_DIR"] = DataDir;
        start.Environment["GAME_SEED"] = "17";
        if (TimeZone != null) start.Environment["TZ"] = TimeZone;
        using Process player = Process.Start(start);
        var error = player.StandardError.ReadToEndAsync();
        var output = player.StandardOutput.ReadToEndAsync();
        foreach (string command in commands) player.StandardInput.WriteLine(command);
        player.StandardInput.Close();
        if (!player.WaitForExit(180_000)) { player.Kill(true); throw new TimeoutException(output.Result); }
        if (player.ExitCode != 0) throw new Exception("player failed: " + error.Result + output.Result);
        return output.Result;
    }

    /// The screen printed after the last command.
    public static string LastScreen(string output) => output.Substring(output.LastIndexOf("\n== ", StringComparison.Ordinal) + 1);

    /// The screens printed by each "screen" command, in order.
    public static string[] Screens(string output) =>
        output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

    /// A save file the game wrote (BSON), read as JSON; WriteSave puts an edited one back.
    public JObject ReadSave(string file = "DRData.DRS")
    {
        using var reader = new BsonDataReader(File.OpenRead(Path.Combine(DataDir, file)));
        return JObject.Load(reader);
    }

    public void WriteSave(string file, JObject data)
    {
        using var writer = new BsonDataWriter(File.Create(Path.Combine(DataDir, file)));
        data.WriteTo(writer);
    }

    public JObject PlayerPrefs() => JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "playerprefs.json")));

    public void Dispose() { try { Directory.Delete(DataDir, true); } catch (IOException) { } }
}
