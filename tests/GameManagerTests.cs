using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameManagerTests
{
    public GameManagerTests() => GameManager.ResetSaves();

    [Fact]
    public void BestTimeIsKeptPerSlotAndSaved()
    {
        Assert.True(GameManager.AddNewBest(1, 30));
        Assert.False(GameManager.AddNewBest(1, 40));
        Assert.True(GameManager.AddNewBest(1, 20));
        // The test expects slot 1 to be the second of five entries, with untouched slots holding
        // -1.
        Assert.Equal(new float[] { -1, 20, -1, -1, -1 }, PlayerPrefsX.GetFloatArray("times"));
        // Slot 5 falls outside the five entries: the test expects AddNewBest to refuse it and
        // GetTime to give 0.
        Assert.False(GameManager.AddNewBest(5, 10));
        Assert.Equal(0, GameManager.GetTime(5));
    }

    [Fact]
    public void LoadReplacesTimesWithTheSaveUntilReset()
    {
        Assert.False(GameManager.Load());
        PlayerPrefsX.SetFloatArray("times", new float[] { 12.5f, 7 });
        // The saved array has only two entries, and the test expects slot 2, past its end, to read
        // as 0.
        Assert.True(GameManager.Load());
        Assert.Equal(7, GameManager.GetTime(1));
        Assert.Equal(0, GameManager.GetTime(2));
        GameManager.ResetSaves();
        Assert.False(GameManager.Load());
    }
}
