/*
 * Walks the menus from a first run on no prefs through to a returning player. It covers the
 * language choice, name entry, welcome messages, the version wipe, menu navigation, saved
 * settings, music and localisation. Checks go through the printed analytics and url lines, Show's
 * first lines and the prefs file. A second Start on the same prefs file stands for the next
 * launch, so it shows what the first session saved.
 */
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Language button 0 gives English, as the analytics line below shows. The waits let the
    /// language screen appear and the name pop-up follow.
    /// </summary>
    const string PickEnglish = "wait 1|press ButtonMenuLanguage 0|wait 2";

    [Fact]
    public void FirstRunRefusesAShortNameThenSavesTheNameCapitalised()
    {
        // Empty returns the path of a deleted temporary file, so the host starts with no prefs at
        // all.
        string Prefs = Play.Empty();
        string Out = Play.Start(Prefs, PickEnglish);
        Assert.Contains("analytics: V1.2_Languages Language=English", Out);
        Assert.Contains("PopUpCenterInputField", Host.Show("PopUpCenter"));

        // One letter with spaces around it is refused: a shake sound plays, the too-short message
        // shows and no name is saved.
        Play.Run("type   a |press PopUpCenterButtonAccept|wait 0.1");
        Assert.Contains("playing=SfxShake", Play.Show("SfxShake"));
        Play.Run("wait 2");
        Assert.Contains("too short", Play.Show("PopUpCenterText"));
        Assert.Null(Play.Pref(Prefs, "Player Name"));

        // Surrounding spaces are dropped, and the name is saved with an upper-case first letter
        // and the rest in lower case.
        Play.Run("type   aNNA |press PopUpCenterButtonAccept|wait 2");
        Assert.Contains("Nice to meet you, Anna!", Play.Show("PopUpCenterText"));
        Assert.Equal("Anna", Play.Pref(Prefs, "Player Name"));
        // Accepting a first name sets up both difficulties at level 1, with level 1's reveal
        // pending.
        foreach (string Key in new string[] { "EnableNewLevel", "LastLevelUnlocked", "LastLevelPlayed", "SelectedLevel" })
        {
            Assert.Equal("1", Play.Pref(Prefs, Key + "Easy"));
            Assert.Equal("1", Play.Pref(Prefs, Key + "Hard"));
        }

        Play.Run("press PopUpCenterButtonAcceptWelcomeMsg|wait 2");
        Assert.Contains("anim=Center", Play.Show("MainMenu"));
        Assert.Contains("playing=MenuMusic", Play.Show("Music"));

        // The welcome button leaves with the pop-up it belongs to
        Play.Run(Play.MainMenuToLevel + "|" + Play.Ok + "|" + Play.Drag(1, 1, 0, -1, 0) + "|wait 6");
        // After the welcome flow and a win on level 1, the win pop-up carries the map button but
        // no longer the welcome one.
        Assert.Contains("PopUpCenterOkMap", Host.Show("PopUpCenter"));
        Assert.DoesNotContain("PopUpCenterAcceptWelcomeMsg", Host.Show("PopUpCenter"));
    }

    [Fact]
    public void ReturningPlayerIsWelcomedBackByName()
    {
        string Prefs = Play.Empty();
        // The first launch picks a language and a name. The second Start on the same file goes
        // straight to a welcome back by name, without the language screen.
        Play.Start(Prefs, PickEnglish + "|type Bob|press PopUpCenterButtonAccept|wait 2");

        Play.Start(Prefs, "wait 3");
        Assert.Contains("Welcome back, Bob!", Play.Show("PopUpCenterText"));
        Assert.Equal(string.Empty, Play.Show("Languages"));

        // The welcome-back OK button leads to the main menu.
        Play.Run("press PopUpCenterButtonOkMainMenu|wait 1.5");
        Assert.Contains("anim=Center", Play.Show("MainMenu"));
    }

    [Fact]
    public void PrefsOfAVersionBelow119AreWipedAtStart()
    {
        // Returning writes Version ID 1.2 first, so this later line replaces it. A version below
        // that wipes the prefs, and the start falls back to the language screen with no pop-up
        // text.
        string Prefs = Play.Returning(5, "f Version ID 1.1");
        Play.Start(Prefs, "wait 3");
        Assert.Contains("anim=Center", Play.Show("Languages"));
        Assert.Equal(string.Empty, Play.Show("PopUpCenterText"));
    }

    [Fact]
    public void MainMenuAnimatesAndLeadsToTheMapAndTheSettings()
    {
        Play.Start(Play.Returning(1), Play.ToMainMenu);
        // Two frames 0.2 seconds apart differ, so the menu character animates.
        string Frame = Play.Show("MM_Char");
        Play.Run("wait 0.2");
        Assert.NotEqual(Frame, Play.Show("MM_Char"));

        // Settings replaces the main menu and Back brings it back; Start then opens the map with
        // its own music.
        Play.Run("press ButtonMenuSettings|wait 1.5");
        Assert.Equal(string.Empty, Play.Show("MainMenu"));
        Assert.Contains("anim=Center", Play.Show("SettingsMenu"));
        Play.Run("press ButtonMenuBack|wait 1.5");
        Assert.Contains("anim=Center", Play.Show("MainMenu"));

        Play.Run("press ButtonMenuStart|wait 3");
        Assert.Contains("anim=Center", Play.Show("Grp_Map"));
        Assert.Contains("playing=MapMusic", Play.Show("Music"));
    }

    [Fact]
    public void SettingsAreSavedAndRestoredAtTheNextStart()
    {
        string Prefs = Play.Returning(1);
        // Each setting is toggled once: sound effects off, difficulty button 1 for Hard, and the
        // tile set. The contact and review buttons print url lines.
        string Out = Play.Start(Prefs, Play.ToMainMenu + "|press ButtonMenuSettings|wait 1.5|press ButtonMenuSfxToggle|press ButtonMenuDiffucltyToggle 1|press SettingsMenuTilesButton|press ButtonMenuContact|press ButtonMenuIOSReview");
        Assert.Contains("url: http://studio.example/contact/", Out);
        Assert.Contains("url: itms-apps://", Out);

        // The next launch restores each switch from the prefs.
        Play.Start(Prefs, Play.ToMainMenu + "|press ButtonMenuSettings|wait 1.5");
        Assert.Contains("sprite=SettingsOff", Play.Show("MainMenuSfxSwitch"));
        Assert.Contains("sprite=SettingsOff", Play.Show("MainMenuEasySwitch"));
        Assert.Contains("sprite=SettingsOn", Play.Show("MainMenuHardSwitch"));
        Assert.Contains("sprite=SettingsTilesDark", Play.Show("SettingsMenuButtonTiles"));

        // Hard and the dark tile set reach the game
        Out = Play.Start(Prefs, Play.ToLevel);
        // Hard appears in the level's analytics event, and the tiles' material comes from the
        // FGTiles/1/ set.
        Assert.Contains("V1.2_Levels_Hard", Out);
        Assert.Contains("material=FGTiles/1/", Play.Show("FG_0"));
    }

    [Fact]
    public void MusicOffStopsTheMusicAndKeepsItOff()
    {
        string Prefs = Play.Returning(1);
        // The music toggle stops the music and shows its switch as off, and the next launch stays
        // silent on the map.
        Play.Start(Prefs, Play.ToMainMenu + "|press ButtonMenuSettings|wait 1.5|press ButtonMenuMusicToggle|wait 1");
        Assert.DoesNotContain("playing", Play.Show("Music"));
        Assert.Contains("sprite=SettingsOff", Play.Show("MainMenuAudioSwitch"));

        Play.Start(Prefs, Play.ToMap);
        Assert.DoesNotContain("playing", Play.Show("Music"));

        // Toggling it again there starts the menu music at full volume.
        Play.Run("press ButtonMenuMusicToggle|wait 2");
        Assert.Contains("playing=MenuMusic volume=1", Play.Show("Music"));
    }

    [Fact]
    public void MusicFadesInAndChangesBetweenScreens()
    {
        // Half a second after Start, the menu music plays below full volume. A second later the
        // map music has taken over, still fading in. The level's music plays at full volume three
        // seconds after the tap.
        Play.Start(Play.Returning(1), Play.ToMainMenu + "|press ButtonMenuStart|wait 0.5");
        Assert.Contains("playing=MenuMusic volume=0.", Play.Show("Music"));
        Play.Run("wait 1");
        Assert.Contains("playing=MapMusic volume=0.", Play.Show("Music"));
        Play.Run("wait 2|tap 540 960|wait 3");
        Assert.Contains("playing=GameMusic volume=1", Play.Show("Music"));
    }

    [Fact]
    public void ALanguageLocalizesTheMessagesAndTheLabels()
    {
        // Language button 1 localises the greeting, the menu button labels and the HUD texts.
        Play.Start(Play.Empty(), "wait 1|press ButtonMenuLanguage 1|wait 3");
        Assert.Contains("Bonjour", Play.Show("PopUpCenterText"));

        Play.Run("type Léa|press PopUpCenterButtonAccept|wait 2|press PopUpCenterButtonAcceptWelcomeMsg|wait 2");
        Assert.Contains("text=\"Jouer\"", Play.Show("ButtonMenuStart"));
        Play.Run(Play.MainMenuToLevel);
        Assert.Contains("text=\"Niveau 1\"", Play.Show("HudLevelNumber"));
        Assert.Contains("text=\"Coups restants\"", Play.Show("HudGameMovesLeft"));
    }

    [Fact]
    public void TheLanguageEventNamesTheLanguageThatIsShown()
    {
        // The language event carries the language whose text is shown, here for button 2.
        string Out = Play.Start(Play.Empty(), "wait 1|press ButtonMenuLanguage 2|wait 3");
        Assert.Contains("Language=Portuguese", Out);
        Assert.Contains("Olá", Play.Show("PopUpCenterText"));
    }

    [Fact]
    public void TheNamePopUpRisesWhileTheKeyboardShows()
    {
        // Typing raises the name pop-up: its offset's y starts with 34 while the keyboard shows,
        // and after Accept it eases back below 1.
        Play.Start(Play.Empty(), PickEnglish + "|type x|wait 1");
        Assert.StartsWith("PopUpCenterOffset (0, 34", Play.Show("PopUpCenterOffset"));

        Play.Run("press PopUpCenterButtonAccept|wait 1");
        Assert.StartsWith("PopUpCenterOffset (0, 0.", Play.Show("PopUpCenterOffset"));
    }
}
