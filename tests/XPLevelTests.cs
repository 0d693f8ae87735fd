using Xunit;

public class XPLevelTests
{
    [Fact]
    public void LevelStartsAtItsCumulativeXP()
    {
        for (int level = 1; level <= 6; level++)
        {
            int xp = XPLevelHelper.GetCumulativeXPForLevel(level);
            Assert.Equal(level, XPLevelHelper.GetLevelForXP(xp));
            Assert.Equal(level - 1, XPLevelHelper.GetLevelForXP(xp - 1));
        }
        Assert.Equal(125, XPLevelHelper.GetCumulativeXPForLevel(2));
    }
}
