/*
 * Runs the app's screen flow. One delayed state timer, polled from Update, moves the UI between
 * language choice, name entry, main menu, settings, map, game and the win and lose popups. Buttons
 * and some state handlers set that timer to schedule the next step. The center and bottom popups
 * share one typewriter text effect, one shake effect and one blinking character. The bottom popup
 * also locks game input until its animator reaches "Done". Sound effects play only while the sfx
 * flag is on, and music fades by per-frame volume steps gated by the audio flag. Settings,
 * difficulty, language and first-run player data live in PlayerPrefs and are read back at startup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ControllerUI : MonoBehaviour
{
    public float VersionID = 0f; // Version ID, set in the Unity editor




    // UI States and Timers
    string UIState = "None"; // Current UI state that determines UI Update() is called from controller
    /// <summary>
    /// Name of the state UpdateUIStateTimer enters once NextUIStateTimerDelay seconds have passed
    /// since NextUIStateTimerCreationTime. Only one state can be pending, so a second
    /// InitNextUIState call before expiry replaces the first.
    /// </summary>
    string NextUIStateTimer;
    float NextUIStateTimerCreationTime;
    float NextUIStateTimerDelay;
    /// <summary>
    /// While true, Update polls UpdateUIStateTimer every frame; it is cleared when the timer fires.
    /// </summary>
    bool NextUIStateTimerActiveFlag = false;
    float UIButtonPressDelay;

    [Header("Invisible button config:")]
    [Header("Debug congif:")]
    public GameObject InvisibleButtonObj;

    /// <summary>
    /// Set when the name-entry popup opens and cleared after a valid name. It gates
    /// KeyboardOnScreenUpdate, so the center popup follows the on-screen keyboard only during name
    /// entry.
    /// </summary>
    bool KeyboardOnScreenFlag;
    int InvisibleButtonTracker = 0;

    [Header("Languages config:")]
    public GameObject LanguagesObj;
    Animator LanguagesAnimator;

    [Header("PopUp Center config:")]
    public GameObject PopUpCenterObj;
    public GameObject PopUpCenterOffsetObj;
    public GameObject PopUpCenterShakeObj;
    public GameObject PopUpCenterTextObj;
    public GameObject PopUpCenterInputFieldObj;
    public GameObject PopUpCenterAcceptObj;
    public GameObject PopUpCenterAcceptWelcomeMsgObj;
    public GameObject PopUpCenterOkMainMenuObj;
    public GameObject PopUpCenterOkMapObj;
    public GameObject PopUpCenterOkMapLeftObj;
    public GameObject PopUpCenterRetryObj;
    public GameObject PopUpCenterCharacter;
    public Image PopUpCenterCharacterImg;
    public Image PopUpCenterCharacterEyesImg;
    Animator PopUpCenterAnimator;
    Text PopUpCenterText;
    int PopUpCenterDialogueCount;
    bool PopUpCenterDialogueFlag;
    bool PopUpCenterRemoveFlag;
    float PopUpCenterCreationTime;
    string PopUpCenterNextStateAccept;
    string PopUpCenterNextStateOk;

    /// <summary>
    /// The shake runs while Time.time is still before PopUpShakeCreationTime plus PopUpShakeLength.
    /// </summary>
    float PopUpShakeCreationTime;
    float PopUpShakeLength;
    bool PopUpShakeFlag;

    /// <summary>
    /// Full text revealed by the typewriter effect. PopUpMsgLength counts the leading characters
    /// shown, PopUpMsgDelayTime is the pause before the first letter, and PopUpMsgCreationTime is
    /// the time of the last letter step.
    /// </summary>
    string PopUpMsg;
    float PopUpMsgCreationTime;
    float PopUpMsgDelayTime;
    float PopUpMsgDelayCreationTime;
    int PopUpMsgLength;
    bool PopUpMsgUpdateFlag;

    [Header("PopUp Bottom config:")]
    public GameObject PopUpBottomObj;
    public GameObject PopUpBottomShakeObj;
    public GameObject PopUpBottomTextObj;
    public GameObject PopUpBottomOkObj;
    public GameObject PopUpBottomHelpObj;
    public GameObject PopUpBottomQuitObj;
    public Image PopUpBottomCharacterEyesImg;
    Text PopUpBottomText;
    Animator PopUpBottomAnimator;
    /// <summary>
    /// True from PopUpBottomOpen until PopUpBottomUpdate sees the animator reach "Done". While it
    /// is true, input stays disabled and the hud buttons will not open another bottom popup.
    /// </summary>
    bool PopUpBottomActiveFlag;



    // PopUp stuff
    float PopUpBlinkTimer;
    /// <summary>
    /// True means eyes open. PopUpBlinkTimer holds the time the current eye state started, and it
    /// may lie in the future to keep the eyes open longer.
    /// </summary>
    bool PopUpBlinkFlag = true;
    string PopUpAnimationFrameName;

    [Header("MainMenu config:")]
    public Sprite SettingsTilesDarkSprite;
    public Sprite SettingsOffSprite;
    public GameObject MainMenuObj;
    public GameObject SettingsMenuButtonTilesObj;
    public GameObject MainMenuAudioSwitch;
    public GameObject MainMenuSfxSwitch;
    public GameObject MainMenuEasySwitch;
    public GameObject MainMenuHardSwitch;

    // Settings Menu stuff
    bool SettingsMenuTilesFlag;
    /// <summary>
    /// Audio and sfx default to on; LoadAudioSettings replaces these values only when saved keys
    /// exist.
    /// </summary>
    bool MainMenuAudioFlag = true;
    bool MainMenuSfxFlag = true;
    Animator MainMenuAnimator;
    int LanguageIndex;

    [Header("MainMenu Animation config:")]
    public Image MM_Char;
    /// <summary>
    /// Current frame of the main menu character loop, cycling 1 to 16. Starting at 7 makes the
    /// first frame shown 8.
    /// </summary>
    int MM_Char_Frame = 7;
    float MM_Char_Timer;

    [Header("Settings config:")]
    public GameObject SettingsMenuObj;
    Animator SettingsMenuAnimator;

    [Header("Input config:")]
    public GameObject ControllerInputObj;
    ControllerInput InputScript;

    [Header("Game config:")]
    public GameObject ControllerGameObj;
    ControllerGame GameScript;

    [Header("Map config:")]
    public GameObject ControllerMapObj;
    ControllerMap MapScript;

    [Header("Msg config:")]
    public GameObject ControllerMsgObj;
    ControllerMsg MsgScript;

    // Other Stuff
    string WinMessage;
    /// <summary>
    /// 0 is easy and 1 is hard, matching the "Easy"/"Hard" suffix from GetGameDifficulty that level
    /// pref keys use.
    /// </summary>
    int GameDifficulty = 0;

    // SFX Stuff
    [Header("Sfx config:")]
    public GameObject SfxButtonClickObj;
    AudioSource SfxButtonClick;
    public GameObject SfxShakeObj;
    AudioSource SfxShake;
    public GameObject SfxWooshObj;
    AudioSource SfxWoosh;
    public GameObject SfxTextWriterObj;
    AudioSource SfxTextWriter;

    // Music Stuff
    string ClipNamePlaying = string.Empty;
    [Header("Music config:")]
    public GameObject MusicObj;
    AudioSource Music;
    public AudioClip MenuMusic;
    public AudioClip MapMusic;
    public AudioClip GameMusic;
    AudioClip NextMusicClip;
    /// <summary>
    /// Current music volume from 0 to 1, moved by MusicFadeStep once per Update call during a fade,
    /// so fade lengths count frames rather than seconds.
    /// </summary>
    float MusicFader;
    float MusicFadeStep;
    bool MusicFadeInUpdate = false;
    float MusicFadeInDuration;
    bool MusicFadeOutUpdate = false;
    /// <summary>
    /// Set by MusicChange so that, when the fade-out reaches zero, MusicFadeOut starts
    /// NextMusicClip over MusicFadeInDuration frames. MusicExit clears it, so that fade-out just
    /// stops the music.
    /// </summary>
    bool MusicChangeFlag = false;



    void Start()
    {
        // Runs before anything reads "Player ID", so prefs wiped here send AppStart down the
        // first-run path.
        CheckVersion();

        LanguagesAnimator = LanguagesObj.GetComponent<Animator>();
        PopUpCenterAnimator = PopUpCenterObj.GetComponent<Animator>();
        PopUpBottomAnimator = PopUpBottomObj.GetComponent<Animator>();
        MainMenuAnimator = MainMenuObj.GetComponent<Animator>();
        SettingsMenuAnimator = SettingsMenuObj.GetComponent<Animator>();

        PopUpCenterText = PopUpCenterTextObj.GetComponent<Text>();
        PopUpBottomText = PopUpBottomTextObj.GetComponent<Text>();

        GameScript = ControllerGameObj.GetComponent<ControllerGame>();
        MapScript = ControllerMapObj.GetComponent<ControllerMap>();
        MsgScript = ControllerMsgObj.GetComponent<ControllerMsg>();
        InputScript = ControllerInputObj.GetComponent<ControllerInput>();

        // Center popup, main menu and map all start hidden; the first screen appears only when the
        // "AppStart" state fires 0.5 seconds later.
        PopUpCenterObj.SetActive(false);
        MainMenuToggle(false);
        MapScript.SetActive(false);

        // Must run before MusicInit below, which plays through the Music source cached here.
        SetUpUIAudioSources();

        MM_Char_Timer = Time.time;

        InitNextUIState("AppStart", 0.5f);

        // Loaded before the music check, so a saved "audio off" setting keeps the menu music from
        // starting.
        LoadAudioSettings();

        if (MainMenuAudioFlag == true) {
            // With a step of 1, the first MusicFadeIn call already sets full volume.
            MusicInit(MenuMusic, 1.0f);
        }
    }




    void Update()
    {
        // Runs every frame, whether or not the main menu is shown.
        Update_MM_Animation();

        if (KeyboardOnScreenFlag == true) {
            KeyboardOnScreenUpdate();
        }

        if (PopUpMsgUpdateFlag == true) {
            PopUpMsgUpdate();
        }

        if (PopUpShakeFlag == true) {
            PopUpShakeUpdate();
        }

        if (NextUIStateTimerActiveFlag == true) {
            UpdateUIStateTimer();
        }

        if (PopUpBottomActiveFlag == true) {
            PopUpBottomUpdate();
        }

        

        // Blinking runs while either popup object is active.
        if (PopUpCenterObj.activeSelf == true || PopUpBottomObj.activeSelf == true) {
            PopUpCharacterAnimationUpdate();
        }

        // Fades only advance while audio is on. Each call moves the volume by one step, so a fade
        // of N frames takes N Update calls.
        if (MusicFadeInUpdate == true && MainMenuAudioFlag == true) {
            MusicFadeIn();
        }
        if (MusicFadeOutUpdate == true && MainMenuAudioFlag == true) {
            MusicFadeOut();
        }
    }





    // Start next state timer
    public void InitNextUIState(string NextUIState, float Delay) {
        // Records the target state and its start time; nothing happens until UpdateUIStateTimer
        // sees Delay seconds pass. For example, Delay 0.75 set at Time.time 10.0 fires on the
        // first frame after 10.75.
        NextUIStateTimer = NextUIState;
        NextUIStateTimerCreationTime = Time.time;
        NextUIStateTimerDelay = Delay;
        NextUIStateTimerActiveFlag = true;
    }





    // Start a new ui state when timer is done
    void UpdateUIStateTimer() {
        // The comparison is strict, so even a zero delay waits for a later frame.
        if ((NextUIStateTimerCreationTime + NextUIStateTimerDelay) < Time.time)
        {
            SetUIState(NextUIStateTimer);
            // Cleared before the switch so that handlers which call InitNextUIState, such as
            // AppStart scheduling "PickLanguage", keep their new timer active.
            NextUIStateTimerActiveFlag = false;
            // Each handled case runs its action once and then parks in "Idle". An unknown name
            // falls to default and stays as the current UIState.
            string UpdateCase = UIState;
            switch (UpdateCase) {

                case "AppStart":
                    AppStart();
                    SetUIState("Idle");
                    break;

                case "PickLanguage":
                    PickLanguageInit();
                    SetUIState("Idle");
                    break;

                case "GetUserName":
                    GetUserName();
                    SetUIState("Idle");
                    break;

                case "WelcomeNewUser":
                    SetUIState("Idle");
                    break;

                case "WelcomeBack":
                    SetDebugText("Welcome Back bro.");
                    PopUpCenterObj.SetActive(true);
                    SetUIState("Idle");
                    break;

                case "ActivateMainMenu":
                    MainMenuInit();
                    // Menu, map and game entries ask for their music with a 60-frame fade;
                    // MusicInit skips this when that clip is already the one playing.
                    MusicInit(MenuMusic, 60.0f);
                    SetUIState("Idle");
                    break;

                case "ActivateSettingsMenu":
                    SettingsMenuInit();
                    SetUIState("Idle");
                    break;

                case "ActivateMap":
                    MapScript.Init();
                    MusicInit(MapMusic, 60.0f);
                    SetUIState("Idle");
                    break;

                case "ActivateGame":
                    GameInit();
                    MusicInit(GameMusic, 60.0f);
                    SetUIState("Idle");
                    break;

                case "GameWon":
                    GameWon();
                    SetUIState("Idle");
                    break;

                case "GameLost":
                    GameLost();
                    SetUIState("Idle");
                    break;

                default:
                    break;
            }
        }
    }




    // Stuff to check for and update on app start (called on UI update class)
    void AppStart() {
        // "Player ID" is written only after a valid name is entered, so its absence means first
        // run and leads to language selection. Otherwise the saved language localizes the UI, and
        // the welcome popup opens with a main-menu OK button.
        if (PlayerPrefs.HasKey("Player ID") == false) {
            InitNextUIState("PickLanguage", 0.0f);
        } else {
            LanguageIndex = PlayerPrefs.GetInt("LanguageIndex");
            MsgScript.LocalizeUI(LanguageIndex);
            PopUpInit("Center", "WelcomeBack", MsgScript.Msg("MsgWelcome", LanguageIndex, -1), "Hello");
        }
    }




    // Sets the state update is standing in
    void SetUIState(string State) {
        UIState = State;
    }




    // Debug- Kills the player prefs
    public void DeletePlayerPrefs() {
        PlayerPrefs.DeleteAll();
    }




    void SetDebugText(string DebugMessage) {
    }


    // Set initial Pick Language UI state
    void PickLanguageInit() {

        // Shows the language panel with its enter animation; the chosen button then goes through
        // ButtonMenuLanguage.
        LanguagesObj.SetActive(true);
        LanguagesAnimator.SetBool("Enter", true);

        if (MainMenuSfxFlag == true) {
            SfxWoosh.Play();
        }
    }

    void MainMenuInit() {
        // The object is activated before the animator bool is set, because Start leaves it
        // inactive.
        MainMenuToggle(true);
        MainMenuAnimator.SetBool("Enter", true);
        if (MainMenuSfxFlag == true) {
            SfxWoosh.Play();
        }
    }




    // Toggles the Main Menu object
    void MainMenuToggle(bool flag) {
        MainMenuObj.SetActive(flag);
    }




    // Initializes new state when start button touched
    public void ButtonMenuStart() {

        // The exit animation plays during the 1-second delay before the map state fires.
        // MusicChange starts fading the menu music out now, and the map clip follows when the
        // fade-out ends.
        MainMenuAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateMap", 1.0f);
        MusicChange(MapMusic, 60.0f, 60.0f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Initializes new state when Settings button touched
    public void ButtonMenuSettings() {

        // The 0.75-second delay lets the main menu exit animation play before the settings panel
        // enters.
        MainMenuAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateSettingsMenu", 0.75f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Tells other scripts whether sfx are on
    public bool GetMainMenuSfxFlag() {
        return MainMenuSfxFlag;
    }




    // Sets up the audio sources that drive all ui audio (sfx+music+leveltext)
    void SetUpUIAudioSources() {
        // Set up the sfx source
        SfxButtonClick = SfxButtonClickObj.GetComponent<AudioSource>();
        SfxShake = SfxShakeObj.GetComponent<AudioSource>();
        SfxWoosh = SfxWooshObj.GetComponent<AudioSource>();
        SfxTextWriter = SfxTextWriterObj.GetComponent<AudioSource>();

        // Set up music audio source
        Music = MusicObj.GetComponent<AudioSource>();
    }



    // Sets state to settings
    public void SettingsMenuInit() {
        SettingsMenuObj.SetActive(true);
        SettingsMenuAnimator.SetBool("Enter", true);
        if (MainMenuSfxFlag == true) {
            SfxWoosh.Play();
        }
    }



    // Toggles music on/off
    public void ButtonMenuMusicToggle()
    {
        MainMenuAudioFlag = !MainMenuAudioFlag;

        // Saved as 1 for on and 0 for off, the form LoadAudioSettings reads back.
        int i = 0;
        if (MainMenuAudioFlag == true) {
            i = 1;
        }
        SettingsSpriteOnOffToggle(MainMenuAudioSwitch, MainMenuAudioFlag);

        PlayerPrefs.SetInt("Audio", i);
        PlayerPrefs.Save();

        if (MainMenuAudioFlag) {
            // Clearing the playing name makes MusicInit restart the menu clip even if it was the
            // last one started, at full volume after one frame.
            ClipNamePlaying = string.Empty;
            MusicInit(MenuMusic, 1.0f);
        } else {
            // Stops at once rather than fading, since fades do not advance in Update while audio
            // is off.
            Music.Stop();
        }

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Toggles sfx on/off
    public void ButtonMenuSfxToggle()
    {
        MainMenuSfxFlag = !MainMenuSfxFlag;

        int i = 0;
        if (MainMenuSfxFlag == true) {
            i = 1;
        }
        SettingsSpriteOnOffToggle(MainMenuSfxSwitch, MainMenuSfxFlag);

        PlayerPrefs.SetInt("Sfx", i);
        PlayerPrefs.Save();

        // The click plays only when sfx was just turned on, so turning it off is silent.
        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Switches the game difficulty between easy and hard
    public void ButtonMenuDiffucltyToggle(int index) {
        // Index is the difficulty of the pressed switch, so pressing the already active one
        // changes nothing. Otherwise the value cycles 0 to 1 and back: current 0 with index 1
        // gives 1, which is then saved and shown on the switches.
        if (GameDifficulty != index) {

            GameDifficulty++;

            if (GameDifficulty > 1) {
                GameDifficulty = 0;
            }

            PlayerPrefs.SetInt("Difficulty", GameDifficulty);
            PlayerPrefs.Save();

            SetDifficultySprites();
        }

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    /// <summary>
    /// Exactly one of the two switches shows its on look; any value other than 0 shows hard.
    /// </summary>
    void SetDifficultySprites() {
        if (GameDifficulty == 0) {
            SettingsSpriteOnOffToggle(MainMenuEasySwitch, true);
            SettingsSpriteOnOffToggle(MainMenuHardSwitch, false);
        } else {
            SettingsSpriteOnOffToggle(MainMenuEasySwitch, false);
            SettingsSpriteOnOffToggle(MainMenuHardSwitch, true);
        }
    }




    /// <summary>
    /// A null overrideSprite lets the Image draw its own assigned sprite, used as the on look.
    /// Otherwise the shared SettingsOffSprite is drawn instead.
    /// </summary>
    void SettingsSpriteOnOffToggle(GameObject Switch, bool Flag) {
        Image ButtonImage = Switch.GetComponent<Image>();
        if (Flag == true) {
            ButtonImage.overrideSprite = null;
        } else {
            ButtonImage.overrideSprite = SettingsOffSprite;
        }
    }




    // Switches the tile theme on and off
    public void SettingsMenuTilesButton() {

        SettingsMenuTilesFlag = !SettingsMenuTilesFlag;
        SettingsMenuTilesToggle();

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }

    /// <summary>
    /// Saves the tile choice on every call, including the call from LoadAudioSettings, which
    /// rewrites the same value.
    /// </summary>
    void SettingsMenuTilesToggle() {

        Image ButtonImage = SettingsMenuButtonTilesObj.GetComponent<Image>();

        int TileSetIndex = 0;
        if (SettingsMenuTilesFlag == true) {
            TileSetIndex = 1;
        }

        PlayerPrefs.SetInt("TileSetName", TileSetIndex);
        PlayerPrefs.Save();

        if (SettingsMenuTilesFlag == false) {
            // Off shows the Image's own sprite; on draws SettingsTilesDarkSprite over it.
            ButtonImage.overrideSprite = null;
        } else {
            ButtonImage.overrideSprite = SettingsTilesDarkSprite;
        }
    }




    // Loads audio settings on app start
    void LoadAudioSettings()
    {
        // Only a stored value of exactly 1 counts as on; any other number reads as off. Missing
        // keys keep the field defaults and leave the switch sprites as they are.
        if (PlayerPrefs.HasKey("Audio")) {
            bool flag = false;
            if (PlayerPrefs.GetInt("Audio") == 1) {
                flag = true;
            }
            MainMenuAudioFlag = flag;
            SettingsSpriteOnOffToggle(MainMenuAudioSwitch, MainMenuAudioFlag);
        }

        if (PlayerPrefs.HasKey("Sfx"))
        {
            bool flag = false;
            if (PlayerPrefs.GetInt("Sfx") == 1) {
                flag = true;
            }
            MainMenuSfxFlag = flag;
            SettingsSpriteOnOffToggle(MainMenuSfxSwitch, MainMenuSfxFlag);
        }


        if (PlayerPrefs.HasKey("Difficulty")) {
            GameDifficulty = PlayerPrefs.GetInt("Difficulty");
        }
        // Called even without a saved difficulty, so the switches always match GameDifficulty,
        // which defaults to 0.
        SetDifficultySprites();
        

        if (PlayerPrefs.HasKey("TileSetName"))
        {
            bool flag = false;
            if (PlayerPrefs.GetInt("TileSetName") == 1) {
                flag = true;
            }
            SettingsMenuTilesFlag = flag;
            SettingsMenuTilesToggle();
        }
    }




    // Button to go to the contact webpage
    public void ButtonMenuContact() {

        Application.OpenURL("http://studio.example/contact/");

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }





    // Opens iOS reviews page
    public void ButtonMenuIOSReview() {

        Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Initializes new state when back button is touched
    public void ButtonMenuBack() {

        // Reverses the settings entry: the settings panel plays its exit, and the main menu state
        // fires after 0.75 seconds.
        SettingsMenuAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateMainMenu", 0.75f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Initializes keyboard and name pop up
    void GetUserName() {
        // The "InputName" type shows the text field and Accept button; setting the flag starts
        // keyboard tracking in Update.
        PopUpInit("Center", "InputName", MsgScript.Msg("MsgMisc", LanguageIndex, 0), "Hello");
        KeyboardOnScreenFlag = true;
    }



    // Checks language prefs
    void CheckLanguagePrefs(bool Direction) {
        // Acts only for players without a saved "Player ID"; for a registered player, choosing a
        // language just stores it and localizes. Direction goes to the animator with the exit, and
        // the name popup is scheduled 1 second later.
        if (PlayerPrefs.HasKey("Player ID") == false) {

            LanguagesAnimator.SetBool("Exit", true);
            LanguagesAnimator.SetBool("Direction", Direction);
            InitNextUIState("GetUserName", 1.0f);

        }
    }

    // Language buttons
    public void ButtonMenuLanguage(int Index) {
        // The index maps to a name only for the analytics event; indices outside 0 to 9 send an
        // empty name but still reach SetLanguage.
        string LanguageString = string.Empty;
        switch (Index) {

            case 0:
            LanguageString = "English";
            break;

            case 1:
            LanguageString = "French";
            break;

            case 2:
            LanguageString = "Portuguese";
            break;

            case 3:
            LanguageString = "Russian";
            break;

            case 4:
            LanguageString = "Spanish";
            break;

            case 5:
            LanguageString = "Japanese";
            break;

            case 6:
            LanguageString = "Dutch";
            break;

            case 7:
            LanguageString = "German";
            break;

            case 8:
            LanguageString = "Chinese";
            break;

            case 9:
            LanguageString = "Korean";
            break;
        }

        // The event name is built from the version, for example VersionID 1.2 gives
        // "V1.2_Languages".
        Analytics.CustomEvent(GetVersionID() + "_Languages", new Dictionary<string, object> {
            { "Language", "" + LanguageString + "" },
        });
        SetLanguage(Index, false);
    }





    // Stores the chosen language and localizes the UI
    void SetLanguage(int LanguageIndexTemp, bool Direction) {
        // The field is set first, so the name popup scheduled by CheckLanguagePrefs uses the new
        // language when it opens.
        LanguageIndex = LanguageIndexTemp;
        CheckLanguagePrefs(Direction);

        // Saved right away; the first-run path writes the same key again in
        // PopupCenterInputFieldVerify.
        PlayerPrefs.SetInt("LanguageIndex", LanguageIndexTemp);
        PlayerPrefs.Save();

        MsgScript.LocalizeUI(LanguageIndexTemp);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Animates main menu character
    void Update_MM_Animation() {
        // Moves one frame every 0.12425 seconds and wraps from 16 back to 1, so the 16-frame loop
        // takes about 1.99 seconds.
        if ((MM_Char_Timer + 0.12425f) < Time.time)
        {
            MM_Char_Timer = Time.time;
            MM_Char_Frame++;
            if (MM_Char_Frame > 16) {
                MM_Char_Frame = 1;
            }

            // Sprites are loaded by number from Resources, for example frame 8 loads
            // "Animation/MM_Char/MM_Char_Mb_8".
            string FrameName = "Animation/MM_Char/MM_Char_Mb_" + MM_Char_Frame;
            Sprite FrameImg = Resources.Load<Sprite>(FrameName);
            MM_Char.sprite = FrameImg;
        }
    }




    // When the hud pause button is pressed
    public void ButtonHudPause() {
        // The hud buttons do nothing while the game reports them disabled.
        if (GameScript.GetHudButtonsEnabled() == true) {
            if (PopUpBottomActiveFlag == false) {
                // "Time" mode uses pause message variant 0, other modes -1. No second bottom popup
                // opens while one is already shown, though the click still plays.
                if (GameScript.GetGameMode() == "Time") {
                    PopUpInit("Bottom", "Pause", MsgScript.Msg("MsgPause", LanguageIndex, 0), "Talk");
                } else {
                    PopUpInit("Bottom", "Pause", MsgScript.Msg("MsgPause", LanguageIndex, -1), "Talk");
                }
            }

            if (MainMenuSfxFlag == true) {
                SfxButtonClick.Play();
            }
        }
    }




    // When the hud question mark hint button is pressed
    public void ButtonHudQuestion() {
        if (GameScript.GetHudButtonsEnabled() == true) {
            if (PopUpBottomActiveFlag == false) {
                // The game script builds the bottom popup for this button.
                GameScript.PopUpBottomInitFromHelpButton(0, -1);
            }

            if (MainMenuSfxFlag == true) {
                SfxButtonClick.Play();
            }
        }
    }




    // Triggers the hint popup
    public void TriggerHudHintPopup() {

        // Same guards as ButtonHudQuestion but with no sound, so code can call it.
        if (GameScript.GetHudButtonsEnabled() == true && PopUpBottomActiveFlag == false) {
            GameScript.PopUpBottomInitFromHelpButton(1, 0);
        }
    }




    // When the hud help button is pressed
    public void ButtonHudHelp() {
        // Only restarts the typewriter with the help text in the saved language. It opens no popup
        // itself, and the text goes to both popup text fields.
        PopUpMsgInit(MsgScript.Msg("MsgHelp", PlayerPrefs.GetInt("LanguageIndex"), -1), 0.4f);
    }




    // When the hud winning hint button is pressed
    public void HudWinButton() {
        // Ends the level as won and unlocks the next level on the map.
        GameScript.LevelEndAnimationInit("Won");
        MapScript.UnlockNextLevel();
    }




    // Developer cheat code to unlock all levels
    public void HudUnlockButton() {
        GameScript.LevelEndAnimationInit("Won");
        // Sets the unlock prefs for both difficulties to 100, then has the map create prefs for
        // 100 levels.
        PlayerPrefs.SetInt("EnableNewLevelEasy", 1);
        PlayerPrefs.SetInt("LastLevelUnlockedEasy", 100);
        PlayerPrefs.SetInt("EnableNewLevelHard", 1);
        PlayerPrefs.SetInt("LastLevelUnlockedHard", 100);
        PlayerPrefs.Save();
        MapScript.CreateLevelPrefs(100);
    }




    // Returns the game version ID to other scripts
    public string GetVersionID() {
        // Formats to one decimal place, so VersionID 2 gives "V2.0".
        string VersionIDString = "V"+ VersionID.ToString("0.0");
        return VersionIDString;
    }




    // Returns the chosen game difficulty
    public string GetGameDifficulty() {
        // Any value other than 1 reports "Easy".
        string GameDifficultyString = "Easy";
        if (GameDifficulty == 1) {
            GameDifficultyString = "Hard";
        }
        return GameDifficultyString;
    }




    // Sets up teh gamescript with the level to create
    void GameInit() {
        // The key includes the difficulty: on hard it reads "SelectedLevelHard", which a new
        // player starts at 1.
        GameScript.CreateLevel(PlayerPrefs.GetInt("SelectedLevel"+ GetGameDifficulty()));
    }




    // Shows the level won popup
    void GameWon() {
        PopUpInit("Center", "Won", MsgScript.Msg("MsgWinLevel", LanguageIndex, GameScript.GetCurrentLevel()), "Win");
    }




    // Shows the level lost popup
    void GameLost() {
        // Both lookups use the last level played on the current difficulty.
        int Target = MapScript.ReturnLevelPlaysPrefs(PlayerPrefs.GetInt("LastLevelPlayed"+ GetGameDifficulty()));
        int Current = MapScript.ReturnLevelValuePrefs(PlayerPrefs.GetInt("LastLevelPlayed"+ GetGameDifficulty()));
        // When the stored plays value is 3, the stored level value is -2 and this is not the map's
        // last level, the next level is unlocked and message variant 0 is shown. Otherwise the
        // message gets the current level number.
        if (Target == 3 && Current == -2 && GameScript.GetCurrentLevel() != MapScript.GetLastLevel()) {
            MapScript.UnlockNextLevel();
            PopUpInit("Center", "Lost", MsgScript.Msg("MsgLoseLevel", LanguageIndex, 0), "Lose");
        } else {
            PopUpInit("Center", "Lost", MsgScript.Msg("MsgLoseLevel", LanguageIndex, GameScript.GetCurrentLevel()), "Lose");
        }
    }




    // Exits that bottom popup
    public void ButtonPopUpBottomGameQuit() {

        PopUpMsgUpdateFlag = false; // not entirely necessary
        // Steps run in order: popup exit, level out, timer cancel, menu music fade. The main menu
        // arrives 1.75 seconds later, once the popup and level have left.
        PopUpBottomAnimator.SetBool("Exit", true);
        GameScript.LevelOutInit();
        GameScript.CancelGameTimer();
        MusicChangeMenu();
        InitNextUIState("ActivateMainMenu", 1.75f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Initializes the center or bottom popup message
    public void PopUpInit(string CenterOrBottom, string Type, string Msg, string Animation) {
        // Both fields are cleared because the typewriter writes to both, whichever popup opens.
        PopUpCenterText.text = string.Empty;
        PopUpBottomText.text = string.Empty;

        Vector3 PopUpStartPos = PopUpCenterOffsetObj.transform.localPosition;
        // Puts back a center popup left raised by the keyboard tracking.
        if (PopUpStartPos.y != 0.0f) {
            PopUpCenterOffsetObj.transform.localPosition = new Vector2(0.0f, 0.0f);
        }

        // Restarting the blink timer makes the eyes first toggle 0.2 seconds after the popup
        // opens.
        PopUpBlinkTimer = Time.time;

        // Each animation name picks the character sprite and an x position for the center
        // character. An unknown name keeps the previous sprite path and position.
        switch (Animation) {

            case "Hello":
            PopUpAnimationFrameName = "Animation/PopUp/PopUp_Character_Hello";
            PopUpCenterCharacter.transform.localPosition = new Vector3(-258.0f, -1.0f, 0.0f);
            break;

            case "Talk":
            PopUpAnimationFrameName = "Animation/PopUp/PopUp_Character_Talk";
            PopUpCenterCharacter.transform.localPosition = new Vector3(-227.5f, -1.0f, 0.0f);
            break;

            case "Win":
            PopUpAnimationFrameName = "Animation/PopUp/PopUp_Character_Win";
            PopUpCenterCharacter.transform.localPosition = new Vector3(-217.5f, -1.0f, 0.0f);
            break;

            case "Lose":
            PopUpAnimationFrameName = "Animation/PopUp/PopUp_Character_lose";
            PopUpCenterCharacter.transform.localPosition = new Vector3(-225.0f, -1.0f, 0.0f);
            break;
        }
        Sprite PopUpCharacterImg = Resources.Load<Sprite>(PopUpAnimationFrameName);
        PopUpCenterCharacterImg.sprite = PopUpCharacterImg;

        // Letters start appearing after 0.4 seconds.
        PopUpMsgInit(Msg, 0.4f);




        // Any value other than "Center" opens the bottom popup.
        if (CenterOrBottom == "Center") {
            PopUpCenterOpen(Type);
        } else {
            PopUpBottomOpen(Type);
        }
    }



    // Sets up the popup objects, and slides it onscreen
    void PopUpCenterOpen(string Type) {

        // All buttons are hidden first so only those for the requested type show; an unknown type
        // shows none.
        PopUpCenterInputFieldObj.SetActive(false);
        PopUpCenterAcceptObj.SetActive(false);
        PopUpCenterAcceptWelcomeMsgObj.SetActive(false);
        PopUpCenterOkMainMenuObj.SetActive(false);
        PopUpCenterOkMapObj.SetActive(false);
        PopUpCenterOkMapLeftObj.SetActive(false);
        PopUpCenterRetryObj.SetActive(false);

        switch (Type) {

            case "InputName":
                PopUpCenterInputFieldObj.SetActive(true);
                PopUpCenterAcceptObj.SetActive(true);
                break;

            case "WelcomeBack":
                PopUpCenterOkMainMenuObj.SetActive(true);
                break;

            case "Won":
                PopUpCenterOkMapObj.SetActive(true);
                break;

            case "Lost":
                PopUpCenterOkMapLeftObj.SetActive(true);
                PopUpCenterRetryObj.SetActive(true);
                break;
        }

        PopUpCenterObj.SetActive(true);
        PopUpCenterAnimator.SetBool("Enter", true);
        if (MainMenuSfxFlag == true) {
            SfxWoosh.Play();
        }
    }



    // Sets up the bottom popup objects
    void PopUpBottomOpen(string Type) {

        // Help is not cleared here. Each known type sets it, so an unknown type leaves it as it
        // was.
        PopUpBottomOkObj.SetActive(false);
        PopUpBottomQuitObj.SetActive(false);

        switch (Type) {

            case "StartLevel":
            PopUpBottomOkObj.SetActive(true);
            PopUpBottomQuitObj.SetActive(false);
            PopUpBottomHelpObj.SetActive(false);
            break;

            case "Pause":
            PopUpBottomOkObj.SetActive(true);
            PopUpBottomQuitObj.SetActive(true);
            PopUpBottomHelpObj.SetActive(false);
            break;

            case "Help":
            PopUpBottomOkObj.SetActive(true);
            PopUpBottomHelpObj.SetActive(true);
            PopUpBottomQuitObj.SetActive(false);
            break;
        }

        PopUpBottomObj.SetActive(true);
        PopUpBottomAnimator.SetBool("Enter", true);
        // PopUpBottomUpdate undoes these three steps when the animator reaches "Done".
        PopUpBottomActiveFlag = true;
        InputScript.Disable();
        InvisibleButtonObj.SetActive(true);

        if (MainMenuSfxFlag == true) {
            SfxWoosh.Play();
        }
    }



    // Reset pause bottom popup animator
    void PopUpBottomUpdate() {
        // Polled every frame while the popup is active. Clearing Enter and Exit and replaying
        // "Start" from time 0 readies the animator for the next open before input returns in
        // "Game" mode.
        if (PopUpBottomAnimator.GetCurrentAnimatorStateInfo(0).IsName("Done")) {
            PopUpBottomAnimator.SetBool("Enter", false);
            PopUpBottomAnimator.SetBool("Exit", false);
            PopUpBottomAnimator.Play("Start", -1, 0f);
            PopUpBottomActiveFlag = false;
            InputScript.Enable("Game");
            InvisibleButtonObj.SetActive(false);
        }
    }


    // Tells input class to reject inputs
    public bool PopUpBottomIsActive() {
        return PopUpBottomActiveFlag;
    }

    // Initializes the pop up message
    void PopUpMsgInit(string Msg, float UpdateDelay)
    {
        // Both clocks start now. With a 0.4-second delay, the first letter appears as soon as the
        // delay passes, because the letter clock is already 0.4 seconds old by then.
        PopUpMsgDelayTime = UpdateDelay;
        PopUpMsg = Msg;
        PopUpMsgLength = 0;
        PopUpMsgDelayCreationTime = Time.time;
        PopUpMsgCreationTime = Time.time;
        PopUpMsgUpdateFlag = true;
    }

    // Updates the pop up message
    void PopUpMsgUpdate() {
        // Nothing is written until the delay has passed.
        if ((PopUpMsgDelayCreationTime + PopUpMsgDelayTime) < Time.time) {

            float LetterSpeed = 0.0225f;
            // Adds one character every 0.0225 seconds, each with a typing sound; a 40-character
            // message takes about 0.9 seconds after the delay.
            if ((PopUpMsgCreationTime + LetterSpeed) < Time.time) {
                PopUpMsgCreationTime = Time.time;
                PopUpMsgLength++;

                if (MainMenuSfxFlag == true) {
                    SfxTextWriter.Play();
                }

                // Reaching the full length stops further updates, but the substring below still
                // runs this frame, so the complete text is shown.
                if (PopUpMsgLength >= PopUpMsg.Length) {
                    PopUpMsgUpdateFlag = false;
                }
            }
            // Rewritten every frame while the effect runs, into both popups.
            string LetterDisplay = PopUpMsg.Substring(0, PopUpMsgLength);
            PopUpCenterText.text = LetterDisplay;
            PopUpBottomText.text = LetterDisplay;
        }
    }





    // Initializes the PopUp shake
    public void PopUpShakeInit(float Length) {
        // Length is in seconds.
        PopUpShakeLength = Length;
        PopUpShakeCreationTime = Time.time;
        PopUpShakeFlag = true;

        if (MainMenuSfxFlag == true) {
            SfxShake.Play();
        }
    }

    void PopUpShakeUpdate() {
        if ((PopUpShakeCreationTime + PopUpShakeLength) > Time.time) {
            // Unity's integer Random.Range excludes its maximum, so each frame both popups get
            // whole-number offsets from -12 to 11.
            PopUpCenterShakeObj.transform.localPosition = new Vector3(Random.Range(-12, 12), Random.Range(-12, 12), 0.0f);
            PopUpBottomShakeObj.transform.localPosition = new Vector3(Random.Range(-12, 12), Random.Range(-12, 12), 0.0f);
        } else {
            // At the end both popups snap back to rest, and the bottom animator gets TutorialOK.
            PopUpCenterShakeObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            PopUpBottomShakeObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            PopUpShakeFlag = false;
            PopUpBottomAnimator.SetBool("TutorialOK", true);
        }
    }




    // Verifies the input field is valid
    public void PopupCenterInputFieldVerify()
    {
        InputField PopUpCenterInputFieldObjInput = PopUpCenterInputFieldObj.GetComponent<InputField>();
        string name = PopUpCenterInputFieldObjInput.text;
        // Only surrounding whitespace is removed; at least two characters must remain.
        name = name.Trim();

        if (name.Length >= 2 && name != "  ")
        {
            // Normalized to one leading capital, for example " rOBOT " becomes "Robot".
            name = name.ToLower();

            string FirstLetter = name.Substring(0, 1);
            FirstLetter = FirstLetter.ToUpper();
            name = FirstLetter + name.Substring(1, name.Length - 1);

            // Derived from the time since start, for example Time.time 12.34567 gives 1234567.
            int UserID = (int)Mathf.Round(Time.time * 100000.0f);

            // Setup initial player prefs
            PlayerPrefs.SetInt("Difficulty", 0);
            PlayerPrefs.SetString("Player Name", name);
            // Writing "Player ID" marks the player as registered; AppStart, CheckLanguagePrefs and
            // CheckVersion test this key.
            PlayerPrefs.SetInt("Player ID", UserID);
            PlayerPrefs.SetFloat("Version ID", VersionID);

            // Setup player pref seeds for easy
            PlayerPrefs.SetInt("EnableNewLevelEasy", 1);
            // Both difficulties start with level 1 unlocked, selected and marked as last played.
            PlayerPrefs.SetInt("LastLevelUnlockedEasy", 1);
            PlayerPrefs.SetInt("LastLevelPlayedEasy", 1);
            PlayerPrefs.SetInt("SelectedLevelEasy", 1);

            // Setup player pref seeds for hard
            PlayerPrefs.SetInt("EnableNewLevelHard", 1);
            PlayerPrefs.SetInt("LastLevelUnlockedHard", 1);
            PlayerPrefs.SetInt("LastLevelPlayedHard", 1);
            PlayerPrefs.SetInt("SelectedLevelHard", 1);

            PlayerPrefs.SetInt("LanguageIndex", LanguageIndex);

            PlayerPrefs.Save();
            // Map prefs are created for one level after the seeds are saved.
            MapScript.CreateLevelPrefs(1);

            // Keyboard tracking stops here, so the popup stays at its current offset until the
            // next PopUpInit resets it.
            KeyboardOnScreenFlag = false;
            // The welcome text types at once, and Accept is swapped for the welcome button that
            // leads to the main menu.
            PopUpMsgInit(MsgScript.Msg("MsgMisc", LanguageIndex, 1), 0.0f);
            PopUpCenterAcceptObj.SetActive(false);
            PopUpCenterAcceptWelcomeMsgObj.SetActive(true);
            PopUpCenterInputFieldObj.SetActive(false);
        }
        else
        {
            // An invalid name shows an error text at once and shakes the popup for half a second.
            PopUpMsgInit(MsgScript.Msg("MsgMisc", LanguageIndex, 2), 0.0f);
            PopUpShakeInit(0.5f);
        }
    }




    // Real time checker for keyboard movement
    void KeyboardOnScreenUpdate()
    {
        // On screen
        if (TouchScreenKeyboard.visible == true)
        {
            // While the keyboard is visible, the popup eases toward y 350 by a tenth of the
            // remaining gap each frame: from 0 to 35, then to 66.5. Above 350 it stays where it
            // is.
            float VerticalPos = PopUpCenterOffsetObj.transform.localPosition.y;
            float Distance = 350.0f - VerticalPos;
            if (Distance >= 0) {
                Distance = Distance / 10.0f;
            } else {
                Distance = 0.0f;
            }

            PopUpCenterOffsetObj.transform.localPosition = new Vector2(0.0f, PopUpCenterOffsetObj.transform.localPosition.y + Distance);
        }

        // Off screen
        if (TouchScreenKeyboard.visible == false)
        {
            // When the keyboard is hidden it eases back toward 0 the same way, from 350 to 315,
            // then to 283.5. Below 0 it stays where it is.
            float VerticalPos = PopUpCenterOffsetObj.transform.localPosition.y;
            float Distance = 0.0f - VerticalPos;
            if (Distance <= 0) {
                Distance = Distance / 10.0f;
            } else {
                Distance = 0.0f;
            }

            PopUpCenterOffsetObj.transform.localPosition = new Vector2(0.0f, PopUpCenterOffsetObj.transform.localPosition.y + Distance);
        }
    }



    public void PopUpCenterButtonAccept() {
        // Stops the running text before verification, which starts a new text with its own
        // message.
        PopUpMsgUpdateFlag = false;
        PopupCenterInputFieldVerify();

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    public void PopUpCenterButtonAcceptWelcomeMsg() {
        // Closes the center popup; the main menu state fires 1 second later.
        PopUpMsgUpdateFlag = false;
        PopUpCenterAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateMainMenu", 1.0f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }

    public void PopUpCenterButtonOkMainMenu() {
        // Returning player's OK: closes the center popup and goes to the main menu after 0.75
        // seconds.
        InvisibleButtonTracker = 0;
        PopUpMsgUpdateFlag = false;
        PopUpCenterAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateMainMenu", 0.75f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }

    public void PopUpCenterButtonOkMap() {
        // Win popup's OK: closes the center popup and goes to the map after 1 second.
        InvisibleButtonTracker = 0;
        PopUpMsgUpdateFlag = false;
        PopUpCenterAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateMap", 1.0f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }

    public void PopUpCenterButtonRetry() {
        // Lose popup's retry: closes the center popup and rebuilds the selected level after 0.75
        // seconds.
        InvisibleButtonTracker = 0;
        PopUpMsgUpdateFlag = false;
        PopUpCenterAnimator.SetBool("Exit", true);
        InitNextUIState("ActivateGame", 0.75f);

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Pops up bottom config
    public void ButtonPopUpBottomGameOk() {
        PopUpMsgUpdateFlag = false;
        InvisibleButtonTracker = 0;
        // Only sets Exit here; the active flag, input and invisible button come back later through
        // PopUpBottomUpdate.
        PopUpBottomAnimator.SetBool("Exit", true);

        // The moves/time hud tutorial plays once, while its flag is still false and the mode is
        // not "Infinity". The hint tutorial plays when its flag is set, and that flag is then
        // cleared.
        if (GameScript.GetMovesTimeAnimationFlag() == false && GameScript.GetGameMode() != "Infinity") {
            GameScript.SetMovesTimeAnimationFlag(true);
            GameScript.SetHudAnimationState("Tutorial", true);
        }
        if (GameScript.GetHintAnimationFlag() == true) {
            GameScript.SetHintAnimationFlag(false);
            GameScript.SetHudBottomAnimationState("Tutorial", true);
        }

        // The game is enabled at once, while the popup is still animating out.
        GameScript.EnableGame();

        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }

    public void ButtonPopUpShakeInvisible() {
        // The invisible button, shown while the bottom popup is open, acts as the OK button.
        ButtonPopUpBottomGameOk();
    }




    // Updates character animation
    void PopUpCharacterAnimationUpdate() {
        // 0.2 seconds.
        float time = 0.02f * 10.0f;
        if ((PopUpBlinkTimer + time) < Time.time) {
            PopUpBlinkFlag = !PopUpBlinkFlag;

            string FrameName;
            if (PopUpBlinkFlag == true) {
                // Opening pushes the timer 0.5 to 15 seconds into the future, so the eyes stay
                // open that long plus 0.2. Closing sets the timer to now, so a blink lasts 0.2
                // seconds. Both popups share the eye sprite.
                PopUpBlinkTimer = Time.time + Random.Range(0.5f, 15.0f);
                FrameName = "Animation/PopUp/PopUp_Character_EyesOpen";
            } else {
                PopUpBlinkTimer = Time.time;
                FrameName = "Animation/PopUp/PopUp_Character_EyesClosed";
            }

            Sprite FrameImg = Resources.Load<Sprite>(FrameName);
            PopUpCenterCharacterEyesImg.sprite = FrameImg;
            PopUpBottomCharacterEyesImg.sprite = FrameImg;
        }
    }




    // Plays sfx from elsewhere
    public void SfxButtonClickPlay() {
        if (MainMenuSfxFlag == true) {
            SfxButtonClick.Play();
        }
    }




    // Initializes the music clip with fader
    void MusicInit(AudioClip ClipName, float Frames) {

        // Does nothing while audio is off or when a clip with the same name is already recorded as
        // playing.
        if (MainMenuAudioFlag == true) {

            if (ClipNamePlaying != ClipName.name) {

                ClipNamePlaying = ClipName.name;

                MusicFader = 0.0f;
                // Frames counts Update calls: 60 gives a step of about 0.0167 and full volume
                // after about 60 frames.
                MusicFadeStep = 1.0f / Frames;
                Music.clip = ClipName;
                MusicFadeInUpdate = true;
                // The volume is set to 0 before Play, so the fade begins silent.
                Music.volume = 0.0f;
                Music.Play();
            }
        }
    }

    // Fades music clip in to full volume
    void MusicFadeIn() {

        // The volume clamps at 1 on the step that passes it, and the fade then stops.
        MusicFader += MusicFadeStep;
        if (MusicFader > 1.0f) {
            MusicFader = 1.0f;
            MusicFadeInUpdate = false;
        }

        Music.volume = MusicFader;
    }


    // Changes music in one go
    void MusicChange(AudioClip NewClipName, float OutFrames, float InFrames) {

        if (MainMenuAudioFlag == true) {

            // Nothing happens when the requested clip is the one recorded as playing.
            // ClipNamePlaying keeps the old name until the fade-out ends and MusicInit starts the
            // new clip.
            if (ClipNamePlaying != NewClipName.name) {

                NextMusicClip = NewClipName;
                MusicFadeInDuration = InFrames;
                // The shared step is set for the fade-out, which starts from the current
                // MusicFader volume; MusicInit later replaces it with the fade-in step.
                MusicFadeStep = 1.0f / OutFrames;
                // A fade-in still running would cancel the fade-out step for step.
                MusicFadeInUpdate = false;
                MusicFadeOutUpdate = true;
                MusicChangeFlag = true;
            }
        }
    }


    // Music stuff
    public void MusicChangeMenu() {
        // Menu music with 60-frame fades out and in.
        MusicChange(MenuMusic, 60.0f, 60.0f);
    }

    // Music stuff
    public void MusicChangeGame() {
        MusicChange(GameMusic, 60.0f, 60.0f);
    }




    // Fades out a music clip, with no changeover
    public void MusicExit(float Frames) {

        if (MainMenuAudioFlag == true) {
            // Clearing the name lets a later MusicInit start any clip, including the one fading
            // out.
            ClipNamePlaying = string.Empty;
            MusicFadeStep = 1.0f / Frames;
            MusicFadeInUpdate = false;
            MusicFadeOutUpdate = true;
            MusicChangeFlag = false;
        }
    }

    // Fades music clip to 0, then stops audio source.
    void MusicFadeOut() {

        // From full volume with 60 out frames, the volume reaches 0 after about 60 calls, and the
        // source stops there.
        MusicFader -= MusicFadeStep;
        if (MusicFader <= 0.0f) {
            MusicFader = 0.0f;
            MusicFadeOutUpdate = false;
            Music.Stop();

            // Music is changing clips
            if (MusicChangeFlag == true) {
                // Cleared so MusicInit accepts NextMusicClip even if it has the old name.
                ClipNamePlaying = string.Empty;
                MusicInit(NextMusicClip, MusicFadeInDuration);
            }
        }

        Music.volume = MusicFader;
    }








    void CheckVersion() {
        // Applies only to registered players. If the saved "Version ID" is below 1.19, all prefs
        // are wiped, and a missing key falls back to the current VersionID.
        if (PlayerPrefs.HasKey("Player ID") == true) {
            if (PlayerPrefs.GetFloat("Version ID", VersionID) < 1.19) {
                PlayerPrefs.DeleteAll();
            }
        }
    }
}
