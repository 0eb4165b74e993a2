/*
 * Drives the level-select map screen. It reads and writes each level's progress in PlayerPrefs,
 * locks and unlocks the level tiles, centres the camera on a chosen tile, and animates the
 * decorative characters and the win effects. Start caches components and captures each character's
 * rest pose. Init, called each time the map is shown, resets the tiles from prefs and starts the
 * "Enter" animation. Update then waits for the "Center" state before enabling input and playing
 * any pending tile unlock. The touch methods turn a tap on a tile into leaving for the game and
 * pass drags to the camera. Every pref key ends with the game difficulty, so each difficulty keeps
 * separate progress.
 */
using System;
using UnityEngine;

public class ControllerMap : MonoBehaviour
{
    [Header("Map congif:")]
    public GameObject GrpMapObj;
    public GameObject GrpMapScrollObj;
    /// <summary>
    /// Highest level index. Tiles are looked up by name as Grp_Levels/1 through
    /// Grp_Levels/LastLevel, and GameCompleted checks the progress value of this level.
    /// </summary>
    public int LastLevel;

    [Header("Hud config:")]
    public GameObject HudObj;

    [Header("UI config:")]
    public GameObject ControllerUIObj;
    private ControllerUI UIScript;

    [Header("Input config:")]
    public GameObject ControllerInputObj;
    private ControllerInput InputScript;

    [Header("Camera config:")]
    public GameObject GrpCameraObj;
    private ControllerCamera CameraScript;

    [Header("MapTile Lights:")]
    public Material MapTileLightOff;
    public Material MapTileLightOn;
    public Material MapTileLightLastUnlocked;
    public Material MapTileLightSkipped;

    [Header("Character M config:")]
    public GameObject CharacterMObj;
    public GameObject CharacterMShadowObj;

    public GameObject CharacterMLightsAObj;
    public GameObject CharacterMLightsBObj;
    public GameObject CharacterMLightsCObj;
    public GameObject CharacterMLightsDObj;
    public GameObject CharacterMLightsEObj;
    public GameObject CharacterMLightsFObj;
    public GameObject CharacterMLightsGObj;
    public GameObject CharacterMLightsHObj;
    public GameObject CharacterMLightsIObj;

    /// <summary>
    /// Parallel to CharacterMLightsObj: for light i, the time it last toggled and the random pause
    /// in seconds before it toggles again.
    /// </summary>
    private float[] CharacterMBlinkTimer = new float[9];
    private float[] CharacterMBlinkWait = new float[9];
    private GameObject[] CharacterMLightsObj = new GameObject[9];

    private Vector2 CharacterMStartPos;
    private Vector2 CharacterMShadowStartPos;
    private Vector2 CharacterMAngles;

    [Header("Character S config:")]
    public GameObject CharacterSEyesObj;
    /// <summary>
    /// Largest random offset, in local units, that the eyes jump from their rest position on each
    /// axis.
    /// </summary>
    public float CharacterSEyesRangeX = 0.008f;
    public float CharacterSEyesRangeY = 0.014f;
    private float CharacterSScreenDelay;
    private float CharacterSEyesDelay;
    public GameObject CharacterSScreenObj;
    private MeshRenderer CharacterSScreenRenderer;
    private Vector3 CharacterSEyes;

    [Header("Character A config:")]
    public GameObject CharacterAArmObj;
    public GameObject CharacterAHandObj;
    public GameObject CharacterACookieObj;

    public GameObject CharacterAMouthAObj;
    public GameObject CharacterAMouthBObj;
    public GameObject CharacterAMouthCObj;

    private MeshRenderer CharacterAArmRenderer;
    private Animator CharacterAAnimator;
    private float CharacterAValA;
    private float CharacterAValB;

    /// <summary>
    /// Angle in radians that drives the hand animation and the arm shader. Pi gives fully in (ValA
    /// 0), and 0 gives fully out (ValA 1).
    /// </summary>
    private float CharacterACounter;
    private float CharacterADelayA;
    /// <summary>
    /// 0 fades in, 1 waits, 2 fades out, 3 chews. It starts at 2 with the counter at pi, so the
    /// first cycle begins by reaching out.
    /// </summary>
    private int CharacterAState;
    private int CharacterAMouth;

    [Header("Character B config:")]

    //Shadow and character components
    public GameObject CharacterBShadowObj;
    public GameObject CharacterBLegsObj;
    public GameObject CharacterBSaladObj;
    public GameObject CharacterBArmsObj;
    public GameObject CharacterBCheeseObj;
    public GameObject CharacterBTomatoesObj;
    public GameObject CharacterBHeadObj;

    //Start positions
    private Vector2 CharacterBShadowPos;
    private Vector2 CharacterBLegsPos;
    private Vector2 CharacterBSaladPos;
    private Vector2 CharacterBArmsPos;
    private Vector2 CharacterBCheesePos;
    private Vector2 CharacterBTomatoesPos;
    private Vector2 CharacterBHeadPos;
    /// <summary>
    /// CharacterBInit replaces this value with zero angles in Start, before any Update reads it.
    /// </summary>
    private Vector2 CharacterBAngles = new Vector2(270.0f * Mathf.Deg2Rad, 270.0f * Mathf.Deg2Rad);
    /// <summary>
    /// Divisors for the sway of the stacked parts. With 20 and 15, each part moves at most 0.05
    /// horizontally and about 0.067 vertically.
    /// </summary>
    public float CharacterBScaleX = 20.0f;
    public float CharacterBScaleY = 15.0f;

    [Header("Character W config:")]
    public GameObject CharacterWObj;
	public GameObject CharacterWEyesObj;
	public float CharacterWEyesRangeX = 0.008f;
    public float CharacterWEyesRangeY = 0.014f;
    private float CharacterWEyesDelay;

