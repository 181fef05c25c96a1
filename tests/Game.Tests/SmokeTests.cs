using Xunit;

public class SmokeTests
{
    [Fact]
    public void BootsAndShowsTheScreen()
    {
        var output = GameRun.Run("wait 5\nshow\n");
        Assert.Contains(output.Split('\n'), l => l.EndsWith(" shown") && !l.StartsWith("0 "));
    }
}
