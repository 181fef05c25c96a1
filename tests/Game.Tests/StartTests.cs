/*
 * Checks start-up from a save: the city's top bar reads gold, diamonds and stamina from CitySave.
 * A first run in an empty directory writes a default player, and a second run reads it back.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainCityShowsTheSavedGoldDiamondsAndStamina()
    {
        var output = GameRun.Run("wait 10\nshow\n", GameRun.CitySave(4321, 77, 25)).Output;
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"4321\"", output);
        Assert.Contains("MainFrameTopWindow/AnchorT/Diamond/Num label=\"77\"", output);
        // Stamina shows as the current value over a cap of 30.
        Assert.Contains("MainFrameTopWindow/AnchorT/Tili/Num label=\"25/30\"", output);
        Assert.Contains("MainWindow/AnchorTL/btns/Down/Sub/Grid/BTN-Set", output);
    }

    [Fact]
    public void FirstStartCreatesTheDefaultPlayerAndARestartReadsTheSave()
    {
        // Uses a fresh temp directory, so RunIn starts with no save and creates the defaults.
        var dir = Directory.CreateTempSubdirectory("game-test-").FullName;
        var first = GameRun.RunIn(dir, "wait 5\n");
        // default_resources 1000,100,0,30 and main_default_player_id 11006
        Assert.Equal("[{\"id\":3,\"num\":30},{\"id\":2,\"num\":1000},{\"id\":1,\"num\":100}]", first.Key("Player_ItemDatasFlag").ToJsonString());
        Assert.Equal(11006, (int)first.Key("Player_PlayerDatasFlag")[0]["id"]);
        var prefs = File.ReadAllText(Path.Combine(dir, "playerprefs.json"));
        File.WriteAllText(Path.Combine(dir, "playerprefs.json"), prefs.Replace("\\u0022num\\u0022:1000", "\\u0022num\\u0022:999"));
        // The restart reads the edited 999, so the values come from the save file and not from the
        // defaults; index 1 is the id 2 entry.
        Assert.Equal(999, (int)GameRun.RunIn(dir, "wait 5\n").Key("Player_ItemDatasFlag")[1]["num"]);
        Directory.Delete(dir, true);
    }
}
