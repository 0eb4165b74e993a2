/*
 * Builds the whole scene in code: five controller objects first, then the camera, sounds, menus
 * and pop-ups, the hud, the level map, and last the prefabs and sprites that Resources hands out
 * by path. Every controller exists before any wiring, because the sections below fill controller
 * fields with objects made elsewhere, such as the camera group, the hud or another controller.
 * Small helpers do the repeated work: Make places an object under a parent, Machine gives it an
 * Animator from transition strings, Panel adds the Start, Center and Done machine the menus share,
 * and Switch and Sound add an image or a clip. Several panels and buttons are set inactive right
 * after they are made, so they start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene written as code, as the Unity editor would hold it: the controllers, the objects
/// their public fields name, the map, and the prefabs, sprites and clips registered with Resources.
/// Art is a blank placeholder. An object is named after the field it fills, less the suffix Obj.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The number of levels. BuildMap makes one map object per level and ControllerMap is given the
    /// same count, so the two stay in step.
    /// </summary>
    public const int LastLevel = 100;

    // Levels climb the map above y = 12, so no map collider lies where a level's tiles are shown.
    public const float MapLevelStartY = 12f;
    public const float MapLevelSpacing = 2f;
    /// <summary>
    /// Level 100's height: 12 + 99 × 2 = 210. The camera's range and the top-of-map objects are
    /// placed from it.
    /// </summary>
    public const float TopLevelY = MapLevelStartY + (LastLevel - 1) * MapLevelSpacing;

    public static void Build()
    {
        // Each controller object carries its class name, which Host's GameObject.Find lookup
        // depends on.
        GameObject MsgObj = Make("ControllerMsg", null);
        GameObject UIObj = Make("ControllerUI", null);
        GameObject MapObj = Make("ControllerMap", null);
        GameObject GameObj = Make("ControllerGame", null);
        GameObject InputObj = Make("ControllerInput", null);
        ControllerMsg Msg = MsgObj.AddComponent<ControllerMsg>();
        ControllerUI UI = UIObj.AddComponent<ControllerUI>();
        ControllerMap Map = MapObj.AddComponent<ControllerMap>();
        ControllerGame Game = GameObj.AddComponent<ControllerGame>();
        ControllerInput Input = InputObj.AddComponent<ControllerInput>();

        // Camera
        GameObject GrpCamera = Make("Grp_Camera", null, 0f, 0f, -1f);
        GameObject MainCameraObj = Make("Main Camera", GrpCamera);
        Camera MainCamera = MainCameraObj.AddComponent<Camera>();
        // An orthographic size of 8 shows 16 world units from bottom to top, eight level spacings.
        MainCamera.orthographicSize = 8f;
        ControllerCamera CameraScript = GrpCamera.AddComponent<ControllerCamera>();
        CameraScript.ControllerMapObj = MapObj;
        CameraScript.ControllerUIObj = UIObj;
        CameraScript.GrpCameraObj = GrpCamera;
        CameraScript.MainCameraObj = MainCameraObj;
        CameraScript.MainCamera = MainCamera;
        CameraScript.LookAheadRange = 4f;
        // The camera's range stops at the top level's height, 210.
        CameraScript.MaxRange = TopLevelY;

        Input.ControllerGameObj = GameObj;
        Input.ControllerMapObj = MapObj;

        // Sound
        GameObject Sfx = Make("Sfx", null);
        // The number given to Sound is the clip length handed to AudioClip, and each clip is named
        // after its object.
        UI.SfxButtonClickObj = Sound("SfxButtonClick", Sfx, 0.2f);
        UI.SfxShakeObj = Sound("SfxShake", Sfx, 0.5f);
        UI.SfxWooshObj = Sound("SfxWoosh", Sfx, 0.5f);
        UI.SfxTextWriterObj = Sound("SfxTextWriter", Sfx, 0.05f);
        Game.SfxTileSpawnAObj = Sound("SfxTileSpawnA", Sfx, 0.3f);
        Game.SfxTileSpawnBObj = Sound("SfxTileSpawnB", Sfx, 0.3f);
        Game.SfxTileSpawnCObj = Sound("SfxTileSpawnC", Sfx, 0.3f);
        Game.SfxTileDragObj = Sound("SfxTileDrag", Sfx, 0.2f);
        Game.SfxWinObj = Sound("SfxWin", Sfx, 2f);
        Game.SfxLoseObj = Sound("SfxLose", Sfx, 2f);
        // Map and UI point at the same woosh object, not two copies.
        Map.SfxWooshObj = UI.SfxWooshObj;
        Map.SfxUnlockObj = Sound("SfxUnlock", Sfx, 1f);
        UI.MusicObj = Make("Music", null);
        // The music source loops; the three clips below are only held by UI and not put on the
        // source here.
        UI.MusicObj.AddComponent<AudioSource>().loop = true;
        UI.MenuMusic = new AudioClip("MenuMusic", 120f);
        UI.MapMusic = new AudioClip("MapMusic", 120f);
        UI.GameMusic = new AudioClip("GameMusic", 120f);

        // Menus and pop-ups
        UI.VersionID = 1.2f;
        UI.ControllerInputObj = InputObj;
        UI.ControllerGameObj = GameObj;
        UI.ControllerMapObj = MapObj;
        UI.ControllerMsgObj = MsgObj;
        // Set inactive as soon as it is made, like Languages below, so neither shows in Host's
        // output until something turns it on.
        UI.InvisibleButtonObj = Make("InvisibleButton", null);
        UI.InvisibleButtonObj.SetActive(false);
        UI.LanguagesObj = Panel("Languages", true);
        UI.LanguagesObj.SetActive(false);

        // The center pop-up nests four deep, PopUpCenter, Offset, Shake, then the text, field,
        // buttons and character, so moving any link of the chain moves everything under it.
        UI.PopUpCenterObj = Panel("PopUpCenter", true);
        UI.PopUpCenterOffsetObj = Make("PopUpCenterOffset", UI.PopUpCenterObj);
        UI.PopUpCenterShakeObj = Make("PopUpCenterShake", UI.PopUpCenterOffsetObj);
        UI.PopUpCenterTextObj = Make("PopUpCenterText", UI.PopUpCenterShakeObj);
        UI.PopUpCenterTextObj.AddComponent<Text>();
        UI.PopUpCenterInputFieldObj = Make("PopUpCenterInputField", UI.PopUpCenterShakeObj);
        UI.PopUpCenterInputFieldObj.AddComponent<InputField>();
        UI.PopUpCenterAcceptObj = Make("PopUpCenterAccept", UI.PopUpCenterShakeObj);
        UI.PopUpCenterAcceptWelcomeMsgObj = Make("PopUpCenterAcceptWelcomeMsg", UI.PopUpCenterShakeObj);
        // Of the center pop-up's buttons, only the welcome accept button starts inactive.
        UI.PopUpCenterAcceptWelcomeMsgObj.SetActive(false);
        UI.PopUpCenterOkMainMenuObj = Make("PopUpCenterOkMainMenu", UI.PopUpCenterShakeObj);
        UI.PopUpCenterOkMapObj = Make("PopUpCenterOkMap", UI.PopUpCenterShakeObj);
        UI.PopUpCenterOkMapLeftObj = Make("PopUpCenterOkMapLeft", UI.PopUpCenterShakeObj);
        UI.PopUpCenterRetryObj = Make("PopUpCenterRetry", UI.PopUpCenterShakeObj);
        UI.PopUpCenterCharacter = Make("PopUpCenterCharacter", UI.PopUpCenterShakeObj);
        UI.PopUpCenterCharacterImg = UI.PopUpCenterCharacter.AddComponent<Image>();
        // The eyes are a child of the character, and both Images are kept in UI fields.
        UI.PopUpCenterCharacterEyesImg = Make("PopUpCenterCharacterEyes", UI.PopUpCenterCharacter).AddComponent<Image>();

        // Passing false leaves out AutoDisableOnAnimState, unlike the other panels, and the bottom
        // pop-up also starts inactive.
        UI.PopUpBottomObj = Panel("PopUpBottom", false);
        UI.PopUpBottomObj.SetActive(false);
        UI.PopUpBottomShakeObj = Make("PopUpBottomShake", UI.PopUpBottomObj);
        UI.PopUpBottomTextObj = Make("PopUpBottomText", UI.PopUpBottomShakeObj);
        UI.PopUpBottomTextObj.AddComponent<Text>();
        UI.PopUpBottomOkObj = Make("PopUpBottomOk", UI.PopUpBottomShakeObj);
        UI.PopUpBottomHelpObj = Make("PopUpBottomHelp", UI.PopUpBottomShakeObj);
        UI.PopUpBottomQuitObj = Make("PopUpBottomQuit", UI.PopUpBottomShakeObj);
        UI.PopUpBottomCharacterEyesImg = Make("PopUpBottomCharacterEyes", UI.PopUpBottomShakeObj).AddComponent<Image>();

        UI.MainMenuObj = Panel("MainMenu", true);
        UI.MM_Char = Make("MM_Char", UI.MainMenuObj).AddComponent<Image>();
        // These Text components are ControllerMsg's fields, which LocalizeUI fills, though they
        // sit on objects under the menus they label.
        Msg.MainMenuStartText = Make("ButtonMenuStart", UI.MainMenuObj).AddComponent<Text>();
        Msg.MainMenuSettingsText = Make("ButtonMenuSettings", UI.MainMenuObj).AddComponent<Text>();

        UI.SettingsMenuObj = Panel("SettingsMenu", true);
        UI.SettingsMenuObj.SetActive(false);
        // These two sprites are only held by UI; the switches start showing SettingsOn, and the
        // tiles button SettingsTilesLight.
        UI.SettingsOffSprite = new Sprite("SettingsOff");
        UI.SettingsTilesDarkSprite = new Sprite("SettingsTilesDark");
        UI.MainMenuAudioSwitch = Switch("MainMenuAudioSwitch", UI.SettingsMenuObj, "SettingsOn");
        UI.MainMenuSfxSwitch = Switch("MainMenuSfxSwitch", UI.SettingsMenuObj, "SettingsOn");
        UI.MainMenuEasySwitch = Switch("MainMenuEasySwitch", UI.SettingsMenuObj, "SettingsOn");
        UI.MainMenuHardSwitch = Switch("MainMenuHardSwitch", UI.SettingsMenuObj, "SettingsOn");
        UI.SettingsMenuButtonTilesObj = Switch("SettingsMenuButtonTiles", UI.SettingsMenuObj, "SettingsTilesLight");
        Msg.SettingsMenuBackText = Make("ButtonMenuBack", UI.SettingsMenuObj).AddComponent<Text>();

        // Hud
        Game.ControllerUIObj = UIObj;
        Game.ControllerMapObj = MapObj;
        Game.ControllerInputObj = InputObj;
        Game.ControllerMsgObj = MsgObj;
        Game.GrpCameraObj = GrpCamera;
        Game.TutorialMovesTrigger = 5;
        // The hud is a self-disabling panel like the menus; its moves and time labels are Text
        // fields owned by ControllerMsg.
        Game.HudObj = Panel("Hud", true);
        Game.HudNumbersFrameObj = Make("HudNumbersFrame", Game.HudObj);
        Game.HudNumbersObj = Make("HudNumbers", Game.HudNumbersFrameObj);
        Game.HudNumbersText = Game.HudNumbersObj.AddComponent<Text>();
        Game.HudImageObj = Make("HudImage", Game.HudNumbersFrameObj);
        // The hud image starts out showing the HudInfinity sprite.
        Game.HudImageObj.AddComponent<Image>().sprite = new Sprite("HudInfinity");
        Game.HudGameMovesLeftObj = Make("HudGameMovesLeft", Game.HudObj);
        Msg.HudMovesLeftText = Game.HudGameMovesLeftObj.AddComponent<Text>();
        Game.HudGameTimeLeftObj = Make("HudGameTimeLeft", Game.HudObj);
        Msg.HudTimeLeftText = Game.HudGameTimeLeftObj.AddComponent<Text>();
        Game.HudLevelNumber = Make("HudLevelNumber", Game.HudObj).AddComponent<Text>();
        // The bottom hud is a second panel that starts inactive.
        Game.HudBottomObj = Panel("HudBottom", true);
        Game.HudBottomObj.SetActive(false);
        Game.GrpLevelObj = Make("Grp_Level", null);

        BuildMap(Map, UIObj, InputObj, GrpCamera, Game.HudObj);

        // Keeps an object under a point given in screen pixels
        Test Follower = Make("Test", null).AddComponent<Test>();
        Follower.MainCam = MainCamera;
        // 540 is half the 1080-pixel width Host.Start sets, and 1800 lies 120 pixels short of the
        // 1920-pixel height.
        Follower.Sourcerect = Make("Sourcerect", null, 540f, 1800f, 1f);
        Follower.FollowObj = Make("Follow", null);

        // Assets are registered last, and each of their prefabs is made with no parent.
        RegisterAssets();
    }

    static void BuildMap(ControllerMap Map, GameObject UIObj, GameObject InputObj, GameObject GrpCamera, GameObject HudObj)
    {
        Map.ControllerUIObj = UIObj;
        Map.ControllerInputObj = InputObj;
        Map.GrpCameraObj = GrpCamera;
        Map.HudObj = HudObj;
        Map.LastLevel = LastLevel;
        Map.MapTileLightOff = new Material("MapTileLightOff");
        Map.MapTileLightOn = new Material("MapTileLightOn");
        Map.MapTileLightLastUnlocked = new Material("MapTileLightLastUnlocked");
        Map.MapTileLightSkipped = new Material("MapTileLightSkipped");

        Map.GrpMapObj = Make("Grp_Map", null);
        // The map group uses the panel's three-state machine but adds AutoResetAnimatorStates
        // instead of AutoDisableOnAnimState.
        Machine(Map.GrpMapObj, "Start", "Start>Center:Enter", "Center>Done:Exit");
        Map.GrpMapObj.AddComponent<AutoResetAnimatorStates>();
        Map.GrpMapScrollObj = Make("Grp_Map_Scroll", Map.GrpMapObj);
        GameObject Levels = Make("Grp_Levels", Map.GrpMapScrollObj);
        for (int i = 1; i <= LastLevel; i++)
        {
            // Each level is named by its number and placed at y = 12 + (i − 1) × 2 inside
            // Grp_Levels: level 1 at 12, level 5 at 20, level 100 at 210.
            GameObject Level = Make(i.ToString(), Levels, 0f, MapLevelStartY + (i - 1) * MapLevelSpacing, 0f);
            // A 1.5-unit square leaves a 0.5-unit gap to the next level 2 units up, so two level
            // colliders never overlap.
            Level.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1f);
            // Idle with no transitions; the number, lock and light hang under a Pivot child.
            Machine(Level, "Idle");
            GameObject Pivot = Make("Pivot", Level);
            Make("MapTileNumber", Pivot).AddComponent<Text>().text = i.ToString();
            Make("LockClosed", Pivot);
            // The light's renderer is given no material here; ControllerMap holds the four light
            // materials set above.
            Make("Light", Pivot).AddComponent<MeshRenderer>();
        }

        // The characters stand beside the path of levels
        GameObject S = Map.GrpMapScrollObj;
        // Characters stand 2.5 units left or right of the level column at x 0, spread up the map
        // at y 16, 30, 50 and 80, all at z 0.5.
        Map.CharacterMObj = Make("CharacterM", S, -2.5f, 16f, 0.5f);
        // The shadow is one unit lower than CharacterM, at z 0.6.
        Map.CharacterMShadowObj = Make("CharacterMShadow", S, -2.5f, 15f, 0.6f);
        GameObject[] Lights = new GameObject[9];
        for (int i = 0; i < 9; i++)
            Lights[i] = Make("CharacterMLights" + (char)('A' + i), Map.CharacterMObj);
        Map.CharacterMLightsAObj = Lights[0];
        Map.CharacterMLightsBObj = Lights[1];
        Map.CharacterMLightsCObj = Lights[2];
        Map.CharacterMLightsDObj = Lights[3];
        Map.CharacterMLightsEObj = Lights[4];
        Map.CharacterMLightsFObj = Lights[5];
        Map.CharacterMLightsGObj = Lights[6];
        Map.CharacterMLightsHObj = Lights[7];
        Map.CharacterMLightsIObj = Lights[8];

        GameObject CharacterS = Make("CharacterS", S, 2.5f, 30f, 0.5f);
        Map.CharacterSEyesObj = Make("CharacterSEyes", CharacterS);
        Map.CharacterSScreenObj = Make("CharacterSScreen", CharacterS);
        // The screen's material is named after its object, as is the arm's below.
        Map.CharacterSScreenObj.AddComponent<MeshRenderer>().material = new Material("CharacterSScreen");

        GameObject CharacterA = Make("CharacterA", S, -2.5f, 50f, 0.5f);
        Map.CharacterAArmObj = Make("CharacterAArm", CharacterA);
        Map.CharacterAArmObj.AddComponent<MeshRenderer>().material = new Material("CharacterAArm");
        Map.CharacterAHandObj = Make("CharacterAHand", CharacterA);
        // The hand's machine has only its InOut state and no transitions.
        Machine(Map.CharacterAHandObj, "InOut");
        Map.CharacterACookieObj = Make("CharacterACookie", CharacterA);
        Map.CharacterAMouthAObj = Make("CharacterAMouthA", CharacterA);
        Map.CharacterAMouthBObj = Make("CharacterAMouthB", CharacterA);
        Map.CharacterAMouthCObj = Make("CharacterAMouthC", CharacterA);

        GameObject CharacterB = Make("CharacterB", S, 2.5f, 80f, 0.5f);
        Map.CharacterBShadowObj = Make("CharacterBShadow", CharacterB);
        Map.CharacterBLegsObj = Make("CharacterBLegs", CharacterB);
        Map.CharacterBSaladObj = Make("CharacterBSalad", CharacterB);
        Map.CharacterBArmsObj = Make("CharacterBArms", CharacterB);
        Map.CharacterBCheeseObj = Make("CharacterBCheese", CharacterB);
        Map.CharacterBTomatoesObj = Make("CharacterBTomatoes", CharacterB);
        Map.CharacterBHeadObj = Make("CharacterBHead", CharacterB);

        // W waits at the top of the map with the banner and crown of a completed game
        Map.CharacterWObj = Make("CharacterW", S, -2f, TopLevelY + 2f, 0.5f);
        // From Idle, the Open bool leads to Open and the Completed bool to Completed.
        Machine(Map.CharacterWObj, "Idle", "Idle>Open:Open", "Idle>Completed:Completed");
        Map.CharacterWEyesObj = Make("CharacterWEyes", Map.CharacterWObj);
        Map.CrownObj = Make("Crown", Map.CharacterWObj, 0f, 1f, 0f);
        Map.BannerObj = Make("Banner", S, 0f, TopLevelY + 4f, 0.5f);
    }

    static void RegisterAssets()
    {
        // Two sets of eight tiles for background and foreground make 32 prefabs, under paths like
        // "BGTiles/1/Tile7".
        for (int Set = 0; Set < 2; Set++)
        {
            for (int ID = 0; ID < 8; ID++)
            {
                Resources.Register("BGTiles/" + Set + "/Tile" + ID, TilePrefab("BGTiles/" + Set + "/Tile" + ID, true));
                Resources.Register("FGTiles/" + Set + "/Tile" + ID, TilePrefab("FGTiles/" + Set + "/Tile" + ID, false));
            }
        }

        // The registered prefab is the group; its Arm child carries the animator, and
        // GameArmDisableOnAnimState holds both.
        GameObject ArmGroup = Make("Grp_Arm", null);
        GameObject ArmPiece = Make("Arm", ArmGroup);
        // Exit is tried first, so an arm leaves with the level even in the middle of a push.
        Machine(ArmPiece, "In", "In>Done:Exit", "Move>Done:Exit", "In>Move:Move", "Move>In:");
        GameArmDisableOnAnimState ArmRemover = ArmGroup.AddComponent<GameArmDisableOnAnimState>();
        ArmRemover.GrpGameArmObj = ArmGroup;
        ArmRemover.GameArmObj = ArmPiece;
        Resources.Register("Game/Grp_Arm", ArmGroup);

        foreach (string Vfx in new string[] { "Stars_Map", "Cookie_Map" })
        {
            GameObject Effect = Make(Vfx, null);
            // Each effect carries AutoDestroyVfx and is registered under "Vfx/" plus its name.
            Effect.AddComponent<AutoDestroyVfx>();
            Resources.Register("Vfx/" + Vfx, Effect);
        }

        for (int i = 1; i <= 16; i++)
            Resources.Register("Animation/MM_Char/MM_Char_Mb_" + i, new Sprite("MM_Char_Mb_" + i));
        foreach (string Frame in new string[] { "Hello", "Talk", "Win", "lose", "EyesOpen", "EyesClosed" })
            Resources.Register("Animation/PopUp/PopUp_Character_" + Frame, new Sprite("PopUp_Character_" + Frame));
    }

    static GameObject TilePrefab(string Path, bool WithCollider)
    {
        // The object takes the last path part, so "FGTiles/0/Tile3" gives "Tile3", while its
        // material keeps the whole path.
        GameObject Tile = Make(Path.Substring(Path.LastIndexOf('/') + 1), null);
        // Won and Lost both lead from Center to WaitForIt and then to Done on Exit; Exit straight
        // from Center skips the wait.
        Machine(Tile, "Start", "Start>Center:Enter", "Center>WaitForIt:Won", "Center>WaitForIt:Lost", "Center>Done:Exit", "WaitForIt>Done:Exit");
        Tile.AddComponent<MeshRenderer>().material = new Material(Path);
        if (WithCollider)
            Tile.AddComponent<BoxCollider>();
        return Tile;
    }

    static GameObject Make(string Name, GameObject Parent, float X = 0f, float Y = 0f, float Z = 0f)
    {
        GameObject Obj = new GameObject(Name);
        if (Parent != null)
            Obj.transform.parent = Parent.transform;
        // Position is set after parenting, so X, Y and Z are local to the parent; for a root they
        // are world coordinates.
        Obj.transform.localPosition = new Vector3(X, Y, Z);
        return Obj;
    }

    /// <summary>
    /// Each transition is written "From>To:Bool"; an empty bool is taken at once.
    /// </summary>
    static Animator Machine(GameObject Target, string DefaultState, params string[] Transitions)
    {
        Animator Anim = Target.AddComponent<Animator>();
        Anim.SetDefaultState(DefaultState);
        foreach (string Line in Transitions)
        {
            // "Center>Done:Exit" splits into Center, Done and Exit, and "Move>In:" gives an empty
            // third part that becomes null. Every line needs both separators.
            string[] Parts = Line.Split('>', ':');
            Anim.AddTransition(Parts[0], Parts[1], Parts[2] == string.Empty ? null : Parts[2]);
        }
        return Anim;
    }

    // A panel that comes and goes: Start to Center on Enter, Center to Done on Exit
    static GameObject Panel(string Name, bool AutoDisable)
    {
        GameObject Obj = Make(Name, null);
        Machine(Obj, "Start", "Start>Center:Enter", "Center>Done:Exit");
        // The disabler is pointed at the panel itself.
        if (AutoDisable)
            Obj.AddComponent<AutoDisableOnAnimState>().ObjectToDisable = Obj;
        return Obj;
    }

    static GameObject Switch(string Name, GameObject Parent, string SpriteName)
    {
        GameObject Obj = Make(Name, Parent);
        // The image starts with a new sprite of the given name.
        Obj.AddComponent<Image>().sprite = new Sprite(SpriteName);
        return Obj;
    }

    static GameObject Sound(string Name, GameObject Parent, float Length)
    {
        GameObject Obj = Make(Name, Parent);
        Obj.AddComponent<AudioSource>().clip = new AudioClip(Name, Length);
        return Obj;
    }
}
