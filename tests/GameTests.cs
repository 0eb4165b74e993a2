/*
 * Drives whole levels through the Play helpers as a player would. Each test seeds a prefs file for
 * a returning player, starts the host and feeds it taps, drags and waits. It then checks three
 * things: the printed analytics lines, the first line that Show gives for named objects, and the
 * saved prefs. Each test begins with Play.Start, and every later Run carries on from the scene
 * that the previous commands left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void AMovesLevelIsWonByDragging()
    {
        // Returning(1) seeds level 1 as unlocked, last played and selected in both difficulties,
        // with Difficulty 0. ToLevel's middle-screen tap on the map therefore opens level 1 on
        // Easy.
        string Prefs = Play.Returning(1);
        string Out = Play.Start(Prefs, Play.ToLevel);
        Assert.Contains("analytics: V1.2_Levels_Easy Data=Level001", Out);
        Assert.Contains("anim=Center", Play.Show("FG_8"));
        Assert.Contains("text=\"Level 1\"", Play.Show("HudLevelNumber"));
        // Level 1 on Easy starts with 6 moves, and each drag takes one, as the 5 below shows.
        Assert.Contains("text=\"6\"", Play.Show("HudNumbers"));
        Assert.Contains("Drag a row or a column", Play.Show("PopUpBottomText"));

        // Level 1's scramble moved the bottom row one cell right
        Out = Play.Run(Play.Ok + "|" + Play.Drag(1, 1, 0, -1, 0));
        // Drag(1, 1, 0, -1, 0) drags cell (1, 0) one cell left to (0, 0). At level 1's zoom of 3.6
        // on a 1920-pixel-high screen, a cell spans 1920 / 7.2 ≈ 267 pixels, so the drag runs from
        // 540 693 to 273 693.
        Assert.Contains("text=\"5\"", Play.Show("HudNumbers"));
        // The five-second wait lets the win play out before the completion event and the pop-up
        // are checked.
        Out += Play.Run("wait 5");
        Assert.Contains("analytics: V1.2_CompletedLevels_Easy Data=Level001", Out);
        Assert.Contains("Level 1 solved! Your result: 1.", Play.Show("PopUpCenterText"));
        Assert.Contains("PopUpCenterOkMap", Host.Show("PopUpCenter"));
        Assert.Contains("Stars_Map", Host.Show(null));
        // Host.Show lists an object's children on indented lines, which Tiles filters. This exact
        // match therefore means the board's tiles are gone once the level is won.
        Assert.Equal("Grp_Level (0, 0, 0)\n", Host.Show("Grp_Level"));
        // Winning counts the play, stores a value of 1 for level 1 and unlocks level 2 on Easy.
        Assert.Equal("1", Play.Pref(Prefs, "Level1PlaysEasy"));
        Assert.Equal("1", Play.Pref(Prefs, "Level1ValueEasy"));
        Assert.Equal("2", Play.Pref(Prefs, "LastLevelUnlockedEasy"));

        // Back on the map, level 2 becomes tappable at y 14, two units above level 1, and takes
        // the last-unlocked light.
        Play.Run("press PopUpCenterButtonOkMap|wait 3");
        Assert.Contains("2 (0, 14, 0) collider=on", Play.Show("2"));
        Assert.Contains("MapTileLightLastUnlocked", Host.Show("2"));
    }

    [Fact]
    public void ALevelIsLostWhenTheMovesRunOut()
    {
        string Prefs = Play.Returning(1);
        Play.Start(Prefs, Play.ToLevel + "|" + Play.Ok);
        // The number pulses once 5 moves are left
        Play.Run(Play.Drag(1, 1, 0, 0, 1));
        Assert.True(GameObject.Find("HudNumbers").transform.localScale.x > 1f);
        // Four more upward drags of column 1 leave 1 move.
        for (int i = 0; i < 4; i++)
            Play.Run(Play.Drag(1, 1, 0, 0, 1));
        Assert.Contains("text=\"1\"", Play.Show("HudNumbers"));

        // The sixth drag spends the last move without solving the board. The play is counted, but
        // level 2 stays locked.
        Play.Run(Play.Drag(1, 1, 0, 0, 1) + "|wait 5");
        Assert.Contains("Level 1 is lost. Try again!", Play.Show("PopUpCenterText"));
        Assert.Contains("PopUpCenterRetry", Host.Show("PopUpCenter"));
        Assert.Contains("PopUpCenterOkMapLeft", Host.Show("PopUpCenter"));
        Assert.Equal("1", Play.Pref(Prefs, "Level1PlaysEasy"));
        Assert.Equal("1", Play.Pref(Prefs, "LastLevelUnlockedEasy"));

        // Retry restarts level 1 at once: its start event is sent again and the count is back to
        // 6.
        string Out = Play.Run("press PopUpCenterButtonRetry|wait 4");
        Assert.Contains("Data=Level001", Out);
        Assert.Contains("text=\"6\"", Play.Show("HudNumbers"));
    }

    [Fact]
    public void ATimeLevelCountsDownFromThePlayersStartAndIsLostAfterZero()
    {
        // Level 5 is a time level. Its clock still shows 1:00 two seconds in, because it does not
        // start while the start message is open.
        Play.Start(Play.Returning(5), Play.ToLevel + "|wait 2");
        Assert.Contains("text=\"1:00\"", Play.Show("HudNumbers"));
        Assert.Contains("text=\"Time left\"", Play.Show("HudGameTimeLeft"));

        Play.Run(Play.Ok);
        // One second after OK the clock reads 0:59, so it runs from the closing of the message.
        Assert.Contains("text=\"0:59\"", Play.Show("HudNumbers"));
        Play.Run("press ButtonHudPause|wait 2");
        Assert.Contains("the clock keeps running", Play.Show("PopUpBottomText"));
        Play.Run(Play.Ok + "|wait 48");
        // Pausing does not stop the clock: 2 + 1 + 48 more seconds bring 0:59 down to 0:08. Then
        // 8.4 more reach 0:00, and the loss follows five seconds later.
        Assert.Contains("text=\"0:08\"", Play.Show("HudNumbers"));
        Play.Run("wait 8.4");
        Assert.Contains("text=\"0:00\"", Play.Show("HudNumbers"));
        Play.Run("wait 5");
        Assert.Contains("Level 5 is lost", Play.Show("PopUpCenterText"));
    }

    [Fact]
    public void ALevelLostOnTimeTakesNoMoreMoves()
    {
        // Difficulty 1 plays Hard, where level 5 has 30 seconds. OK's one second, the drag's 0.3
        // and the 29.4 add up to 30.7, past the limit, so the lose sound is already playing.
        string Prefs = Play.Returning(5, "i Difficulty 1");
        Play.Start(Prefs, Play.ToLevel + "|" + Play.Ok + "|" + Play.Drag(5, 0, 3, 1, 0) + "|wait 29.4");
        Assert.Contains("playing=SfxLose", Play.Show("SfxLose"));

        // This drag would solve the board
        Play.Run(Play.Drag(5, 0, 0, 0, 1) + "|wait 6");
        Assert.Contains("Level 5 is lost", Play.Show("PopUpCenterText"));
        // The loss leaves the Hard unlock at 5.
        Assert.Equal("5", Play.Pref(Prefs, "LastLevelUnlockedHard"));
    }

    [Fact]
    public void EasyDoublesTheMovesAndTheTime()
    {
        // With Difficulty 1, level 1 has 3 moves and level 5 has 0:30. These are half of the 6
        // moves and 1:00 that Difficulty 0 gives in the other tests.
        Play.Start(Play.Returning(1, "i Difficulty 1"), Play.ToLevel);
        Assert.Contains("text=\"3\"", Play.Show("HudNumbers"));
        Play.Start(Play.Returning(5, "i Difficulty 1"), Play.ToLevel);
        Assert.Contains("text=\"0:30\"", Play.Show("HudNumbers"));
    }

    [Fact]
    public void InfinityShowsTheHintAfterTutorialMovesTriggerReleases()
    {
        // Level 8 shows an infinity image and no number in place of a count.
        Play.Start(Play.Returning(8), Play.ToLevel);
        Assert.Contains("sprite=HudInfinity", Play.Show("HudImage"));
        Assert.Contains("text=\"\"", Play.Show("HudNumbers"));
        Play.Run(Play.Ok);
        // Four upward drags of column 1 bring no hint; the fifth does, after the three-second
        // wait.
        for (int i = 0; i < 4; i++)
            Play.Run(Play.Drag(8, 1, 0, 0, 1));
        Assert.DoesNotContain("Stuck?", Play.Show("PopUpBottomText"));

        Play.Run(Play.Drag(8, 1, 0, 0, 1) + "|wait 3");
        Assert.Contains("Stuck?", Play.Show("PopUpBottomText"));

        // OK plays the HUD bottom's tutorial once and clears the flag
        ControllerGame Game = GameObject.Find("ControllerGame").GetComponent<ControllerGame>();
        Assert.True(Game.GetHintAnimationFlag());
        Play.Run(Play.Ok);
        Assert.False(Game.GetHintAnimationFlag());
    }

    [Fact]
    public void AnArmPushesItsRowAfterEachMoveThenThePlayerGoesOn()
    {
        // Level 12 is 4 by 4, as the 16 tiles and the wrap modulo 4 show. Its arm stands at x -1
        // beside row 0, slightly nearer the camera than the tiles.
        Play.Start(Play.Returning(12), Play.ToLevel + "|" + Play.Ok);
        Assert.Contains("Grp_Arm(Clone) (-1, 0, -0.05)", Play.Show("Grp_Arm(Clone)"));
        // RowZero holds the indexes of the tiles in row 0 before any move, and Before holds their
        // x positions, so the push can be checked tile by tile.
        int[] RowZero = Enumerable.Range(0, 16).Where(i => Play.Y("FG_" + i) == 0f).ToArray();
        float[] Before = RowZero.Select(i => Play.Position("FG_" + i)[0]).ToArray();

        // The player slides row 1; then the arm pushes row 0 one cell right, wrapping around
        Play.Run(Play.Drag(12, 0, 1, 1, 0) + "|wait 0.5");
        // A tile at x 3 wraps to (3 + 1) % 4 = 0.
        for (int i = 0; i < RowZero.Length; i++)
            Assert.Equal(new float[] { (Before[i] + 1) % 4, 0f }, Play.Position("FG_" + RowZero[i]));
        Assert.Contains("anim=In", Play.Show("Arm"));
        // Each player drag takes one move, 17 then 16, while the arm's pushes take none.
        Assert.Contains("text=\"17\"", Play.Show("HudNumbers"));

        Play.Run(Play.Drag(12, 0, 2, 1, 0) + "|wait 0.5");
        Assert.Contains("text=\"16\"", Play.Show("HudNumbers"));

        // The arm leaves with the level and removes itself
        Play.Run("press HudWinButton|wait 4");
        // An empty Show means no object of that name remains.
        Assert.Equal(string.Empty, Play.Show("Grp_Arm(Clone)"));
    }

    [Fact]
    public void PauseResumesOrQuitsToTheMainMenu()
    {
        // Pause opens the bottom pop-up with the paused message and a quit button.
        Play.Start(Play.Returning(3), Play.ToLevel + "|press ButtonHudPause|wait 3");
        Assert.Contains("Game paused.", Play.Show("PopUpBottomText"));
        Assert.Contains("PopUpBottomQuit", Host.Show("PopUpBottom"));

        Play.Run(Play.Ok + "|" + Play.Drag(3, 0, 1, 1, 0));
        // OK resumes play, and level 3 counts 9 after one drag.
        Assert.Contains("text=\"9\"", Play.Show("HudNumbers"));

        // Quitting from pause returns to the main menu, removes the HUD, clears the board's tiles
        // and switches back to the menu music.
        Play.Run("press ButtonHudPause|wait 1|press ButtonPopUpBottomGameQuit|wait 3");
        Assert.Contains("anim=Center", Play.Show("MainMenu"));
        Assert.Equal(string.Empty, Play.Show("Hud"));
        Assert.Equal("Grp_Level (0, 0, 0)\n", Host.Show("Grp_Level"));
        Assert.Contains("playing=MenuMusic", Play.Show("Music"));
    }

    [Fact]
    public void TheQuestionButtonRepeatsTheStartMessageOrShowsHelp()
    {
        // On level 1 the question button shows the start message again, together with a help
        // button.
        Play.Start(Play.Returning(1), Play.ToLevel + "|" + Play.Ok + "|press ButtonHudQuestion|wait 4");
        Assert.Contains("Drag a row or a column", Play.Show("PopUpBottomText"));
        Assert.Contains("PopUpBottomHelp", Host.Show("PopUpBottom"));

        // On level 3 the question button brings a wrap-around message, and the help button then
        // shows the rules.
        Play.Start(Play.Returning(3), Play.ToLevel + "|press ButtonHudQuestion|wait 5");
        Assert.Contains("Tiles leaving one end come back at the other", Play.Show("PopUpBottomText"));

        Play.Run(Play.Ok + "|press ButtonHudHelp|wait 5");
        Assert.Contains("Match every tile to its colour to win.", Play.Show("PopUpBottomText"));
    }

    [Fact]
    public void TheDevelopersWinAndUnlockAllButtons()
    {
        string Prefs = Play.Returning(3);
        // HudWinButton wins level 3 at once and unlocks level 4.
        Play.Start(Prefs, Play.ToLevel + "|press HudWinButton|wait 4");
        Assert.Contains("Level 3 solved!", Play.Show("PopUpCenterText"));
        Assert.Equal("4", Play.Pref(Prefs, "LastLevelUnlockedEasy"));

        // The tap opens level 4, the last played. Inside it, HudUnlockButton sets the unlock to
        // 100 in both difficulties. The map button then leads back to a map where level 100 stands
        // at y 210, which is 10 + 2 × 100, and is tappable.
        Play.Start(Prefs, Play.ToMap + "|tap 540 960|wait 4|press HudUnlockButton|wait 4|press PopUpCenterButtonOkMap|wait 4");
        Assert.Equal("100", Play.Pref(Prefs, "LastLevelUnlockedEasy"));
        Assert.Equal("100", Play.Pref(Prefs, "LastLevelUnlockedHard"));
        Assert.Contains("100 (0, 210, 0) collider=on", Play.Show("100"));
        Assert.Contains("collider=on", Play.Show("50"));
    }

    [Fact]
    public void TheCameraIsCentredAtTheLevelsZoomAndWiderOnAnIPad()
    {
        // The camera centres on ((Columns − 1) / 2, (Rows − 1) / 2) at z −1. That is (1, 1) for
        // level 1's 3 by 3 board and (1.5, 1.5) for level 12's 4 by 4.
        Play.Start(Play.Returning(1), Play.ToLevel);
        Assert.Contains("Main Camera (1, 1, -1) size=3.6", Play.Show("Main Camera"));
        Play.Start(Play.Returning(12), Play.ToLevel);
        Assert.Contains("Main Camera (1.5, 1.5, -1) size=4.5", Play.Show("Main Camera"));
        // The third argument names the device; on this iPad model level 1's size grows from 3.6 to
        // 4.6.
        Play.Start(Play.Returning(1), Play.ToLevel, "iPad6,7");
        Assert.Contains("Main Camera (1, 1, -1) size=4.6", Play.Show("Main Camera"));
    }
}