    private Vector3 CharacterWEyes;
    private Vector2 CharacterWStartPos;
    private Vector2 CharacterWAngles = new Vector2(0.0f * Mathf.Deg2Rad, 0.0f * Mathf.Deg2Rad);
    private Animator CharacterWAnimator;

    [Header("Banner W config:")]
    public GameObject BannerObj;
    public GameObject CrownObj;
    private Vector2 CrownStartPos;

    [Header("Sfx config:")]
    public GameObject SfxWooshObj;
    private AudioSource SfxWoosh;
    public GameObject SfxUnlockObj;
    private AudioSource SfxUnlock;

    //Others
    private Animator MapAnimator;
    /// <summary>
    /// Level index from the last TouchStart. TouchEnded treats -1 as a touch that did not land on a
    /// level.
    /// </summary>
    private int SelectedLevel;
    /// <summary>
    /// True from Init until the map animator reaches "Center". Update polls it so that input and
    /// the unlock animation start only after the entry animation settles.
    /// </summary>
    private bool MapCenterFlag = true;

    //Touch state
    private string TouchState = "Idle";

    //Level specific stuff
    private bool MapTileUnlockFlag;
    /// <summary>
    /// Time the current unlock phase began. It is reset on each phase change so that both the 0.6 s
    /// shake and the 0.05 s wait are measured from their own start.
    /// </summary>
    private float MapTileCreationTime;
    private GameObject MapTileObj;
    private Vector3 MapTilePosition;
    private GameObject MapTileLockClosedObj;

    //State
    private string MapTileState;

    /// <summary>
    /// These tile references are shared by UnlockLevel and the unlock animation. A call to
    /// UnlockLevel while MapTileUnlockFlag is set would point the running animation at a different
    /// tile.
    /// </summary>
    private GameObject MapTileNumberObj;
    private GameObject MapTileLightObj;

    //Particle spawner
    private bool WinParticlesFlag;
    /// <summary>
    /// Last spawn times of two independent spawners, with periods of 2.35 s and 2.12 s, that
    /// alternate the win star bursts.
    /// </summary>
    private float WinParticleStartTimeA;
    private float WinParticleStartTimeB;
    private Vector2 WinParticlePos;

    // Use this for initialization
    void Start()
    {
        //Access the script otherscripts
        UIScript = ControllerUIObj.GetComponent<ControllerUI>();
        InputScript = ControllerInputObj.GetComponent<ControllerInput>();
        CameraScript = GrpCameraObj.GetComponent<ControllerCamera>();

        //Active the GO in order to access to get some components
        GrpMapObj.SetActive(true);
        // The animator is fetched while the group is briefly active. The group is then hidden
        // again, so the map stays invisible until Init shows it.
        MapAnimator = GrpMapObj.GetComponent<Animator>();
        GrpMapObj.SetActive(false);

        //Init sfx
        SetUpMapAudioSources();

        //Init characters
        CharacterMInit();
        // Each character init captures rest positions or components that its Update method offsets
        // every frame, so these calls must run before the first Update while the map is active.
        CharacterBInit();
        CharacterWInit();
        CharacterSInit();
        CharacterAInit();
    }

    /// <summary>
    /// Runs the map's per-frame work. The characters move only while the map group is visible,
    /// while the unlock animation and the win particles run whenever their flags are set.
    /// </summary>
    void Update()
    {
        //Workaround to get the values due the animator takes one frame to initialize the clips
        if (MapCenterFlag)
        {
            // The animator needs one frame before the state can be read, so the check repeats
            // every frame until the "Center" state shows.
            if (MapAnimator.GetCurrentAnimatorStateInfo(0).IsName("Center"))
            {
                InputScript.Enable("Map");
                // The candidate is the last unlocked level. MapTileUnlockInit does nothing unless
                // the EnableNewLevel pref for this difficulty is 1.
                MapTileUnlockInit(PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty()));
                MapCenterFlag = false;
            }
        }

        //Update characters
        if (GrpMapObj.activeSelf)
        {
            // Frame-based motion. Angles advance by a fixed step per frame, so the speed of these
            // movements follows the frame rate.
            CharacterMUpdate();
            CharacterSUpdate();
            CharacterBUpdate();
            CharacterWUpdate();
            CharacterAUpdate();
        }

        //Unlock init
        if (MapTileUnlockFlag)
        {
            MapTileUnlockUpdate();
        }

