using Xunit;

public class MapTests
{
    [Fact]
    public void ANewlyUnlockedLevelShakesOpensAndATapStartsIt()
    {
        string Prefs = Play.Returning(2, "i EnableNewLevelEasy 1", "i Level1ValueEasy 4");
        Play.Start(Prefs, Play.ToMap.Replace("wait 3", "wait 1.25"));
        Assert.Contains("Grp_Camera (0, 14, -1)", Play.Show("Grp_Camera"));
        Assert.Contains("collider=off", Play.Show("2"));
        Assert.DoesNotContain("2 (0, 14, 0)", Play.Show("2"));
        Assert.Contains("LockClosed", Host.Show("2"));

        Play.Run("wait 1");
        Assert.Contains("2 (0, 14, 0) collider=on anim=Idle", Play.Show("2"));
        Assert.Contains("material=MapTileLightLastUnlocked", Host.Show("2"));
        Assert.DoesNotContain("LockClosed", Host.Show("2"));
        Assert.Contains("Stars_Map(Clone) (0, 14, -1)", Play.Show("Stars_Map(Clone)"));
        Assert.Equal("0", Play.Pref(Prefs, "EnableNewLevelEasy"));
        Play.Run("wait 3");
        Assert.Equal(string.Empty, Play.Show("Stars_Map(Clone)"));

        // A touch that the system cancels leaves the next tap working
        Play.Run("cancel 100 100|tap 540 960|wait 0.5");
        Assert.Equal("2", Play.Pref(Prefs, "SelectedLevelEasy"));
        Assert.Equal("2", Play.Pref(Prefs, "LastLevelPlayedEasy"));
        string Out = Play.Run("wait 0.5");
        Assert.Contains("analytics: V1.2_Levels_Easy Data=Level002", Out);
    }

    [Fact]
    public void LevelsShowTheirStateFromSavedProgress()
    {
        // With a level pending its reveal, played levels show skipped
        Play.Start(Play.Returning(4, "i EnableNewLevelEasy 1", "i Level1ValueEasy 3", "i Level2PlaysEasy 2", "i Level2ValueEasy -2"), Play.ToMap);
        Assert.Contains("MapTileLightOn", Host.Show("1"));
        Assert.Contains("MapTileLightSkipped", Host.Show("2"));
        Assert.Contains("MapTileLightOff", Host.Show("3"));
        Assert.Contains("MapTileLightLastUnlocked", Host.Show("4"));
        Assert.Contains("collider=off", Play.Show("5"));
        Assert.Contains("LockClosed", Host.Show("5"));

        // Otherwise the last unlocked level has its own light and the others keep theirs
        Play.Start(Play.Returning(4, "i Level1ValueEasy 3", "i Level2PlaysEasy 2"), Play.ToMap);
        Assert.Contains("MapTileLightOn", Host.Show("1"));
        Assert.Contains("MapTileLightOff", Host.Show("2"));
        Assert.Contains("MapTileLightLastUnlocked", Host.Show("4"));
        Assert.Contains("collider=on anim=Idle(off)", Play.Show("3"));
        Assert.Contains("collider=on anim=Idle", Play.Show("4"));
        Assert.Contains("collider=off", Play.Show("5"));

        // Each difficulty keeps its own progress
        Play.Start(Play.Returning(4, "i Difficulty 1", "i LastLevelUnlockedHard 1", "i LastLevelPlayedHard 1"), Play.ToMap);
        Assert.Contains("collider=off", Play.Show("2"));
    }

    [Fact]
    public void ALockedLevelCannotBeTapped()
    {
        string Prefs = Play.Returning(4);
        // Level 5 stands 2 units above level 4, a quarter of the view's height
        string Out = Play.Start(Prefs, Play.ToMap + "|tap 540 1200|wait 2|mouse on|tap 540 1200|wait 2");
        Assert.DoesNotContain("analytics", Out);
        Assert.Equal("4", Play.Pref(Prefs, "SelectedLevelEasy"));
        Assert.Contains("anim=Center", Play.Show("Grp_Map"));
    }

    [Fact]
    public void ATapWithTheMouseStartsALevel()
    {
        string Out = Play.Start(Play.Returning(3), Play.ToMap + "|mouse on|tap 540 960|wait 1");
        Assert.Contains("Data=Level003", Out);
    }

    [Fact]
    public void DragScrollsTheMapAndItEasesBackInsideItsLimits()
    {
        Play.Start(Play.Returning(1), Play.ToMap + "|drag 540 1500 540 900");
        // 600 of 1920 pixels of a view 16 high move the camera 5 units, from level 1 at 12
        Assert.InRange(Play.Y("Grp_Camera"), 16.9f, 17.2f);

        // The top limit is the last unlocked level plus LookAheadRange, 12 + 4; with its fling stopped by a tap,
        // the camera eases back under it and keeps its depth
        Play.Run("tap 100 100|wait 5");
        Assert.InRange(Play.Y("Grp_Camera"), 15.5f, 16f);
        Assert.Contains(", -1)", Play.Show("Grp_Camera"));

        // A release flings the camera on past where the finger left it
        Play.Run("drag 540 500 540 700|wait 0.1");
        float Released = Play.Y("Grp_Camera");
        Play.Run("wait 2");
        Assert.True(Play.Y("Grp_Camera") < Released - 0.5f);

        // The same with the mouse, down past the bottom limit of -1
        Play.Run("mouse on|drag 540 300 540 1900|wait 0.2");
        Assert.True(Play.Y("Grp_Camera") < -1f);
        Play.Run("wait 5");
        Assert.InRange(Play.Y("Grp_Camera"), -1f, 0f);
    }

    [Fact]
    public void AfterTheLastLevelTheBannerAndStarsShow()
    {
        string Prefs = Play.Returning(100, "i Level100ValueEasy 9");
        Play.Start(Prefs, Play.ToMap);
        Assert.Contains("Banner", Play.Show("Banner"));
        Assert.Contains("anim=Open", Play.Show("CharacterW"));
        Assert.Contains("Grp_Camera (0, 210, -1)", Play.Show("Grp_Camera"));
        Assert.Contains("Stars_Map", Host.Show(null));

        Play.Start(Prefs, Play.ToMap);
        Assert.Contains("anim=Completed", Play.Show("CharacterW"));

        Play.Start(Play.Returning(100), Play.ToMap);
        Assert.Equal(string.Empty, Play.Show("Banner"));
    }

    [Fact]
    public void TheCharactersMoveWhileTheMapShows()
    {
        Play.Start(Play.Returning(1), Play.ToMap);
        string Before = Host.Show("CharacterM") + Host.Show("CharacterB");
        Play.Run("wait 0.1");
        Assert.NotEqual(Before, Host.Show("CharacterM") + Host.Show("CharacterB"));
    }

    [Fact]
    public void TestKeepsAnObjectUnderAScreenPoint()
    {
        // Sourcerect stands at screen pixel (540, 1800), 1 in front of the camera
        Play.Start(Play.Returning(1), Play.ToMap);
        Assert.Contains("Follow (0, 19, 0)", Play.Show("Follow"));
        Play.Run("tap 540 960|wait 4");
        Assert.Contains("Follow (1, 4.15, 0)", Play.Show("Follow"));
    }
}
