using System.Linq;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, played through the start.
/// </summary>
public class RuleTests
{
    [Fact]
    public void RowsAndColumnsWrapAroundTheirEnds()
    {
        // Two cells right on a row of three is one cell left, which undoes level 1's scramble
        Play.Start(Play.Returning(1), Play.ToLevel + "|" + Play.Ok + "|" + Play.Drag(1, 0, 0, 2, 0) + "|wait 5");
        Assert.Contains("Level 1 solved!", Play.Show("PopUpCenterText"));

        // One cell up on a column moves its top tile to the bottom
        Play.Start(Play.Returning(1), Play.ToLevel + "|" + Play.Ok);
        Assert.Equal(new float[] { 1f, 2f }, Play.Position("FG_7"));
        Play.Run(Play.Drag(1, 1, 0, 0, 1));
        Assert.Equal(new float[] { 1f, 0f }, Play.Position("FG_7"));
        Assert.Equal(new float[] { 1f, 2f }, Play.Position("FG_4"));
    }

    [Fact]
    public void ATapOrASlideOfALoneTileCostsNoMove()
    {
        // Level 18 has a hole at (1, 0), so the tile at (0, 0) stands alone in its row
        Play.Start(Play.Returning(18), Play.ToLevel);
        string Tiles = Play.Tiles();
        Play.Run("tap " + Play.Cell(18, 2, 2) + "|wait 0.3|" + Play.Drag(18, 0, 0, 1, 0));
        Assert.Contains("text=\"22\"", Play.Show("HudNumbers"));
        Assert.Equal(Tiles, Play.Tiles());
    }

    [Fact]
    public void ALevelWithHolesIsCompleteWhenEveryTileStandsOnItsColour()
    {
        // Undoes level 18's scramble, last line first; a tile's index counts the level's tiles, not its holes
        string[] Data = Play.LevelFile(18);
        string[] Cells = Data.Skip(6).TakeWhile(Line => Line != "EndLevel").Where(Line => !Line.EndsWith("-1")).ToArray();
        string[] Scramble = Data.SkipWhile(Line => Line != "Scramble").Skip(1).TakeWhile(Line => Line != "EndScramble").Reverse().ToArray();
        string Commands = Play.ToLevel;
        foreach (string Line in Scramble)
        {
            string[] Move = Line.Split(',');
            string[] Cell = Cells[int.Parse(Move[0])].Split(',');
            int Step = -int.Parse(Move[2]);
            Commands += "|" + Play.Drag(18, int.Parse(Cell[0]), int.Parse(Cell[1]), Move[1] == "x" ? Step : 0, Move[1] == "x" ? 0 : Step);
        }

        Play.Start(Play.Returning(18), Commands + "|wait 5");
        Assert.Contains("Level 18 solved! Your result: " + Scramble.Length + ".", Play.Show("PopUpCenterText"));
    }

    [Fact]
    public void FromLevel10AReplayOfACompletedLevelIsScrambledAtRandom()
    {
        Play.Start(Play.Returning(10), Play.ToLevel);
        string FromFile = Play.Tiles();
        Play.Start(Play.Returning(10, "i Level10ValueEasy 20"), Play.ToLevel);
        Assert.NotEqual(FromFile, Play.Tiles());

        Play.Start(Play.Returning(9), Play.ToLevel);
        FromFile = Play.Tiles();
        Play.Start(Play.Returning(9, "i Level9ValueEasy 5"), Play.ToLevel);
        Assert.Equal(FromFile, Play.Tiles());
    }

    [Fact]
    public void OnlyWinningTheLastUnlockedLevelUnlocksTheNext()
    {
        // The camera stands on level 3; level 1 is 4 units lower, a quarter of the screen's height twice
        string Prefs = Play.Returning(3);
        Play.Start(Prefs, Play.ToMap + "|tap 540 480|wait 4|" + Play.Ok + "|" + Play.Drag(1, 1, 0, -1, 0) + "|wait 5");
        Assert.Contains("Level 1 solved!", Play.Show("PopUpCenterText"));
        Assert.Equal("3", Play.Pref(Prefs, "LastLevelUnlockedEasy"));
        Assert.Equal("0", Play.Pref(Prefs, "EnableNewLevelEasy"));

        Play.Start(Prefs, Play.ToMap + "|tap 540 1440|wait 4|press HudWinButton|wait 4");
        Assert.Equal("4", Play.Pref(Prefs, "LastLevelUnlockedEasy"));
        Assert.Equal("1", Play.Pref(Prefs, "EnableNewLevelEasy"));
    }

    [Fact]
    public void TheThirdLossOfALevelNeverWonOpensTheNext()
    {
        string Losing = "|" + Play.Ok + string.Concat(Enumerable.Repeat("|" + Play.Drag(1, 1, 0, 0, 1), 6)) + "|wait 5";

        string Prefs = Play.Returning(1, "i Level1PlaysEasy 2");
        Play.Start(Prefs, Play.ToLevel + Losing);
        Assert.Contains("the next level is now open", Play.Show("PopUpCenterText"));
        Assert.Equal("2", Play.Pref(Prefs, "LastLevelUnlockedEasy"));

        // A level won before keeps the plain message
        Prefs = Play.Returning(1, "i Level1PlaysEasy 2", "i Level1ValueEasy 2");
        Play.Start(Prefs, Play.ToLevel + Losing);
        Assert.Contains("Level 1 is lost", Play.Show("PopUpCenterText"));
        Assert.Equal("1", Play.Pref(Prefs, "LastLevelUnlockedEasy"));
    }

    [Fact]
    public void WithArmsTheLastMoveGetsOneArmPushBeforeTheLoss()
    {
        Play.Start(Play.Returning(12, "i Difficulty 1"), Play.ToLevel + "|" + Play.Ok);
        for (int i = 0; i < 8; i++)
            Play.Run(Play.Drag(12, 0, 3, 1, 0) + "|wait 0.5");
        int[] RowZero = Enumerable.Range(0, 16).Where(i => Play.Y("FG_" + i) == 0f).ToArray();
        float[] Before = RowZero.Select(i => Play.Position("FG_" + i)[0]).ToArray();

        Play.Run(Play.Drag(12, 0, 3, 1, 0) + "|wait 0.5");
        for (int i = 0; i < RowZero.Length; i++)
            Assert.Equal((Before[i] + 1) % 4, Play.Position("FG_" + RowZero[i])[0]);
        Play.Run("wait 5");
        Assert.Contains("Level 12 is lost", Play.Show("PopUpCenterText"));
    }
}
