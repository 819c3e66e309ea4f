using Xunit;
public class Smoke
{
    [Fact]
    public void Runs()
    {
        Assert.Contains("scene 1", Play.Run("", "key Space\n"));
    }
}