        //Win particles
        if (WinParticlesFlag)
        {
            UpdateWinParticles();
        }
    }

    /// <summary>
    /// Prepares the map each time it is shown. It resets the touch state, shows the group, rebuilds
    /// all tile states from prefs, positions the camera, and starts the "Enter" animation.
    /// MapCenterFlag then holds back input until the animation reaches the center.
    /// </summary>
    public void Init()
    {
        //Init touch state
        TouchState = "Idle";

        //Activate and enter
        SetActive(true);

        //Desactivate banner and particles
        BannerObj.SetActive(false);
        WinParticlesFlag = false;

        //Lock and unlock levels
        LockToDefault();
        // Order matters: LockToDefault first puts every tile in the locked "never" state, so that
        // tiles this call skips, such as the new level still waiting for its animation, remain
        // locked.
        UnlockLevelsBasedOnPrefs();

        //Set entrance
        MapCenterFlag = true;

        //Camera range
        SetInitialPosition();

        //Run animations
        SetAnimatorState("Enter", true);

        //Play sfx
        if (UIScript.GetMainMenuSfxFlag())
        {
            SfxWoosh.Play();
        }
    }

    /// <summary>
    /// Reads the last level played for the current difficulty. A missing key reads as 0 through
    /// PlayerPrefs.GetInt.
    /// </summary>
    private int GetLastLevelPlayed()
    {
        return PlayerPrefs.GetInt("LastLevelPlayed" + UIScript.GetGameDifficulty());
    }

    public int GetLastLevel()
    {
        return LastLevel;
    }

    /// <summary>
    /// Returns true when the final level's stored value is anything other than -2. Both a missing
    /// key and the value written by CreateLevelPrefs read as -2, so unlocking the final level alone
    /// does not count.
    /// </summary>
    private bool GameCompleted()
    {
        bool Flag = false;

        if (ReturnLevelValuePrefs(LastLevel) != -2)
        {
            Flag = true;
        }

        return Flag;
    }

    public void SetAnimatorState(string AnimatorState, bool Flag)
    {
        MapAnimator.SetBool(AnimatorState, Flag);
    }

    public void SetActive(bool Flag)
    {
        GrpMapObj.SetActive(Flag);
    }

    public void SetSelectedLevel(int Value)
    {
        SelectedLevel = Value;
    }

    public int GetSelectedLevel()
    {
        return SelectedLevel;
    }

    private void Exit()
    {
        MapAnimator.SetBool("Exit", true);
        WinParticlesFlag = false;
    }

    private void SetUpMapAudioSources()
    {
        SfxWoosh = SfxWooshObj.GetComponent<AudioSource>();
        SfxUnlock = SfxUnlockObj.GetComponent<AudioSource>();
    }

    public bool GetMapCenterFlag()
    {
        return MapCenterFlag;
    }

    /// <summary>
    /// Chooses the tile to centre the camera on. That is the newly unlocked level when an unlock is
    /// pending and otherwise the last level played. Once the game is completed, it also shows the
    /// banner and starts the win particles.
    /// </summary>
    public void SetInitialPosition()
    {
        string LevelName;

        if (PlayerPrefs.GetInt("EnableNewLevel" + UIScript.GetGameDifficulty()) == 1)
        {
            LevelName = "Grp_Map/Grp_Map_Scroll/Grp_Levels/" + PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty());
        }
        else
        {
            LevelName = "Grp_Map/Grp_Map_Scroll/Grp_Levels/" + GetLastLevelPlayed();
        }

        // Returns null if no tile has that name, for example when the level pref is 0 because it
        // was never written.
        GameObject LevelObj = GameObject.Find(LevelName);

        //Check if is the last level
        if (GameCompleted())
        {
            BannerObj.SetActive(true);
            WinParticlesFlag = true;

            //Time for particles
            WinParticleStartTimeA = Time.time - 2.0f;
            WinParticleStartTimeB = Time.time - 1.0f;

            // The GameComplete key is written only on the first visit after completion. That first
            // visit plays the character's "Open" animation and starts the camera at its maximum
            // range, and later visits use "Completed" and centre on the level.
            if (PlayerPrefs.HasKey("GameComplete" + UIScript.GetGameDifficulty()))
            {
                CharacterWAnimator.SetBool("Completed", true);
                CameraScript.InitMap(8, LevelObj.transform.localPosition.y);
            }
            else
            {
                PlayerPrefs.SetInt("GameComplete" + UIScript.GetGameDifficulty(), 1);
                PlayerPrefs.Save();
                CharacterWAnimator.SetBool("Open", true);
                CameraScript.InitMap(8, CameraScript.GetMaxRange());
            }
        }
        else
        {
            if (LevelObj != null)
            {
                CameraScript.InitMap(8, LevelObj.transform.localPosition.y);
            }
        }
    }

    /// <summary>
    /// Starts the shake and reveal of a newly unlocked tile. The flag is cleared and saved first,
    /// so the animation plays only once per unlock, even if the map is shown again.
    /// </summary>
    private void MapTileUnlockInit(int Level)
    {
        if (PlayerPrefs.GetInt("EnableNewLevel" + UIScript.GetGameDifficulty()) == 1)
        {
            //Hit only one time
            PlayerPrefs.SetInt("EnableNewLevel" + UIScript.GetGameDifficulty(), 0);
            PlayerPrefs.Save();

            MapTileObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + Level);
            MapTileNumberObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + Level + "/Pivot/MapTileNumber");
            MapTileLockClosedObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + Level + "/Pivot/LockClosed");
            MapTileLightObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + Level + "/Pivot/Light");
            // Rest position saved so that each shake frame can offset from it and the final frame
            // can restore it exactly.
            MapTilePosition = MapTileObj.transform.localPosition;
            MapTileState = "Shake";
            MapTileCreationTime = Time.time;
            MapTileUnlockFlag = true;
        }
    }

    /// <summary>
    /// Two-phase unlock animation. "Shake" jitters the tile for 0.6 s, and "Wait" pauses 0.05 s
    /// after restoring its position. The tile then gets its number, its light and working
    /// colliders, loses its lock, and gets the "lastunlocked" look.
    /// </summary>
    private void MapTileUnlockUpdate()
    {
        if (MapTileState == "Shake")
        {
            // Each frame picks a new random offset of up to 0.1 on x and y from the saved
            // position, while z stays unchanged.
            if (MapTileCreationTime + 0.6f > Time.time)
            {
                Vector3 VecPos = MapTilePosition;
                MapTileObj.transform.localPosition = new Vector3(VecPos.x + UnityEngine.Random.Range(-0.1f, 0.1f), VecPos.y + UnityEngine.Random.Range(-0.1f, 0.1f), VecPos.z);
            }
            else
            {
                // The switch to "Wait" happens in the same frame that the "Wait" check below runs.
                // That check fails in this frame because the start time was just reset to now.
                MapTileObj.transform.localPosition = MapTilePosition;
                MapTileCreationTime = Time.time;
                MapTileState = "Wait";
            }
        }

        if (MapTileState == "Wait")
        {
            // Enabling the colliders here is what makes the new tile tappable. Before this point,
            // LockToDefault had them disabled.
            if (MapTileCreationTime + 0.05f < Time.time)
            {
                MapTileNumberObj.SetActive(true);
                MapTileLightObj.GetComponent<Renderer>().material = MapTileLightLastUnlocked;
                MapTileLockClosedObj.SetActive(false);

                //Need to activate the collider on the script
                BoxCollider[] ListColliders;
                ListColliders = MapTileObj.GetComponents<BoxCollider>();

                foreach (BoxCollider Col in ListColliders)
                {
                    Col.enabled = true;
                }

                if (UIScript.GetMainMenuSfxFlag())
                {
                    SfxUnlock.Play();
                }

                MapTileState = "Done";
                MapTileUnlockFlag = false;

                //Spawn a particle on the tile
                ParticleInit(MapTileObj.transform.position, -1.0f, "Stars_Map");
                // Enabling the tile's animator matches the "lastunlocked" state that UnlockLevel
                // sets on later visits.
                MapTileActivate(MapTileObj, true);
            }
        }
    }

    /// <summary>
    /// Loads the named prefab from Resources/Vfx and places a new instance at the given position,
    /// with z shifted by PosZOffset (-1 in every call here).
    /// </summary>
    void ParticleInit(Vector3 Pos, float PosZOffset, string Name)
    {
        GameObject ParticleObj = (GameObject)Instantiate(Resources.Load("Vfx/" + Name, typeof(GameObject)));
        ParticleObj.transform.position = new Vector3(Pos.x, Pos.y, Pos.z + PosZOffset);
    }

    /// <summary>
    /// Writes the starting progress for a newly unlocked level: 0 plays and the value -2. Readers
    /// treat -2 as not completed.
    /// </summary>
    public void CreateLevelPrefs(int LevelIndex)
    {
        string PrefLevelPlays = "Level" + LevelIndex + "Plays" + UIScript.GetGameDifficulty();
        string PrefLevelValue = "Level" + LevelIndex + "Value" + UIScript.GetGameDifficulty();

        //Init preference
        PlayerPrefs.SetInt(PrefLevelPlays, 0);
        PlayerPrefs.SetInt(PrefLevelValue, -2);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key counts from 0, so the first call stores 1.
    /// </summary>
    public void IncrementLevelPlaysPrefs(int LevelIndex)
    {
        string PrefLevelPlays = "Level" + LevelIndex + "Plays" + UIScript.GetGameDifficulty();
        int CounterPrefLevelPlays = 0;

        //If key exist
        if (PlayerPrefs.HasKey(PrefLevelPlays))
        {
            CounterPrefLevelPlays = PlayerPrefs.GetInt(PrefLevelPlays);
        }

        CounterPrefLevelPlays++;
        PlayerPrefs.SetInt(PrefLevelPlays, CounterPrefLevelPlays);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Any value of 0 or more makes UnlockLevelsBasedOnPrefs show the level as completed.
    /// </summary>
    public void StoreLevelValuePrefs(int LevelIndex, int Value)
    {
        string PrefLevelValue = "Level" + LevelIndex + "Value" + UIScript.GetGameDifficulty();

        PlayerPrefs.SetInt(PrefLevelValue, Value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns -1 when the level has no plays key, which tells it apart from an unlocked level with
    /// 0 plays.
    /// </summary>
    public int ReturnLevelPlaysPrefs(int LevelIndex)
    {
        string PrefLevelPlays = "Level" + LevelIndex + "Plays" + UIScript.GetGameDifficulty();

        //If key exist
        if (PlayerPrefs.HasKey(PrefLevelPlays))
        {
            return PlayerPrefs.GetInt(PrefLevelPlays);
        }

        //If the key doesn't exist is a new level 
        return -1;
    }

    /// <summary>
    /// Returns -2 when the level has no value key, the same value CreateLevelPrefs stores. Values
    /// of 0 or more mean completed.
    /// </summary>
    public int ReturnLevelValuePrefs(int LevelIndex)
    {
        string PrefLevelValue = "Level" + LevelIndex + "Value" + UIScript.GetGameDifficulty();

        //If key exist
        if (PlayerPrefs.HasKey(PrefLevelValue))
        {
            return PlayerPrefs.GetInt(PrefLevelValue);
        }

        //This key doesn't exist is never played
        return -2;
    }

    /// <summary>
    /// Resets tiles 1 through LastLevel to locked, off and not animated. Every tile name in that
    /// range must exist, because UnlockLevel uses each lookup without a check.
    /// </summary>
    private void LockToDefault()
    {
        for (int i = 1; i <= LastLevel; i++)
        {
            UnlockLevel(i, "never", false);
        }
    }

    /// <summary>
    /// Unlocks tiles 1 through the last unlocked level and styles each one from its saved progress.
    /// </summary>
    private void UnlockLevelsBasedOnPrefs()
    {
        int LastLevelUnlocked = PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty());

        //If an extra level is unlocked the effect needs to work only with levels are unlocked
        if (PlayerPrefs.GetInt("EnableNewLevel" + UIScript.GetGameDifficulty()) == 1)
        {
            // While an unlock is pending, the newest tile is left out and stays locked for the
            // shake animation. For example, with LastLevelUnlocked 5, tiles 1 to 4 are unlocked
            // here and tile 5 unlocks later in MapTileUnlockInit.
            LastLevelUnlocked -= 1;
        }

        //Different logic for one level unlocking
        // 1 - Unlock all the levels flagged as played or completed
        if (PlayerPrefs.GetInt("EnableNewLevel" + UIScript.GetGameDifficulty()) == 1)
        {
            // In this branch no tile gets "lastunlocked", because the newest tile is not in the
            // range. Uncompleted tiles show as skipped if played at least once and as off
            // otherwise.
            for (int i = 1; i <= LastLevelUnlocked; i++)
            {
                int CounterPrefIndex = ReturnLevelPlaysPrefs(i);
                int ValuePrefIndex = ReturnLevelValuePrefs(i);

                // A stored value of 0 or more marks the level completed, whatever its play count.
                if (ValuePrefIndex >= 0)
                {
                    UnlockLevel(i, "completed", true);
                }
                else
                {
                    if (CounterPrefIndex > 0)
                    {
                        UnlockLevel(i, "skipped", true);
                    }
                    else
                    {
                        UnlockLevel(i, "never", true);
                    }
                }
            }
        }
        // 2 - Unlock all the levels flagged as played or completed
        else
        {
            // No unlock is pending. The newest uncompleted tile gets the animated "lastunlocked"
            // look, and other uncompleted tiles get "played".
            for (int i = 1; i <= LastLevelUnlocked; i++)
            {
                int ValuePrefIndex = ReturnLevelValuePrefs(i);

                if (ValuePrefIndex >= 0)
                {
                    UnlockLevel(i, "completed", true);
                }
                else
                {
                    //Is the latest unlocked
                    if (i == PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty()))
                    {
                        UnlockLevel(i, "lastunlocked", true);
                    }
                    else
                    {
                        // "played" matches no case in UnlockLevel, so these tiles become tappable
                        // but keep the off material and the disabled animator set by
                        // LockToDefault.
                        UnlockLevel(i, "played", true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets one tile's interactivity from Unlock: its colliders, its number, and the inverse of its
    /// lock icon. It then picks the light material and animator state from Type. Any other Type
    /// string changes only the interactivity.
    /// </summary>
    private void UnlockLevel(int index, string Type, bool Unlock)
    {
        // These lookups fill the fields shared with the unlock animation (see MapTileNumberObj).
        MapTileObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + index);
        MapTileNumberObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + index + "/Pivot/MapTileNumber");
        MapTileLockClosedObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + index + "/Pivot/LockClosed");
        MapTileLightObj = GameObject.Find("Grp_Map/Grp_Map_Scroll/Grp_Levels/" + index + "/Pivot/Light");

        //Need to activate the collider on the script
        BoxCollider[] ListColliders;
        ListColliders = MapTileObj.GetComponents<BoxCollider>();

        foreach (BoxCollider Col in ListColliders)
        {
            Col.enabled = Unlock;
        }

        MapTileNumberObj.SetActive(Unlock);
        MapTileLockClosedObj.SetActive(!Unlock);

        switch (Type)
        {
            case "never":
                MapTileLightObj.GetComponent<Renderer>().material = MapTileLightOff;
                MapTileActivate(MapTileObj, false);
                break;
            case "skipped":
                MapTileLightObj.GetComponent<Renderer>().material = MapTileLightSkipped;
                MapTileActivate(MapTileObj, false);
                break;
            case "completed":
                MapTileLightObj.GetComponent<Renderer>().material = MapTileLightOn;
                MapTileActivate(MapTileObj, false);
                break;
            case "lastunlocked":
                MapTileLightObj.GetComponent<Renderer>().material = MapTileLightLastUnlocked;
                MapTileActivate(MapTileObj, true);
                break;
        }
    }

    /// <summary>
    /// The tile's animator plays only when Flag is true. Only the "lastunlocked" tile and a freshly
    /// unlocked tile are given true.
    /// </summary>
    void MapTileActivate(GameObject MapTileObj, bool Flag)
    {
        //Enable or disable the animator
        Animator AnimatorMapTile = MapTileObj.GetComponent<Animator>();
        AnimatorMapTile.enabled = Flag;
    }

    /// <summary>
    /// Advances progress only when the level just selected is the newest unlocked level and a next
    /// level exists. For example, with LastLevel 20: selecting 7 when 7 is the last unlocked moves
    /// it to 8 and flags the unlock. Selecting 5 or 20 changes nothing.
    /// </summary>
    public void UnlockNextLevel()
    {
        //Check if is the last selected and if exists any level more
        if (PlayerPrefs.GetInt("SelectedLevel" + UIScript.GetGameDifficulty()) == PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty())
            && PlayerPrefs.GetInt("SelectedLevel" + UIScript.GetGameDifficulty()) + 1 <= LastLevel)
        {
            //The next one
            PlayerPrefs.SetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty(), PlayerPrefs.GetInt("SelectedLevel" + UIScript.GetGameDifficulty()) + 1);
            //Flag for the next activation
            PlayerPrefs.SetInt("EnableNewLevel" + UIScript.GetGameDifficulty(), 1);
            // EnableNewLevel stays 1 until MapTileUnlockInit clears it. Until then,
            // SetInitialPosition centres on the new tile and UnlockLevelsBasedOnPrefs leaves it
            // locked.
            PlayerPrefs.Save();

            //New level prefs init
            CreateLevelPrefs(PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty()));
        }
    }

    /// <summary>
    /// Records the touched level (-1 when the touch is not on a level) and starts a camera drag.
    /// The "Start" state marks a possible tap.
    /// </summary>
    public void TouchStart(int LevelIndex, Vector2 Pos)
    {
        SelectedLevel = LevelIndex;
        CameraScript.TouchStart(Pos);
        TouchState = "Start";
    }

    /// <summary>
    /// Any movement changes the state to "Moved", so TouchEnded treats the gesture as a scroll
    /// instead of a level selection.
    /// </summary>
    public void TouchMoved(Vector2 Delta)
    {
        CameraScript.TouchMoved(Delta);
        TouchState = "Moved";
    }

    /// <summary>
    /// A touch that began on a level and never moved selects that level. Any other touch is handed
    /// to the camera to finish the scroll.
    /// </summary>
    public void TouchEnded(Vector2 Pos)
    {
        //If level and TouchState is Start
        if (SelectedLevel != -1 && TouchState == "Start")
        {
            //Prepare prefs for the next scene
            PlayerPrefs.SetInt("LastLevelPlayed" + UIScript.GetGameDifficulty(), SelectedLevel);
            PlayerPrefs.SetInt("SelectedLevel" + UIScript.GetGameDifficulty(), SelectedLevel);
            PlayerPrefs.Save();

            //Change musics
            UIScript.MusicChangeGame();
            //Play sfx click
            UIScript.SfxButtonClickPlay();

            // Leaving the map: the "Exit" animation starts, particles stop, the UI switches to the
            // game, and map input is disabled so no second tap is read.
            Exit();

            UIScript.InitNextUIState("ActivateGame", 0.75f);
            InputScript.Disable();
        }
        else
        {
            CameraScript.TouchEnded(Pos, TouchState);
        }

        //Touch state
        TouchState = "Idle";
    }

    /// <summary>
    /// Captures rest positions and gives each of the nine lights its own random toggle time, so
    /// that they blink out of step.
    /// </summary>
    private void CharacterMInit()
    {
        CharacterMStartPos = CharacterMObj.transform.localPosition;
        CharacterMShadowStartPos = CharacterMShadowObj.transform.localPosition;
        CharacterMAngles = new Vector2(0.0f * Mathf.Deg2Rad, 0.0f * Mathf.Deg2Rad);

        //Store the GO and initialize the blink values
        CharacterMLightsObj[0] = CharacterMLightsAObj;
        CharacterMLightsObj[1] = CharacterMLightsBObj;
        CharacterMLightsObj[2] = CharacterMLightsCObj;
        CharacterMLightsObj[3] = CharacterMLightsDObj;
        CharacterMLightsObj[4] = CharacterMLightsEObj;
        CharacterMLightsObj[5] = CharacterMLightsFObj;
        CharacterMLightsObj[6] = CharacterMLightsGObj;
        CharacterMLightsObj[7] = CharacterMLightsHObj;
        CharacterMLightsObj[8] = CharacterMLightsIObj;

        //The random effect
        for (int i = 0; i < 9; i++)
        {
            CharacterMBlinkTimer[i] = Time.time;
            // A wait of 0 to 4 seconds before this light's first toggle.
            CharacterMBlinkWait[i] = UnityEngine.Random.Range(0.0f, 4.0f);//Seconds
        }
    }

    /// <summary>
    /// Toggles each light whose wait has run out and draws a new random wait for it. It then moves
    /// the shadow sideways and the body up and down on two separate sine waves.
    /// </summary>
    private void CharacterMUpdate()
    {
        //Blink
        for (int i = 0; i < 9; i++)
        {
            if (CharacterMBlinkTimer[i] + CharacterMBlinkWait[i] < Time.time)
            {
                CharacterMBlinkTimer[i] = Time.time;
                CharacterMBlinkWait[i] = UnityEngine.Random.Range(0.0f, 4.0f);//Seconds
                CharacterMLightsObj[i].SetActive(!CharacterMLightsObj[i].activeSelf);
            }
        }

        //Angle and sine/cosine convert
        CharacterMAngles.x += 0.0175f;

        // Wraps the angle after a full turn of 2π radians. At 0.0175 rad per frame, that is about
        // 359 frames.
        if (CharacterMAngles.x > 360.0f * Mathf.Deg2Rad)
        {
            CharacterMAngles.x -= 360.0f * Mathf.Deg2Rad;
        }

        CharacterMAngles.y += 0.0252f;

        if (CharacterMAngles.y > 360.0f * Mathf.Deg2Rad)
        {
            CharacterMAngles.y -= 360.0f * Mathf.Deg2Rad;
        }

        //Movement
        CharacterMShadowObj.transform.localPosition = new Vector2(CharacterMShadowStartPos.x + Mathf.Sin(CharacterMAngles.x), CharacterMShadowStartPos.y);
        // The body bobs by cos/5, at most 0.2 above or below its rest height, while the shadow
        // swings up to 1 unit left or right.
        CharacterMObj.transform.localPosition = new Vector2(CharacterMStartPos.x, CharacterMStartPos.y + (Mathf.Cos(CharacterMAngles.y) / 5.0f));
    }

    /// <summary>
    /// Stores the rest position of each stacked part, which CharacterBUpdate offsets each frame.
    /// </summary>
    private void CharacterBInit()
    {
        CharacterBShadowPos = CharacterBShadowObj.transform.localPosition;
        CharacterBLegsPos = CharacterBLegsObj.transform.localPosition;
        CharacterBSaladPos = CharacterBSaladObj.transform.localPosition;
        CharacterBArmsPos = CharacterBArmsObj.transform.localPosition;
        CharacterBCheesePos = CharacterBCheeseObj.transform.localPosition;
        CharacterBTomatoesPos = CharacterBTomatoesObj.transform.localPosition;
        CharacterBHeadPos = CharacterBHeadObj.transform.localPosition;

        CharacterBAngles = new Vector2(0.0f * Mathf.Deg2Rad, 0.0f * Mathf.Deg2Rad);
    }

    /// <summary>
    /// Moves the stacked parts on shared sine and cosine waves. Each part higher up uses a larger
    /// phase lag (-0.6 to -3.0 rad on x, +0.05 to -1.6 rad on y), so the motion trails up the
    /// stack.
    /// </summary>
    private void CharacterBUpdate()
    {
        //Angle convert
        CharacterBAngles.x += 0.0144f;

        if (CharacterBAngles.x > 360.0f * Mathf.Deg2Rad)
        {
            CharacterBAngles.x -= 360.0f * Mathf.Deg2Rad;
        }

        CharacterBAngles.y += 0.0310f;

        if (CharacterBAngles.y > 360.0f * Mathf.Deg2Rad)
        {
            CharacterBAngles.y -= 360.0f * Mathf.Deg2Rad;
        }

        //Movement
        CharacterBShadowObj.transform.localPosition = new Vector2(CharacterBShadowPos.x + (Mathf.Sin(CharacterBAngles.x) / 1.0f), CharacterBShadowPos.y);
        CharacterBLegsObj.transform.localPosition = new Vector2(CharacterBLegsPos.x, CharacterBLegsPos.y + (Mathf.Cos(CharacterBAngles.y) / 10.0f));
        // With the default scales, a part moves at most 0.05 on x and about 0.067 on y. The legs
        // move only vertically, by up to 0.1.
        CharacterBSaladObj.transform.localPosition = new Vector2(CharacterBSaladPos.x + (Mathf.Sin(CharacterBAngles.x - 0.6f) / CharacterBScaleX), CharacterBSaladPos.y + (Mathf.Cos(CharacterBAngles.y + 0.05f) / CharacterBScaleY));
        CharacterBArmsObj.transform.localPosition = new Vector2(CharacterBArmsPos.x + (Mathf.Sin(CharacterBAngles.x - 1.2f) / CharacterBScaleX), CharacterBArmsPos.y + (Mathf.Cos(CharacterBAngles.y - 0.4f) / CharacterBScaleY));
        CharacterBCheeseObj.transform.localPosition = new Vector2(CharacterBCheesePos.x + (Mathf.Sin(CharacterBAngles.x - 1.8f) / CharacterBScaleX), CharacterBCheesePos.y + (Mathf.Cos(CharacterBAngles.y - 0.8f) / CharacterBScaleY));
        CharacterBTomatoesObj.transform.localPosition = new Vector2(CharacterBTomatoesPos.x + (Mathf.Sin(CharacterBAngles.x - 2.4f) / CharacterBScaleX), CharacterBTomatoesPos.y + (Mathf.Cos(CharacterBAngles.y - 1.2f) / CharacterBScaleY));
        CharacterBHeadObj.transform.localPosition = new Vector2(CharacterBHeadPos.x + (Mathf.Sin(CharacterBAngles.x - 3.0f) / CharacterBScaleX), CharacterBHeadPos.y + (Mathf.Cos(CharacterBAngles.y - 1.6f) / CharacterBScaleY));
    }

    /// <summary>
    /// Caches the screen renderer and the rest position of the eyes, which the update offsets from.
    /// </summary>
    private void CharacterSInit()
    {
        CharacterSScreenRenderer = CharacterSScreenObj.GetComponent<MeshRenderer>();
        CharacterSEyes = CharacterSEyesObj.transform.localPosition;
    }

    /// <summary>
    /// Two independent random timers. The eyes jump within the range every 0.65 to 2.25 s, and the
    /// screen shader's "_Value" changes to 0.125–0.275 every 0.075 to 0.225 s.
    /// </summary>
    private void CharacterSUpdate()
    {
        if (CharacterSEyesDelay < Time.time)
        {
            // Stores the next time to move, not a length of time, so that the check above compares
            // directly with Time.time.
            CharacterSEyesDelay = Time.time + UnityEngine.Random.Range(0.65f, 2.25f);
            CharacterSEyesObj.transform.localPosition = new Vector3(CharacterSEyes.x + UnityEngine.Random.Range(-CharacterSEyesRangeX, CharacterSEyesRangeX), CharacterSEyes.y + UnityEngine.Random.Range(-CharacterSEyesRangeY, CharacterSEyesRangeY), CharacterSEyes.z);
        }

        if (CharacterSScreenDelay < Time.time)
        {
            CharacterSScreenDelay = Time.time + UnityEngine.Random.Range(0.075f, 0.225f);
            CharacterSScreenRenderer.material.SetFloat("_Value", UnityEngine.Random.Range(0.125f, 0.275f));
        }
    }

    /// <summary>
    /// Caches the rest positions of this character, its crown and its eyes, plus the animator that
    /// SetInitialPosition drives once the game is complete.
    /// </summary>
    private void CharacterWInit()
    {
        CharacterWStartPos = CharacterWObj.transform.localPosition;
        CrownStartPos = CrownObj.transform.localPosition;
        CharacterWEyes = CharacterWEyesObj.transform.localPosition;
        CharacterMAngles = new Vector2(0.0f * Mathf.Deg2Rad, 0.0f * Mathf.Deg2Rad);
        CharacterWAnimator = CharacterWObj.GetComponent<Animator>();
    }

    /// <summary>
    /// Sways the character up to 1/3 on x and 1/7.5 on y. The crown bobs on the same y wave, 1.5
    /// rad ahead, and the eyes jump at random like the ones in CharacterSUpdate.
    /// </summary>
    private void CharacterWUpdate()
    {
        //Angle and sine/cosine convert
        CharacterWAngles.x += 0.0175f;

        if (CharacterWAngles.x > 360.0f * Mathf.Deg2Rad)
        {
            CharacterWAngles.x -= 360.0f * Mathf.Deg2Rad;
        }

        CharacterWAngles.y += 0.0252f;

        if (CharacterWAngles.y > 360.0f * Mathf.Deg2Rad)
        {
            CharacterWAngles.y -= 360.0f * Mathf.Deg2Rad;
        }

        //Movement
        CharacterWObj.transform.localPosition = new Vector2(CharacterWStartPos.x + Mathf.Sin(CharacterWAngles.x) / 3.0f, CharacterWStartPos.y + (Mathf.Cos(CharacterWAngles.y) / 7.5f));
        // The crown moves only vertically, and its phase lead makes it lag against the head's bob.
        CrownObj.transform.localPosition = new Vector2(CrownStartPos.x, CrownStartPos.y + (Mathf.Cos(CharacterWAngles.y + 1.5f) / 7.5f));

        if (CharacterWEyesDelay < Time.time)
        {
            CharacterWEyesDelay = Time.time + UnityEngine.Random.Range(0.65f, 2.25f);
            CharacterWEyesObj.transform.localPosition = new Vector3(CharacterWEyes.x + UnityEngine.Random.Range(-CharacterWEyesRangeX, CharacterWEyesRangeX), CharacterWEyes.y + UnityEngine.Random.Range(-CharacterWEyesRangeY, CharacterWEyesRangeY), CharacterWEyes.z);
        }
    }

    /// <summary>
    /// Starts with the counter at pi in state 2, so the first cycle reaches out from the fully in
    /// pose.
    /// </summary>
    private void CharacterAInit()
    {
        CharacterAArmRenderer = CharacterAArmObj.GetComponent<MeshRenderer>();
        CharacterAAnimator = CharacterAHandObj.GetComponent<Animator>();

        CharacterACounter = 180.0f * Mathf.Deg2Rad;
        CharacterAState = 2;
        CharacterAMouth = 0;
    }

    /// <summary>
    /// Cycle: fade out by lowering the counter from pi to 0, about 105 frames at 0.03 per frame;
    /// chew by stepping the mouth every 0.033 s; fade in back to pi; wait 2 s; show the cookie
    /// again; repeat. The counter then drives the hand animation's position and the arm shader.
    /// </summary>
    private void CharacterAUpdate()
    {
        switch (CharacterAState)
        {
            //fadeIn
            case 0:
                // Raises the counter by 0.03 per frame until it reaches pi, which is fully in
                // again.
                CharacterACounter += 0.03f;

                if (CharacterACounter >= 180.0f * Mathf.Deg2Rad)
                {
                    CharacterAState = 1;
                    CharacterADelayA = Time.time + 2.0f;
                }

                break;
            //wait
            case 1:
                if (CharacterADelayA < Time.time)
                {
                    CharacterAState = 2;
                    CharacterACookieObj.SetActive(true);
                }
                break;
            //fadeOut
            case 2:
                // On reaching 0 the chew state begins, and the mouth starts at index 0.
                CharacterACounter -= 0.03f;

                if (CharacterACounter <= 0)
                {
                    CharacterAState = 3;
                    CharacterADelayA = Time.time + 0.033f;
                    CharacterASetMouth(CharacterAMouth);
                }

                break;
            //chew
            case 3:
                // The mouth index steps through 0 to 6, about 0.033 s per step. After 6 it returns
                // to 0 and the fade-in begins.
                if (CharacterADelayA < Time.time)
                {
                    CharacterADelayA = Time.time + 0.033f;
                    CharacterAMouth++;

                    if (CharacterAMouth > 6)
                    {
                        CharacterAMouth = 0;
                        CharacterAState = 0;
                    }

                    CharacterASetMouth(CharacterAMouth);
                }

                break;
        }

        // ValA maps cos from -1 to 1 onto 0 to 1. At pi it gives 0 and at 0 it gives 1. ValB is
        // the inverse of the same curve, lagging by 0.0675 rad.
        CharacterAValA = (Mathf.Cos(CharacterACounter) / 2.0f) + 0.5f;
        CharacterAValB = 1.0f - ((Mathf.Cos(CharacterACounter - 0.0675f) / 2.0f) + 0.5f);
        // Plays "InOut" at the normalized time ValA in each frame, so the counter, not the clock,
        // decides the animation frame.
        CharacterAAnimator.Play("InOut", 0, CharacterAValA);
        CharacterAArmRenderer.material.SetFloat("_Value", CharacterAValB);
    }

    /// <summary>
    /// Shows the mouth shape for a chew step. Steps 3 to 5 match no case and keep the shape from
    /// step 2.
    /// </summary>
    private void CharacterASetMouth(int index)
    {
        switch (index)
        {
            case 0:
                CharacterAMouthAObj.SetActive(true);
                CharacterAMouthBObj.SetActive(false);
                CharacterAMouthCObj.SetActive(false);
                break;
            case 1:
                CharacterAMouthAObj.SetActive(false);
                CharacterAMouthBObj.SetActive(true);
                CharacterAMouthCObj.SetActive(false);
                break;
            // At step 2 the cookie is hidden and a crumb effect spawns at its position. It
            // reappears when the wait state ends.
            case 2:
                CharacterAMouthAObj.SetActive(false);
                CharacterAMouthBObj.SetActive(false);
                CharacterAMouthCObj.SetActive(true);
                CharacterACookieObj.SetActive(false);

                //Spawn a particle on the cookie
                GameObject ParticleObj = (GameObject)Instantiate(Resources.Load("Vfx/Cookie_Map", typeof(GameObject)));
                ParticleObj.transform.position = CharacterACookieObj.transform.position;
                break;
            case 6:
                CharacterAMouthAObj.SetActive(false);
                CharacterAMouthBObj.SetActive(true);
                CharacterAMouthCObj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Each spawner fires once its period has passed since its last burst, then restarts from the
    /// current time.
    /// </summary>
    private void UpdateWinParticles()
    {
        if (WinParticleStartTimeA + 2.35f < Time.time)
        {
            WinParticleStartTimeA = Time.time;
            SpawnWinParticle();
        }

        if (WinParticleStartTimeB + 2.12f < Time.time)
        {
            WinParticleStartTimeB = Time.time;
            SpawnWinParticle();
        }
    }

    /// <summary>
    /// Places a burst at a random x between -2.5 and 2.5, and 2.25 to 5.5 above the camera's
    /// maximum range. The Vector2 becomes z 0, which ParticleInit shifts to -1.
    /// </summary>
    private void SpawnWinParticle()
    {
        WinParticlePos.x = UnityEngine.Random.Range(-2.5f, 2.5f);
        WinParticlePos.y = CameraScript.GetMaxRange() + UnityEngine.Random.Range(2.25f, 5.5f);
        ParticleInit(WinParticlePos, -1.0f, "Stars_Map");
    }
}
