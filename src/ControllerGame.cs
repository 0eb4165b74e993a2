/*
 * Runs one sliding-tile puzzle level in Unity: a level text asset is parsed into paired background
 * (target) and foreground (movable) tiles, rows and columns of foreground tiles are scrolled with
 * wraparound by touch drags or by scripted arms, and the level is won when every foreground tile
 * sitting on a background cell has the same ID, or lost when moves or time run out. Update
 * dispatches on a string GameState that walks each level through LevelIn, Idle, LevelEndAnimation,
 * LevelOut, DestroyTiles and Done. Separate flags drive the snap lerp, countdown, HUD, arm turns
 * and win particles each frame. BGTiles, FGTiles and LookUp share indexes, and SelectedTile plus
 * SelectedScrollList are shared state read by the scroll methods, so CreateScrollListX or
 * CreateScrollListY must run for the current SelectedTile before any move. Results go to the map,
 * UI, message and analytics services when the level is torn down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ControllerGame : MonoBehaviour
{
    /// <summary>
    /// Per-frame phase read by Update; only LevelIn, LevelEndAnimation, LevelOut and DestroyTiles
    /// run code, so Idle, Done and the initial empty string leave the board untouched.
    /// </summary>
    string GameState = string.Empty;
    /// <summary>
    /// Factor applied to the level file's moves or seconds budget; CreateLevel sets it to 2 on
    /// Easy, so a file value of 15 becomes 30.
    /// </summary>
    int DifficultyMultiplier = 1;

    [Header("UI config:")]
    [Header("Debug congif:")]
    public GameObject ControllerUIObj;
    ControllerUI UIScript;
    
    [Header("Map config:")]
    public GameObject ControllerMapObj;
    ControllerMap MapScript;

    [Header("Input config:")]
    public GameObject ControllerInputObj;
    ControllerInput InputScript;

    [Header("Hud config:")]
    public GameObject HudObj;
    public GameObject HudNumbersFrameObj;
    public GameObject HudNumbersObj;
    public GameObject HudImageObj;
    public GameObject HudGameMovesLeftObj;
    public GameObject HudGameTimeLeftObj;
    Animator HudAnimator;
    public Text HudNumbersText;
    public Text HudLevelNumber;
    /// <summary>
    /// Set by HudInit and cleared by HudUpdate once the start popup has been opened.
    /// </summary>
    bool HudUpdateFlag;
    bool HudButtonsEnabled;

    [Header("Hud Bottom config:")]
    public GameObject HudBottomObj;
    Animator HudBottomAnimator;

    [Header("Camera config:")]
    public GameObject GrpCameraObj;
    ControllerCamera CameraScript;

    [Header("Msg config:")]
    public GameObject ControllerMsgObj;
    ControllerMsg MsgScript;
    
    [Header("Sfx config:")]
    public GameObject SfxTileSpawnAObj;
    AudioSource SfxTileSpawnA;
    public GameObject SfxTileSpawnBObj;
    AudioSource SfxTileSpawnB;
    public GameObject SfxTileSpawnCObj;
    AudioSource SfxTileSpawnC;
    public GameObject SfxTileDragObj;
    AudioSource SfxTileDrag;
    /// <summary>
    /// Rounded drag offset at the last drag sound; MoveFGTiles plays the sound again only when the
    /// rounded offset changes, so roughly once per cell crossed, and SfxTileDragReleased and
    /// LevelInInit reset it to 0.
    /// </summary>
    int LastValue = 0;
    /// <summary>
    /// Time.time before which SfxTileDragTrigger stays silent; each trigger pushes it 0.3 seconds
    /// ahead.
    /// </summary>
    float TileDragDelay = 0;
    public GameObject SfxWinObj;
    AudioSource SfxWin;
    public GameObject SfxLoseObj;
    AudioSource SfxLose;

    [Header("Game config:")]
    public GameObject GrpLevelObj;
    /// <summary>
    /// Background tiles are the target layout and never move; index i in BGTiles, FGTiles and
    /// LookUp refers to the same tile line from the level file, and several loops index FGTiles
    /// with BGTiles.Count, so both lists must stay the same length.
    /// </summary>
    List<Tile> BGTiles = new List<Tile>();
    /// <summary>
    /// Foreground tiles are the movable pieces; their logical PosX/PosY change with each scroll
    /// while their IDs stay fixed.
    /// </summary>
    List<Tile> FGTiles = new List<Tile>();
    /// <summary>
    /// Per background cell: whether it has a horizontal or vertical neighbour, and the inclusive X
    /// and Y span of the unbroken run of tiles through it, which bounds scrolling and wraparound.
    /// </summary>
    List<TileLookUp> LookUp = new List<TileLookUp>();
    /// <summary>
    /// FGTiles indexes currently in the row or column being scrolled; built by CreateScrollListX/Y
    /// and read by the move, drag and lerp methods.
    /// </summary>
    List<int> SelectedScrollList = new List<int>();
    string TileSetName;
    int Rows;
    int Colums;
    int LevelZoom;
    int CurrentLevel;
    string GameMode;
    /// <summary>
    /// Remaining budget: moves left in Moves mode, seconds left in Time mode; together with
    /// GameModeStartValue it yields the value stored on a win.
    /// </summary>
    int GameModeValue;
    int GameModeStartValue;
    /// <summary>
    /// Counts touch releases in Infinity mode; reaching TutorialMovesTrigger pops up a hint once
    /// the snap lerp finishes, and the count restarts at 0.
    /// </summary>
    int TutorialMoves = 0;
    float GameCreationTime;
    /// <summary>
    /// True while the countdown runs; set only in HudTimeEnable and cleared on a win, on level exit
    /// and on time-out.
    /// </summary>
    bool GameTimeFlag;

    [Header("Tutorial animation config:")]
    public int TutorialMovesTrigger;

    // Arm
    List<Arm> Arms = new List<Arm>();
    int ArmIndex;
    /// <summary>
    /// Index of the arm whose turn is next; advances after each finished arm move and wraps to 0 at
    /// Arms.Count, so arms take turns in file order.
    /// </summary>
    int ArmTurnCount = 0;
    /// <summary>
    /// Set when the move budget runs out while arms exist, so the pending arm move ends in GameLost
    /// instead of handing input back, unless that move solves the level.
    /// </summary>
    bool ArmsFinishingMove;

    // Tiles
    float CreationTime;
    float CreationDelay;
    /// <summary>
    /// Index into BGTiles and LookUp of the cell whose row or column is being moved, or -1 when
    /// none; the touch methods skip work on -1, and the scroll methods need it valid.
    /// </summary>
    int SelectedTile = -1;

    // Touch
    float DragDistanceX;
    float DragDistanceY;
    /// <summary>
    /// True for a horizontal drag, false for vertical; fixed on the first TouchMoved of a touch.
    /// </summary>
    bool DragDirection;
    bool Dragging = false;

    // Lerping
    float LerpFGTilesFrac = 0;
    bool LerpFGTilesFlag = false;

    // Game
    string GameStatus = "OnGoing";
    
    // Hud
    bool HudNumberAnimation;
    bool HudNumberAnimationTriggered;
    float HudNumberScale;
    /// <summary>
    /// Set by EnableGame and cleared per level in LevelInInit; while set, HudTimeEnable will not
    /// restart the clock.
    /// </summary>
    bool GameStarted = false;
    bool MovesTimeAnimationFlag = false;
    bool HintAnimationFlag = false;

    // Whos turn
    int WhosTurn = 0;

    // Touch states
    string TouchState = "Idle";
    /// <summary>
    /// Last touch delta from TouchMoved; TouchEnded converts it to the final drag distance and then
    /// clears it, so a release without movement gives zero.
    /// </summary>
    Vector2 DeltaStored;

    // Particle
    float ParticleTime = 0;
    int ParticleAmount = 0;
    int ParticleCount = 0;
    bool ParticleUpdateFlag = false;

    /// <summary>
    /// Caches components from the inspector-assigned objects; the HUD stays hidden until HudInit
    /// shows it once the tiles have landed.
    /// </summary>
    void Start()
    {
        HudAnimator = HudObj.GetComponent<Animator>();
        HudBottomAnimator = HudBottomObj.GetComponent<Animator>();
        UIScript = ControllerUIObj.GetComponent<ControllerUI>();
        InputScript = ControllerInputObj.GetComponent<ControllerInput>();
        CameraScript = GrpCameraObj.GetComponent<ControllerCamera>();
        MapScript = ControllerMapObj.GetComponent<ControllerMap>();
        MsgScript = ControllerMsgObj.GetComponent<ControllerMsg>();

        SetUpGameAudioSources();

        HudObj.SetActive(false);
    }

    /// <summary>
    /// Runs the current phase, then each per-frame task whose flag is set; these run independently
    /// of GameState, for example the countdown keeps ticking while the state is Idle.
    /// </summary>
    void Update()
    {
		switch (GameState)
        {
            case "LevelIn":
                LevelIn();
                break;

            case "LevelEndAnimation":
                LevelEndAnimation();
                break;

            case "LevelOut":
                LevelOut();
                break;

            case "DestroyTiles":
                DestroyTiles();
                break;
        }

        if (LerpFGTilesFlag == true)
            LerpFGTilesUpdate();

        if (GameTimeFlag == true)
            HudTimeUpdate();

        if (HudUpdateFlag == true)
            HudUpdate();

        if (HudNumberAnimation == true)
            HudNumberAnimationUpdate();

        // Polled whenever the level has arms, but ArmUpdate only acts when WhosTurn is 1.
        if (Arms.Count > 0)
            ArmUpdate();

        if (ParticleUpdateFlag == true)
            ParticleUpdate();
    }

    /// <summary>
    /// Builds a level from the text asset "Level"+LevelIndex: five header lines (columns, rows,
    /// mode, budget, zoom), a Level...EndLevel block of x,y,id tile lines, a Scramble...EndScramble
    /// block, then Arm lines to the end. Each end marker is stepped over by the LineIndex++ after
    /// its block, so the blocks must appear in this order. It finishes by placing the tiles,
    /// framing the camera and starting the LevelIn animation.
    /// </summary>
    public void CreateLevel(int LevelIndex)
    {
        CurrentLevel = LevelIndex;

        TrackPlayedLevels(LevelIndex);

        HudLevelNumber.text = MsgScript.LocalizedLevel(PlayerPrefs.GetInt("LanguageIndex")) + " " + LevelIndex;

        // Switches between tile color sets
        TileSetName = "0";
        // Any stored value other than 1 keeps tile set "0"; the set name becomes a folder in the
        // tile prefab paths.
        if (PlayerPrefs.HasKey("TileSetName") == true)
        {
            if (PlayerPrefs.GetInt("TileSetName") == 1)
                TileSetName = "1";
        }
        // Set the difficulty level
        DifficultyMultiplier = 1;
        if (UIScript.GetGameDifficulty() == "Easy")
            DifficultyMultiplier = 2;

        // Clear old level data
        BGTiles.Clear();
        FGTiles.Clear();
        Arms.Clear();
        MovesTimeAnimationFlag = false;
        HintAnimationFlag = false;
        TutorialMoves = 0;
        WhosTurn = 0;
        ArmTurnCount = 0;

        // Init new level
        TextAsset LevelText = Resources.Load("Level" + LevelIndex) as TextAsset;
        // Splitting on "\r\n" before "\n" accepts files saved with either line ending without
        // leaving stray carriage returns.
        string[] Data = LevelText.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);

        // General data
        Colums = int.Parse(Data[0]);
        Rows = int.Parse(Data[1]);
        GameMode = Data[2];
        GameModeValue = int.Parse(Data[3]) * DifficultyMultiplier;
        // The possibly doubled budget is kept as the start value; the stored score and the
        // countdown both work from the difference to it.
        GameModeStartValue = GameModeValue;
        LevelZoom = int.Parse(Data[4]);
        int LineIndex = 5;

        // Level tiles data
        if (Data[LineIndex] == "Level")
        {
            LineIndex++;
            while (Data[LineIndex] != "EndLevel")
            {
                string[] Line = Data[LineIndex].Split(new string[] { "," }, System.StringSplitOptions.None);
                int ID = int.Parse(Line[2]);

                // A negative ID marks an empty cell: no tiles are created there, so the gap splits
                // its row and column into separate scroll runs.
                if (ID >= 0)
                {
                    // Fetch data from line
                    int PosX = int.Parse(Line[0]);
                    int PosY = int.Parse(Line[1]);

                    // Spawn background tile
                    string BGPath = "BGTiles/" + TileSetName + "/Tile" + ID;
                    GameObject BGTile = Instantiate(Resources.Load(BGPath, typeof(GameObject))) as GameObject;
                    // Names are taken from the list counts before the Add, so each object's name
                    // matches its index in BGTiles or FGTiles.
                    BGTile.name = string.Empty + BGTiles.Count;

                    // Spawn foreground tile
                    string FGPath = "FGTiles/" + TileSetName + "/Tile" + ID;
                    GameObject FGTile = Instantiate(Resources.Load(FGPath, typeof(GameObject))) as GameObject;
                    FGTile.name = "FG_" + FGTiles.Count;

                    // Set up classes
                    BGTiles.Add(new Tile(PosX, PosY, 0.05f, ID, BGTile));
                    FGTiles.Add(new Tile(PosX, PosY, 0f, ID, FGTile));

                    // Parent tiles to empty group obj
                    BGTile.transform.parent = GrpLevelObj.transform;
                    FGTile.transform.parent = GrpLevelObj.transform;
                }

                LineIndex++;
            }
        }

        // Look up data
        LookUp.Clear();
        // One LookUp entry per background tile, starting non-scrolling with zero ranges and filled
        // by the next loop.
        for (int i = 0; i < BGTiles.Count; i++)
        {
            LookUp.Add(new TileLookUp(
                false, // X scroll
                false, // Y scroll
                0, // X min
                0, // X max
                0, // Y min
                0)); // Y max
        }

        // For each cell: it can scroll along X if a tile sits directly left or right in the same
        // row, along Y likewise in the column, and its ranges are the ends of the unbroken run of
        // tiles through it.
        for (int i = 0; i < BGTiles.Count; i++)
        {
            // Scroll X check
            for (int j = 0; j < BGTiles.Count; j++)
            {
                if (BGTiles[i].GetPosY() == BGTiles[j].GetPosY())
                {
                    if (BGTiles[i].GetPosX() - 1 == BGTiles[j].GetPosX() ||
                        BGTiles[i].GetPosX() + 1 == BGTiles[j].GetPosX())
                        LookUp[i].SetScrollX(true);
                }
            }

            // Scroll Y check
            for (int j = 0; j < BGTiles.Count; j++)
            {
                if (BGTiles[i].GetPosX() == BGTiles[j].GetPosX())
                {
                    if (BGTiles[i].GetPosY() - 1 == BGTiles[j].GetPosY() ||
                        BGTiles[i].GetPosY() + 1 == BGTiles[j].GetPosY())
                        LookUp[i].SetScrollY(true);
                }
            }

            // Row range
            LookUp[i].SetRangeXMin(RecursiveSearchLookUpNeighborX(BGTiles[i].GetPosX(),
                                                       BGTiles[i].GetPosY(), -1));
            // Example: tiles at x = 1, 2, 3 in one row with x = 0 and 4 empty give each of them
            // XMin 1 and XMax 3; a lone tile gets XMin = XMax = its own x.
            LookUp[i].SetRangeXMax(RecursiveSearchLookUpNeighborX(BGTiles[i].GetPosX(),
                                                       BGTiles[i].GetPosY(), 1));

            // Colum range
            LookUp[i].SetRangeYMin(RecursiveSearchLookUpNeighborY(BGTiles[i].GetPosX(),
                                                       BGTiles[i].GetPosY(), -1));
            LookUp[i].SetRangeYMax(RecursiveSearchLookUpNeighborY(BGTiles[i].GetPosX(),
                                                       BGTiles[i].GetPosY(), 1));
        }

        // Steps past the EndLevel marker.
        LineIndex++;

        // Level scramble data
        if (Data[LineIndex] == "Scramble")
        {
            LineIndex++;
            while (Data[LineIndex] != "EndScramble")
            {
                // Perform scroll for level scramble
                string[] Line = Data[LineIndex].Split(new string[] { "," }, System.StringSplitOptions.None);
                // Each scramble line is tile,axis,step: any axis other than x scrolls the column,
                // and the step is passed straight to the one-tile move.
                SelectedTile = int.Parse(Line[0]);
                if (Line[1] == "x")
                {
                    CreateScrollListX();
                    MoveRowOneTile(int.Parse(Line[2]));
                }
                else
                {
                    CreateScrollListY();
                    MoveColumOneTile(int.Parse(Line[2]));
                }
                LineIndex++;
            }
        }

        // Steps past EndScramble; every remaining line is scanned and only those starting with Arm
        // are used.
        LineIndex++;

        // Arm data
        while (LineIndex < Data.Length)
        {
            string[] Line = Data[LineIndex].Split(new string[] { "," }, System.StringSplitOptions.None);

            // Init armes
            if (Line[0] == "Arm")
            {
                int PosX;
                int PosY;
                int Rotation;

                // Fetch Data
                string RowColum = Line[1];
                // Tile indexes BGTiles, so it counts only tiles with non-negative IDs, in file
                // order.
                int Tile = int.Parse(Line[2]);
                int Direction = int.Parse(Line[3]);

                // An arm sits one cell before its tile, opposite its push direction: a Row arm
                // with Direction 1 is placed at x-1 with rotation -90, with Direction -1 at x+1
                // with 90; a column arm with Direction 1 goes to y-1 with rotation 0, with
                // Direction -1 to y+1 with 180.
                if (RowColum == "Row")
                {
                    PosX = BGTiles[Tile].GetPosX() - Direction;
                    PosY = BGTiles[Tile].GetPosY();
                    Rotation = -90 * Direction;
                }
                else
                {
                    PosX = BGTiles[Tile].GetPosX();
                    PosY = BGTiles[Tile].GetPosY() - Direction;
                    Rotation = 90 + 90 * -Direction;
                }

                // Create class
                Arms.Add(new Arm(RowColum, Tile, Direction, PosX, PosY, Rotation, GrpLevelObj));
            }

            LineIndex++;
        }
        // Each level starts with arms handing input back after their moves.
        ArmsFinishingMove = false;

        // Perform scramble from level 10 on
        if (MapScript.ReturnLevelValuePrefs(CurrentLevel) != -2 && CurrentLevel > 9)
            Scramble();

        // Update the foreground tile positions
        UpdateFGTilesPositions();

        // Init camera
        CameraScript.InitLevel(Rows, Colums, LevelZoom);
        
        LevelInInit();
        SetGameState("LevelIn");

        // Clears the stored drag delta so a release before any move this level computes zero
        // distance.
        ClearDeltaStored();
    }

    /// <summary>
    /// Seeds Unity's global Random from the current time in milliseconds, resets the foreground to
    /// the solved layout, then makes random one-tile row or column moves. After more than 50 moves
    /// it stops as soon as fewer than 20% of cells hold their matching tile, and it never makes
    /// more than 100; the tile objects are then placed at the new logical positions and the
    /// selection is cleared.
    /// </summary>
    public void Scramble()
    {
        int ScrambleCounter = 0;
        Random.seed = (int)Mathf.Round(Time.time * 1000f);

        for (int i = 0; i < BGTiles.Count; i++)
        {
            FGTiles[i].SetPosX(BGTiles[i].GetPosX());
            FGTiles[i].SetPosY(BGTiles[i].GetPosY());
        }

        while (ScrambleCounter < 100)
        {
            // Check scramble percentage
            if (ScrambleCounter > 50)
            {
                if (ReturnScramblePercentage() < 20)
                    break;
            }

            ScrambleCounter++;
            // Random.Range with int arguments excludes the upper bound, so this picks any tile
            // index and the two coin flips below give 0 or 1.
            SelectedTile = Random.Range(0, FGTiles.Count);
            int Direction;
            if (Random.Range(0, 2) == 1)
                Direction = 1;
            else
                Direction = -1;

            if (Random.Range(0, 2) == 1)
            {
                CreateScrollListX();
                MoveRowOneTile(Direction);
            }
            else
            {
                CreateScrollListY();
                MoveColumOneTile(Direction);
            }
        }

        for (int i = 0; i < FGTiles.Count; i++)
        {
            FGTiles[i].SetPosition();
        }

        SelectedTile = -1;
    }
    
    /// <summary>
    /// Counts background cells that have a foreground tile of the same ID on them and returns that
    /// share as a percentage, e.g. 3 of 12 cells gives 25. The outer loop runs to FGTiles.Count but
    /// indexes BGTiles, which holds because both lists have the same length.
    /// </summary>
    float ReturnScramblePercentage()
    {
        int Match = 0;
        float Percentage = 0;
        
        for (int i = 0; i < FGTiles.Count; i++)
        {
            for (int j = 0; j < BGTiles.Count; j++)
            {
                // If position match
                if (FGTiles[j].GetPosX() == BGTiles[i].GetPosX() &&
                    FGTiles[j].GetPosY() == BGTiles[i].GetPosY())
                {
                    // If ID match
                    if (FGTiles[j].GetID() == BGTiles[i].GetID())
                    {
                        Match++;
                        break;
                    }
                }
            }
        }

        Percentage = (float)Match / BGTiles.Count * 100f;
        return Percentage;
    }

    /// <summary>
    /// Queues the Enter animation with staggered random delays, keeps input blocked until the HUD
    /// start, and resets the level status, the started flag and the drag sound state.
    /// </summary>
    void LevelInInit()
    {
        // Init tiles
        SetTileDelayTime("Enter", -1);

        // Init game + input
        SetGameState("LevelIn");
        InputScript.Disable();
        GameStatus = "OnGoing";
        GameStarted = false;
        LastValue = 0;
    }

    /// <summary>
    /// Advances every tile's entry animation each frame, playing one spawn sound per tile the first
    /// time its animation reports started, and hands over to the HUD once all background and
    /// foreground tiles are in the Center state.
    /// </summary>
    void LevelIn()
    {
        // Spawn delay tiles
        for (int i = 0; i < BGTiles.Count; i++)
        {
            BGTiles[i].TileAnimUpdate();

            if (BGTiles[i].GetAnimationStartedFlag() == true)
            {
                if (BGTiles[i].GetSfxFlag() == false)
                {
                    TriggerTileSpawnSfx();
                    BGTiles[i].SetSfxFlag(true);
                }
            }

            FGTiles[i].TileAnimUpdate();

            if (FGTiles[i].GetAnimationStartedFlag() == true)
            {
                if (FGTiles[i].GetSfxFlag() == false)
                {
                    TriggerTileSpawnSfx();
                    FGTiles[i].SetSfxFlag(true);
                }
            }
        }

        // All tiles in center state?
        bool Flag = true;
        for (int i = 0; i < BGTiles.Count; i++)
        {
            if (BGTiles[i].InState("Center") == false)
                Flag = false;

            if (FGTiles[i].InState("Center") == false)
                Flag = false;
        }
        // HudInit runs only once because the state leaves LevelIn in the same frame.
        if (Flag == true)
        {
            HudInit();

            GameState = "Idle";
        }
    }

    /// <summary>
    /// Three sources let up to three spawn sounds overlap; the first idle one plays, and when all
    /// three are busy the sound is dropped.
    /// </summary>
    void TriggerTileSpawnSfx()
    {
        if (UIScript.GetMainMenuSfxFlag() == true)
        {
            if (SfxTileSpawnA.isPlaying == false)
                SfxTileSpawnA.Play();
            else if (SfxTileSpawnB.isPlaying == false)
                SfxTileSpawnB.Play();
            else if (SfxTileSpawnC.isPlaying == false)
                SfxTileSpawnC.Play();
        }
    }

    /// <summary>
    /// Gives each background tile a random start delay and each foreground tile its background
    /// tile's delay plus MaxDelayTime, so the foreground layer starts later. Seeding Random with
    /// the tile index makes the delays repeat exactly for boards of the same tile count, and it
    /// also leaves Unity's global Random in a fixed state for later calls.
    /// </summary>
    void SetTileDelayTime(string NextAnimatorState, float Duration)
    {
        float MaxTileDelayTime = 0;
        float MaxDelayTime = 0;
        for (int i = 0; i < BGTiles.Count; i++)
        {
            Random.seed = i;
            float Result;
            
            // A negative Duration is the entry case: delays fall between 0.075 and 0.4 seconds for
            // 8 or fewer tiles, or up to Count/20 (30 tiles gives 1.5), and MaxDelayTime ends as
            // 0.25 plus the largest delay drawn. Example: with a largest delay of 0.3, a
            // background tile reporting a creation delay of 0.1 gives its foreground tile 0.1 +
            // 0.55 = 0.65.
            if (Duration < 0)
            {
                float RandomRange;
                
                if (BGTiles.Count <= 8)
                    RandomRange = 0.4f;
                else
                    RandomRange = (float)BGTiles.Count / 20;

                Result = Random.Range(0.075f, RandomRange);
                if (Result > MaxTileDelayTime)
                    MaxTileDelayTime = Result;
                MaxDelayTime = 0.25f + MaxTileDelayTime;
            }
            else
            {
                // With a non-negative Duration, delays fall between 0.1 and Duration, and each
                // foreground tile waits Duration longer than its background tile; the end and exit
                // calls pass 0.5.
                Result = Random.Range(0.1f, Duration);
                MaxDelayTime = Duration;
            }

            BGTiles[i].TileAnimInit(NextAnimatorState, Result);
        }

        for (int i = 0; i < FGTiles.Count; i++)
        {
            FGTiles[i].TileAnimInit(NextAnimatorState, BGTiles[i].GetCreationDelay() + MaxDelayTime);
        }
    }

    /// <summary>
    /// Collects the foreground tiles currently lying in the selected cell's row within its
    /// XMin..XMax run. It matches on current logical positions, so it follows tiles that have been
    /// scrolled in; SelectedTile must be a valid index.
    /// </summary>
    public void CreateScrollListX()
    {
        SelectedScrollList.Clear();
        int StartX = LookUp[SelectedTile].GetRangeXMin();
        int EndX = LookUp[SelectedTile].GetRangeXMax();
        for (int i = 0; i < FGTiles.Count; i++)
        {
            if (FGTiles[i].GetPosY() == BGTiles[SelectedTile].GetPosY() &&
                FGTiles[i].GetPosX() >= StartX &&
                FGTiles[i].GetPosX() <= EndX)
            {
                SelectedScrollList.Add(i);
            }
        }
    }

    /// <summary>
    /// Column counterpart of CreateScrollListX, using the selected cell's column and its YMin..YMax
    /// run.
    /// </summary>
    public void CreateScrollListY()
    {
        SelectedScrollList.Clear();
        int StartY = LookUp[SelectedTile].GetRangeYMin();
        int EndY = LookUp[SelectedTile].GetRangeYMax();
        for (int i = 0; i < FGTiles.Count; i++)
        {
            if (FGTiles[i].GetPosX() == BGTiles[SelectedTile].GetPosX() &&
                FGTiles[i].GetPosY() >= StartY &&
                FGTiles[i].GetPosY() <= EndY)
            {
                SelectedScrollList.Add(i);
            }
        }
    }

    public void SetSelectedTile(int Value)
    {
        SelectedTile = Value;
    }

    /// <summary>
    /// Shifts each listed tile's logical x by Step and wraps it within the run, using the list size
    /// as the run length, which holds when each cell of the run has one tile. Example for a run of
    /// x 1..3: 3 with Step 1 becomes 4, then 1; 2 with Step 1 becomes 3, drops to 0 by the first
    /// check and returns to 3 by the second; 1 with Step -1 becomes 0, then 3. Only logical
    /// positions change; UpdateFGTilesPositions or a lerp moves the objects.
    /// </summary>
    public void MoveRowOneTile(int Step)
    {
        for (int i = 0; i < SelectedScrollList.Count; i++)
        {
            FGTiles[SelectedScrollList[i]].SetPosX(FGTiles[SelectedScrollList[i]].GetPosX() + Step);

            if (FGTiles[SelectedScrollList[i]].GetPosX() >= LookUp[SelectedTile].GetRangeXMax())
                FGTiles[SelectedScrollList[i]].SetPosX(FGTiles[SelectedScrollList[i]].GetPosX() - SelectedScrollList.Count);

            if (FGTiles[SelectedScrollList[i]].GetPosX() < LookUp[SelectedTile].GetRangeXMin())
                FGTiles[SelectedScrollList[i]].SetPosX(FGTiles[SelectedScrollList[i]].GetPosX() + SelectedScrollList.Count);
        }
    }

    /// <summary>
    /// Column counterpart of MoveRowOneTile, wrapping y within YMin..YMax the same way.
    /// </summary>
    public void MoveColumOneTile(int Step)
    {
        for (int i = 0; i < SelectedScrollList.Count; i++)
        {
            FGTiles[SelectedScrollList[i]].SetPosY(FGTiles[SelectedScrollList[i]].GetPosY() + Step);

            if (FGTiles[SelectedScrollList[i]].GetPosY() >= LookUp[SelectedTile].GetRangeYMax())
                FGTiles[SelectedScrollList[i]].SetPosY(FGTiles[SelectedScrollList[i]].GetPosY() - SelectedScrollList.Count);

            if (FGTiles[SelectedScrollList[i]].GetPosY() < LookUp[SelectedTile].GetRangeYMin())
                FGTiles[SelectedScrollList[i]].SetPosY(FGTiles[SelectedScrollList[i]].GetPosY() + SelectedScrollList.Count);
        }
    }

    /// <summary>
    /// Shows a drag in progress without changing logical positions: each listed tile is drawn at
    /// its logical cell plus the offset, wrapped by the run length so it stays within about half a
    /// cell outside the run, and an axis the selected cell cannot scroll along is pinned. Tiles
    /// past the run ends are shrunk, and a drag sound plays when the rounded offset changes.
    /// </summary>
    public void MoveFGTiles(float DistanceX, float DistanceY)
    {
        for (int i = 0; i < SelectedScrollList.Count; i++)
        {
            GameObject TempTile = FGTiles[SelectedScrollList[i]].GetObj();

            // Move tile & loop tiles
            float PosX = FGTiles[SelectedScrollList[i]].GetPosX() + DistanceX;
            float PosY = FGTiles[SelectedScrollList[i]].GetPosY() + DistanceY;

            // Example for a run of x 1..3: a tile at 3 dragged by 0.8 reaches 3.8, which is at
            // least 3.5, so it is drawn at 0.8 on the far side. The X loops use >= and <= while
            // the Y loops use > and <, so a value exactly on a Y limit is left as is.
            while (PosX >= LookUp[SelectedTile].GetRangeXMax() + 0.5f)
                PosX -= SelectedScrollList.Count;

            while (PosX <= LookUp[SelectedTile].GetRangeXMin() - 0.5f)
                PosX += SelectedScrollList.Count;

            while (PosY > LookUp[SelectedTile].GetRangeYMax() + 0.5f)
                PosY -= SelectedScrollList.Count;

            while (PosY < LookUp[SelectedTile].GetRangeYMin() - 0.5f)
                PosY += SelectedScrollList.Count;

            // Limit X & Y scroll
            if (LookUp[SelectedTile].GetScrollX() == false)
                PosX = FGTiles[SelectedScrollList[i]].GetPosX();

            if (LookUp[SelectedTile].GetScrollY() == false)
                PosY = FGTiles[SelectedScrollList[i]].GetPosY();

            TempTile.transform.localPosition = new Vector3(PosX, PosY, 0f);

            // Scale
            float Scale;

            // Scale comes from how far the drawn tile lies outside the run, at most about half a
            // cell after wrapping, giving 1 - 0.5/2.5 = 0.8. Example: x 3.4 on a run ending at 3
            // gives 1 - 0.4/2.5 = 0.84. The Y checks run last and overwrite any X overshoot.
            Vector3 TransformPos = FGTiles[SelectedScrollList[i]].GetObj().transform.localPosition;
            PosX = TransformPos.x;
            PosY = FGTiles[SelectedScrollList[i]].GetObj().transform.localPosition.y;

            Scale = 0;

            if (PosX > LookUp[SelectedTile].GetRangeXMax())
                Scale = PosX - LookUp[SelectedTile].GetRangeXMax();

            if (PosX < LookUp[SelectedTile].GetRangeXMin())
                Scale = PosX - LookUp[SelectedTile].GetRangeXMin();

            if (PosY > LookUp[SelectedTile].GetRangeYMax())
                Scale = PosY - LookUp[SelectedTile].GetRangeYMax();

            if (PosY < LookUp[SelectedTile].GetRangeYMin())
                Scale = PosY - LookUp[SelectedTile].GetRangeYMin();


            Scale = 1 - Mathf.Abs(Scale) / 2.5f;

            TempTile.transform.localScale = new Vector3(Scale, Scale, 1f);

            // Check for SFX trigger
            if (LastValue != (int)Mathf.Round(DistanceX + DistanceY))
            {
                if (SfxTileDrag.isPlaying == false)
                {
                    SfxTileDragTrigger();
                    LastValue = (int)Mathf.Round(DistanceX + DistanceY);
                }
            }
        }
    }

    /// <summary>
    /// Records where each listed tile is drawn and how it is scaled so LerpFGTilesUpdate can ease
    /// it to its logical cell; input stays disabled until the lerp ends.
    /// </summary>
    void LerpFGTilesInit()
    {
        for (int i = 0; i < SelectedScrollList.Count; i++)
        {
            GameObject TempTile = FGTiles[SelectedScrollList[i]].GetObj();
            FGTiles[SelectedScrollList[i]].SetLerpStartPosition(new Vector2(TempTile.transform.localPosition.x, TempTile.transform.localPosition.y));
            FGTiles[SelectedScrollList[i]].SetLerpStartScale(new Vector3(TempTile.transform.localScale.x, TempTile.transform.localScale.y, 1f));
        }

        LerpFGTilesFrac = 0;
        InputScript.Disable();
        LerpFGTilesFlag = true;
    }

    /// <summary>
    /// Moves the listed tiles from their recorded start toward their logical cell and toward scale
    /// 1 by about one sixth per frame, so for about six frames, then snaps every tile with
    /// UpdateFGTilesPositions. Afterwards, while the level is still going, it either raises the
    /// Infinity hint when TutorialMoves reaches TutorialMovesTrigger or re-enables input, then ends
    /// the level on a solved board or starts the next arm's turn after a player move.
    /// </summary>
    void LerpFGTilesUpdate()
    {
        if (LerpFGTilesFrac <= 1f)
        {
            for (int i = 0; i < SelectedScrollList.Count; i++)
            {
                Vector2 TempPosition = Vector2.Lerp(FGTiles[SelectedScrollList[i]].GetLerpStartPosition(), FGTiles[SelectedScrollList[i]].GetPos(), LerpFGTilesFrac);
                Vector3 TempScale = Vector3.Lerp(FGTiles[SelectedScrollList[i]].GetLerpStartScale(), new Vector3(1f, 1f, 1f), LerpFGTilesFrac);
                GameObject TempTile = FGTiles[SelectedScrollList[i]].GetObj();
                TempTile.transform.position = TempPosition;
                TempTile.transform.localScale = TempScale;
            }

            LerpFGTilesFrac += 0.166667f;
        }
        else
        {
            // Done lerping
            LerpFGTilesFlag = false;

            UpdateFGTilesPositions();

            // Input is re-enabled here even when the move solved the board or starts an arm turn;
            // LevelCompleted and ArmInit below disable it again in the same frame.
            if (GameStatus == "OnGoing")
            {
                if (GameMode == "Infinity" && TutorialMoves == TutorialMovesTrigger)
                {
                    TutorialMoves = 0;
                    HintAnimationFlag = true;
                    UIScript.TriggerHudHintPopup();
                }    
                else
                {
                    InputScript.Enable("Game");
                }
            }

            if (IsLevelComplete())
            {
                LevelCompleted();
            }
            else
            {
                if (Arms.Count > 0)
                {
                    // TouchEnded raises WhosTurn only for a release that actually moved tiles, so
                    // an arm moves after each counted player move.
                    if (WhosTurn != 0)
                        ArmInit();
                }
            }
        }
    }

    /// <summary>
    /// Ends a won level: stops arm turns, input and the countdown, starts the Won tile animation,
    /// unlocks the next level on the map and fades the music; results are stored later in LevelOut.
    /// </summary>
    void LevelCompleted()
    {
        WhosTurn = 0;

        InputScript.Disable();

        CancelGameTimer();

        LevelEndAnimationInit("Won");

        MapScript.UnlockNextLevel();

        UIScript.MusicExit(30f);

        if (UIScript.GetMainMenuSfxFlag() == true)
            SfxWin.Play();
    }

    public void CancelGameTimer()
    {
        GameTimeFlag = false;
    }

    void UpdateFGTilesPositions()
    {
        for (int i = 0; i < FGTiles.Count; i++)
        {
            FGTiles[i].SetPosition();
        }
    }

    /// <summary>
    /// Walks from StartPosX in steps of OffsetX along row StartPosY while each next x is inside
    /// 0..Colums-1 and holds a background tile, returning the last occupied x. Each step recurses
    /// once, so the depth is at most the row width, and the while loop ends on its first pass.
    /// </summary>
    int RecursiveSearchLookUpNeighborX(int StartPosX, int StartPosY, int OffsetX)
    {
        bool Done = false;
        int ReturnValue = StartPosX;
        int PosX = StartPosX + OffsetX;

        while (Done == false)
        {
            if (PosX >= 0 && PosX < Colums)
            {
                for (int i = 0; i < BGTiles.Count; i++)
                {
                    if (StartPosY == BGTiles[i].GetPosY())
                    {
                        if (PosX == BGTiles[i].GetPosX())
                        {
                            ReturnValue = RecursiveSearchLookUpNeighborX(PosX, StartPosY, OffsetX);
                            break;
                        }
                    }
                }
                Done = true;
            }
            else
            {
                Done = true;
            }
        }

        return ReturnValue;
    }

    /// <summary>
    /// Column counterpart of RecursiveSearchLookUpNeighborX, bounded by 0..Rows-1.
    /// </summary>
    int RecursiveSearchLookUpNeighborY(int StartPosX, int StartPosY, int OffsetY)
    {
        bool Done = false;
        int ReturnValue = StartPosY;
        int PosY = StartPosY + OffsetY;

        while (Done == false)
        {
            if (PosY >= 0 && PosY < Rows)
            {
                for (int i = 0; i < BGTiles.Count; i++)
                {
                    if (StartPosX == BGTiles[i].GetPosX())
                    {
                        if (PosY == BGTiles[i].GetPosY())
                        {
                            ReturnValue = RecursiveSearchLookUpNeighborY(StartPosX, PosY, OffsetY);
                            break;
                        }
                    }
                }
                Done = true;
            }
            else
            {
                Done = true;
            }
        }

        return ReturnValue;
    }

    /// <summary>
    /// True unless some foreground tile sits on a background cell with a different ID; a board with
    /// no tiles counts as complete. It reads logical positions, so it reflects a move as soon as
    /// MoveRowOneTile or MoveColumOneTile has run, before any animation.
    /// </summary>
    bool IsLevelComplete()
    {
        bool Flag = true;

        for (int i = 0; i < BGTiles.Count; i++)
        {
            for (int j = 0; j < FGTiles.Count; j++)
            {
                if (BGTiles[i].GetPosX() == FGTiles[j].GetPosX() &&
                    BGTiles[i].GetPosY() == FGTiles[j].GetPosY() &&
                    BGTiles[i].GetID() != FGTiles[j].GetID())
                {
                    Flag = false;
                }
            }
        }

        return Flag;
    }

    /// <summary>
    /// Status serves both as the tile animator state and as GameStatus; LevelOut later branches on
    /// Won, Lost or Quit.
    /// </summary>
    public void LevelEndAnimationInit(string Status)
    {
        SetTileDelayTime(Status, 0.5f);
        GameStatus = Status;
        SetGameState("LevelEndAnimation");
        HudButtonsEnabled = false;
    }

    /// <summary>
    /// Only foreground tiles animate here; once each one reaches WaitForIt the exit starts. The
    /// loops count to BGTiles.Count, which equals FGTiles.Count.
    /// </summary>
    public void LevelEndAnimation()
    {
        for (int i = 0; i < BGTiles.Count; i++)
        {
            FGTiles[i].TileAnimUpdate();
        }

        bool Flag = true;
        for (int i = 0; i < BGTiles.Count; i++)
        {
            if (FGTiles[i].InState("WaitForIt") == false)
                Flag = false;
        }
        if (Flag == true)
        {
            // Now it's time to leave :'(
            LevelOutInit();
            SetGameState("LevelOut");
        }
    }

    /// <summary>
    /// Staggers the Exit animation over half a second plus the foreground offset and sends both HUD
    /// parts and all arms out.
    /// </summary>
    public void LevelOutInit()
    {
        SetTileDelayTime("Exit", 0.5f);

        SetGameState("LevelOut");

        HudAnimator.SetBool("Exit", true);
        HudBottomAnimator.SetBool("Exit", true);

        ArmsExit();
    }

    /// <summary>
    /// Stops the countdown every frame, advances all tile exits and, once every tile reports Done,
    /// switches to DestroyTiles so the result branch below runs only once.
    /// </summary>
    void LevelOut()
    {
        HudTimeCancel();

        for (int i = 0; i < BGTiles.Count; i++)
        {
            BGTiles[i].TileAnimUpdate();
            FGTiles[i].TileAnimUpdate();
        }

        bool Flag = true;
        for (int i = 0; i < BGTiles.Count; i++)
        {
            if (BGTiles[i].InState("Done") == false)
                Flag = false;

            if (FGTiles[i].InState("Done") == false)
                Flag = false;
        }
        if (Flag == true)
        {
            SetGameState("DestroyTiles");

            switch (GameStatus)
            {
                // The stored value is the budget used: in Moves mode a start of 20 ending at 7
                // stores 13; in Time mode it is the elapsed seconds, because HudTimeUpdate keeps
                // GameModeValue at the time left.
                case "Won":
                    MapScript.IncrementLevelPlaysPrefs(CurrentLevel);
                    MapScript.StoreLevelValuePrefs(CurrentLevel, GameModeStartValue - GameModeValue);
                    MsgScript.SetLevelData(GameModeStartValue - GameModeValue);

                    UIScript.InitNextUIState("GameWon", 0.75f);

                    CameraScript.ResetOrtoGraphicSize();
                    ParticleInit();

                    TrackCompletedLevels(CurrentLevel);
                    
                    break;

                case "Lost":
                    // A loss also counts as a play but stores no value.
                    MapScript.IncrementLevelPlaysPrefs(CurrentLevel);

                    UIScript.InitNextUIState("GameLost", 0.75f);

                    break;

                case "Quit":
                    // Go back to title menu
                    UIScript.InitNextUIState("ActivateMainMenu", 0.75f);
                    break;
            }
        }
    }

    /// <summary>
    /// Sends one analytics event per level start, named from the version ID, "_Levels_" and the
    /// difficulty, with the level padded to three digits, e.g. 7 gives Level007.
    /// </summary>
    void TrackPlayedLevels(int Index)
    {
        string LevelString = "Level" + Index.ToString("000");
        string Version = UIScript.GetVersionID() + "_Levels_" + UIScript.GetGameDifficulty();
        Analytics.CustomEvent(Version, new Dictionary<string, object>()
        {
            { "Data", LevelString },
        });
    }

    /// <summary>
    /// Same event shape as TrackPlayedLevels under a "_CompletedLevels_" name, sent once per won
    /// level.
    /// </summary>
    void TrackCompletedLevels(int Index)
    {
        string LevelString = "Level" + Index.ToString("000");
        string Version = UIScript.GetVersionID() + "_CompletedLevels_" + UIScript.GetGameDifficulty();
        Analytics.CustomEvent(Version, new Dictionary<string, object>()
        {
            { "Data", LevelString },
        });
    }

    /// <summary>
    /// Destroys every tile object in one frame and parks the game in Done, which Update ignores;
    /// the tile lists keep their stale entries until the next CreateLevel clears them.
    /// </summary>
    void DestroyTiles()
    {
        for (int i = 0; i < BGTiles.Count; i++)
        {
            Destroy(BGTiles[i].GetObj());
        }

        for (int i = 0; i < FGTiles.Count; i++)
        {
            Destroy(FGTiles[i].GetObj());
        }

        SetGameState("Done");
        InputScript.Disable();
    }

    /// <summary>
    /// Starts the current arm's turn: blocks input, initialises the arm and selects its tile's row
    /// or column as the scroll list that ArmUpdate moves.
    /// </summary>
    void ArmInit()
    {
        InputScript.Disable();

        Arms[ArmTurnCount].Init();

        SelectedTile = Arms[ArmTurnCount].GetTileIndex();
        if (Arms[ArmTurnCount].GetRowColum() == "Row")
        {
            CreateScrollListX();
        }
        else
        {
            CreateScrollListY();
        }
    }

    /// <summary>
    /// While WhosTurn is 1, plays the current arm's push: below one cell the tiles are only drawn
    /// offset, and once the arm's distance passes 1 the move is committed as one logical step. A
    /// solved board then wins; otherwise the turn passes to the next arm and input returns, unless
    /// the move budget is spent, which ends in GameLost.
    /// </summary>
    void ArmUpdate()
    {
        if (WhosTurn == 1)
        {
            ArmIndex = ArmTurnCount;

            if (Arms[ArmIndex].GetUpdateFlag() == true)
            {
                Arms[ArmIndex].Update();

                // Example: a Row arm with Direction -1 at drag distance 0.6 draws its row shifted
                // by -0.6; past 1 the row moves one cell left logically and is snapped.
                if (Arms[ArmIndex].GetDragDistance() > 1f)
                {
                    // Wrap around after completing one tile movement
                    if (Arms[ArmIndex].GetRowColum() == "Row")
                    {
                        MoveRowOneTile(Arms[ArmIndex].GetDirection());
                    }
                    else
                    {
                        MoveColumOneTile(Arms[ArmIndex].GetDirection());
                    }

                    UpdateFGTilesPositions();

                    // Check if level is completed
                    if (IsLevelComplete())
                    {
                        LevelCompleted();
                    }
                    else
                    {
                        if (ArmsFinishingMove == false)
                        {
                            Arms[ArmIndex].DisableUpdate();

                            // Clearing WhosTurn keeps ArmUpdate idle until the next counted player
                            // move raises it again.
                            WhosTurn = 0;
                            ArmTurnCount++;
                            if (ArmTurnCount >= Arms.Count)
                            {
                                ArmTurnCount = 0;
                            }

                            InputScript.Enable("Game");
                        }
                        else
                        {
                            GameLost();
                        }
                    }
                }
                else
                {
                    if(Arms[ArmIndex].GetRowColum() == "Row")
                        MoveFGTiles(Arms[ArmIndex].GetDragDistance() * Arms[ArmIndex].GetDirection(), 0);
                    else
                       MoveFGTiles(0, Arms[ArmIndex].GetDragDistance() * Arms[ArmIndex].GetDirection());
                }
            }
        }
    }

    void ArmsDisable()
    {
        for (int i = 0; i < Arms.Count; i++)
        {
            Arms[i].DisableUpdate();
        }
    }

    void ArmsExit()
    {
        for (int i = 0; i < Arms.Count; i++)
        {
            Arms[i].TriggerAnimationState("Exit", true);
        }
    }

    /// <summary>
    /// Begins a touch on cell TileIndex, which may be -1; clearing WhosTurn keeps ArmUpdate idle
    /// during the touch. The drag direction is chosen on the first TouchMoved.
    /// </summary>
    public void TouchStart(int TileIndex, Vector2 Pos)
    {
        WhosTurn = 0;

        // Set tile index
        SelectedTile = TileIndex;

        // Set this state on touch start
        TouchState = "Start";

        // Dragging is false until moved
        Dragging = false;
    }

    /// <summary>
    /// The delta is added to unchanged logical positions, so it acts as the total offset since the
    /// touch began; scaling by the camera's view size turns pixels into world units, one per cell.
    /// Example: with 1080 pixels across a view 6 units wide, 180 pixels is one cell.
    /// </summary>
    public void TouchMoved(Vector2 Delta)
    {
        DeltaStored = Delta;

        Vector2 CamSize = CameraScript.GetSize();
        DragDistanceX = (Delta.x / Screen.width) * CamSize.x;
        DragDistanceY = (Delta.y / Screen.height) * CamSize.y;

        if (SelectedTile != -1)
        {
            // Check scroll direction
            if (TouchState == "Start")
            {
                // On the first move the larger axis wins, ties going to X; TouchState then becomes
                // Moved, so the direction and scroll list stay fixed until release.
                if (Mathf.Abs(Delta.x) >= Mathf.Abs(Delta.y))
                {
                    // Drag direction is X direction
                    DragDirection = true;
                    CreateScrollListX();
                }
                else
                {
                    // Drag direction is Y direction
                    DragDirection = false;
                    CreateScrollListY();
                }
                Dragging = true;
            }

            // Dragging
            if (Dragging == true)
            {
                // Only scroll in one direction
                if (DragDirection == true)
                    DragDistanceY = 0;
                else
                    DragDistanceX = 0;

                // perform the move
                MoveFGTiles(DragDistanceX, DragDistanceY);
            }
        }

        // Set the touch state
        TouchState = "Moved";
    }

    /// <summary>
    /// Turns the last drag delta into whole-cell moves: the rounded distance along the locked axis
    /// is applied one step at a time with MoveRowOneTile or MoveColumOneTile, then the lerp eases
    /// the tiles into place. Example: a final DragDistanceX of -2.4 gives two steps of -1, while
    /// -0.4 rounds to no step and the row eases back.
    /// </summary>
    public void TouchEnded(Vector2 Pos)
    {
        SfxTileDragReleased();

        Vector2 CamSize = CameraScript.GetSize();
        int Moves = 0;
        DragDistanceX = (DeltaStored.x / Screen.width) * CamSize.x;
        DragDistanceY = (DeltaStored.y / Screen.height) * CamSize.y;
        ClearDeltaStored();

        if (SelectedTile != -1)
        {
            int VectorX = 1;
            int VectorY = 1;
            if (DragDistanceX < 0)
                VectorX = -1;
            if (DragDistanceY < 0)
                VectorY = -1;

            int RoundDistanceX = Mathf.Abs((int)Mathf.Round(DragDistanceX));
            int RoundDistanceY = Mathf.Abs((int)Mathf.Round(DragDistanceY));

            // MoveCheck adds the run length minus one per step, so a one-tile run stays 0; a
            // release counts as a move only if it stepped at least once along a run of two or more
            // tiles.
            int MoveCheck = 0;
            if (DragDirection == true)
            {
                // Process the moves
                if (RoundDistanceX > 0)
                {
                    for (int i = 0; i < RoundDistanceX; i++)
                    {
                        MoveRowOneTile(VectorX);
                        MoveCheck += LookUp[SelectedTile].GetRangeXMax() - LookUp[SelectedTile].GetRangeXMin();
                    }
                }
                Moves = Mathf.Abs((int)Mathf.Round(DragDistanceX));
            }
            else
            {
                if (RoundDistanceY > 0)
                {
                    for (int i = 0; i < RoundDistanceY; i++)
                    {
                        MoveColumOneTile(VectorY);
                        MoveCheck += LookUp[SelectedTile].GetRangeYMax() - LookUp[SelectedTile].GetRangeYMin();
                    }
                }
                Moves = Mathf.Abs((int)Mathf.Round(DragDistanceY));
            }

            if (Moves > 0 && MoveCheck > 0)
            {
                if (Arms.Count > 0)
                    WhosTurn++;
            }

            // Moves mode charges one move per counted release, however many cells it shifted.
            if (GameMode == "Moves")
            {
                if (Moves > 0 && MoveCheck > 0)
                    HudMovesUpdate(1);
            }

            // Every release on a cell counts toward the Infinity hint, even one that moved
            // nothing.
            if (GameMode == "Infinity")
            {
                TutorialMoves++;
            }

            // On a solved board input and the countdown stop now; LevelCompleted runs when the
            // lerp finishes.
            if (IsLevelComplete())
            {
                InputScript.Disable();
                HudTimeCancel();
            }

            // Lerp the tile to fit precisely on the screen
            LerpFGTilesInit();

            // Drag has ended
            SelectedTile = -1;
            Dragging = false;

            // The touch has ended, go back to the Idle state
            TouchState = "Idle";
        }
    }

    void ClearDeltaStored()
    {
        DeltaStored = new Vector2(0, 0);
    }

    public void SetGameState(string State)
    {
        GameState = State;
    }

    public string GetGameMode()
    {
        return GameMode;
    }

    public int GetCurrentLevel()
    {
        return CurrentLevel;
    }

    void SetUpGameAudioSources()
    {
        SfxTileDrag = SfxTileDragObj.GetComponent<AudioSource>();
        SfxTileSpawnA = SfxTileSpawnAObj.GetComponent<AudioSource>();
        SfxTileSpawnB = SfxTileSpawnBObj.GetComponent<AudioSource>();
        SfxTileSpawnC = SfxTileSpawnCObj.GetComponent<AudioSource>();
        SfxWin = SfxWinObj.GetComponent<AudioSource>();
        SfxLose = SfxLoseObj.GetComponent<AudioSource>();
    }

    public void SetMovesTimeAnimationFlag(bool Flag)
    {
        MovesTimeAnimationFlag = true;
    }

    public bool GetMovesTimeAnimationFlag()
    {
        return MovesTimeAnimationFlag;
    }

    public void SetHintAnimationFlag(bool Flag)
    {
        HintAnimationFlag = Flag;
    }

    public bool GetHintAnimationFlag()
    {
        return HintAnimationFlag;
    }

    /// <summary>
    /// Prepares the HUD for the mode: Time shows the full countdown at once, Moves shows the
    /// remaining moves and Infinity shows an image instead of a number; then both HUD parts animate
    /// in and HudUpdate waits for the bottom one to settle.
    /// </summary>
    void HudInit()
    {
        HudNumberAnimationTriggered = false;
        HudNumbersText.color = new Color(0.4f, 0.28235295f, 0.17254902f);
        HudImageObj.SetActive(false);
        // With a fresh start time HudTimeUpdate shows the whole budget, e.g. 90 seconds as 1:30;
        // the countdown itself only starts in HudTimeEnable.
        if (GameMode == "Time")
        {
            GameCreationTime = Time.time;
            HudTimeUpdate();
        }
        else
        {
            HudNumbersText.text = GameModeValue.ToString();
        }

        GameCreationTime = Time.time;

        switch(GameMode)
        {
            case ("Infinity"):
                HudNumbersText.text = string.Empty;
                HudImageObj.SetActive(true);
                HudGameMovesLeftObj.SetActive(false);
                HudGameTimeLeftObj.SetActive(false);
                break;

            case ("Moves"):
                HudImageObj.SetActive(false);
                HudGameMovesLeftObj.SetActive(true);
                HudGameTimeLeftObj.SetActive(false);
                break;

            case ("Time"):
                HudImageObj.SetActive(false);
                HudGameMovesLeftObj.SetActive(false);
                HudGameTimeLeftObj.SetActive(true);
                break;
        }

        HudObj.SetActive(true);
        HudBottomObj.SetActive(true);
        HudAnimator.SetBool("Enter", true);
        HudBottomAnimator.SetBool("Enter", true);
        HudUpdateFlag = true;
        HudButtonsEnabled = true;
    }

    /// <summary>
    /// Polled each frame after HudInit until the bottom HUD's base layer reaches its Center state,
    /// then opens the start popup once.
    /// </summary>
    void HudUpdate()
    {
        if (HudBottomAnimator.GetCurrentAnimatorStateInfo(0).IsName("Center"))
        {
            PopUpBottomInit();
            HudUpdateFlag = false;
        }
    }

    /// <summary>
    /// Starts the number pulse at most once per level; HudInit rearms it.
    /// </summary>
    void HudNumberAnimationInit()
    {
        if (HudNumberAnimationTriggered == false)
        {
            HudNumberScale = 0.5f;
            HudNumberAnimation = true;
            HudNumberAnimationTriggered = true;
        }
    }

    /// <summary>
    /// Shrinks the extra scale by 10% per frame from 0.5, so the text goes from 1.5 times its size
    /// back to 1 in 44 frames, when it drops below 0.005.
    /// </summary>
    void HudNumberAnimationUpdate()
    {
        HudNumberScale *= 0.9f;

        if (HudNumberScale < 0.005f)
        {
            HudNumberScale = 0;
            HudNumberAnimation = false;
        }

        HudNumbersObj.transform.localScale = new Vector2(1f + HudNumberScale, 1f + HudNumberScale);
    }

    /// <summary>
    /// Spends Moves from the budget, pulses the counter when exactly 5 remain and never shows a
    /// negative count. When the budget reaches 0 on an unsolved board, the game is lost at once
    /// without arms; with arms, the pending arm move decides the result through ArmsFinishingMove.
    /// </summary>
    void HudMovesUpdate(int Moves)
    {
        GameModeValue -= Moves;

        if (GameModeValue == 5)
            HudNumberAnimationInit();

        if (GameModeValue >= 0)
            HudNumbersText.text = GameModeValue.ToString();

        if (GameModeValue <= 0 && IsLevelComplete() == false)
        {
            if (Arms.Count == 0)
            {
                GameLost();
            }
            else
            {
                ArmsFinishingMove = true;
            }
        }
    }

    /// <summary>
    /// Ends a lost level: blocks input, stops all arms, starts the Lost tile animation and fades
    /// the music.
    /// </summary>
    void GameLost()
    {
        InputScript.Disable();

        ArmsDisable();

        LevelEndAnimationInit("Lost");

        UIScript.MusicExit(30f);

        if (UIScript.GetMainMenuSfxFlag() == true)
            SfxLose.Play();
    }

    /// <summary>
    /// Shows the time left as m:ss from rounded elapsed seconds, e.g. a 90 second budget after 25
    /// seconds shows 1:05. It keeps GameModeValue at the seconds left, pulses the text at 0:10, and
    /// once the time left goes below zero stops the clock and loses the game, so 0:00 stays visible
    /// for about a second first.
    /// </summary>
    void HudTimeUpdate()
    {
        string TimeValue;
        int Elapsed = (int)Mathf.Round(Time.time - GameCreationTime);
        int Minutes = (GameModeStartValue - Elapsed) / 60;
        int Seconds = (GameModeStartValue - Elapsed) % 60;
        GameModeValue = GameModeStartValue - Elapsed;

        if (Seconds == 10 && Minutes == 0)
            HudNumberAnimationInit();

        string SecondsString = Seconds.ToString();
        
        if (Seconds < 10)
            SecondsString = "0" + SecondsString;

        if (Minutes > 0)
            TimeValue = Minutes + ":" + SecondsString;
        else
            TimeValue = "0:" + SecondsString;

        if (GameModeStartValue - Elapsed >= 0)
        {
            HudNumbersText.text = TimeValue;
        }
        else
        {
            GameTimeFlag = false;

            GameLost();
        }
    }

    /// <summary>
    /// Starts the countdown from now in Time mode, only before the game has started; EnableGame
    /// calls it before setting GameStarted, so any later call does nothing.
    /// </summary>
    public void HudTimeEnable()
    {
        if (GameMode == "Time")
        {
            if (GameStarted == false)
            {
                GameCreationTime = Time.time;
                GameTimeFlag = true;
            }
        }
    }

    void HudTimeCancel()
    {
        GameTimeFlag = false;
    }

    public bool GetHudButtonsEnabled()
    {
        return HudButtonsEnabled;
    }

    public void SetHudAnimationState(string State, bool Flag)
    {
        HudAnimator.SetBool(State, Flag);
    }

    public void SetHudBottomAnimationState(string State, bool Flag)
    {
        HudBottomAnimator.SetBool(State, Flag);
    }

    /// <summary>
    /// Shows the level's start message as a bottom popup when one exists for the current language;
    /// otherwise it enables play and the countdown directly. Either way SelectedTile is cleared so
    /// no earlier selection is reused.
    /// </summary>
    public void PopUpBottomInit()
    {
        SelectedTile = -1;

        if (MsgScript.Msg("MsgStartLevel", PlayerPrefs.GetInt("LanguageIndex"), CurrentLevel) != string.Empty)
        {
            UIScript.PopUpInit("Bottom", "StartLevel", MsgScript.Msg("MsgStartLevel", PlayerPrefs.GetInt("LanguageIndex"), CurrentLevel), "Talk");
        }
        else
        {
            EnableGame();
            HudTimeEnable();
        }

        GameState = "Idle";
    }

    /// <summary>
    /// Mode 0 reshows the level's start message when it has one; any other mode, or a level without
    /// one, shows help message MsgIndex.
    /// </summary>
    public void PopUpBottomInitFromHelpButton(int Mode, int MsgIndex)
    {
        SelectedTile = -1;

        if (Mode == 0 && MsgScript.Msg("MsgStartLevel", PlayerPrefs.GetInt("LanguageIndex"), CurrentLevel) != string.Empty)
        {
            UIScript.PopUpInit("Bottom", "Help", MsgScript.Msg("MsgStartLevel", PlayerPrefs.GetInt("LanguageIndex"), CurrentLevel), "Talk");
        }
        else
        {
            UIScript.PopUpInit("Bottom", "Help", MsgScript.Msg("MsgHelp", PlayerPrefs.GetInt("LanguageIndex"), MsgIndex), "Talk");
        }

        GameState = "Idle";
    }

    /// <summary>
    /// Opens game input and the countdown and marks the game started, which stops HudTimeEnable
    /// from restarting the clock.
    /// </summary>
    public void EnableGame()
    {
        InputScript.Enable("Game");
        HudTimeEnable();
        GameStarted = true;
    }

    /// <summary>
    /// Plans 6 to 9 star effects after a win, spaced 0.05 to 0.4 seconds apart; ParticleUpdate
    /// spawns them.
    /// </summary>
    void ParticleInit()
    {
        ParticleCount = 0;
        ParticleAmount = 6 + Random.Range(0, 4);
        ParticleTime = Time.time + Random.Range(0.05f, 0.4f);
        ParticleUpdateFlag = true;
    }

    /// <summary>
    /// ParticleCount is raised before the check, so counts 1..ParticleAmount spawn an effect and
    /// the next step ends the run.
    /// </summary>
    void ParticleUpdate()
    {
        if (Time.time > ParticleTime)
        {
            ParticleCount++;
            if (ParticleCount > ParticleAmount)
            {
                ParticleUpdateFlag = false;
            }
            else
            {
                ParticleSpawn();
                ParticleTime = Time.time + Random.Range(0.05f, 0.4f);
            }
        }
    }

    /// <summary>
    /// Places each effect at a random spot up to 2.5 units left or right and 4 up or down of the
    /// camera group, at z 1.
    /// </summary>
    void ParticleSpawn()
    {
        Vector3 TempPos = GrpCameraObj.transform.position;
        TempPos.x += Random.Range(-2.5f, 2.5f);
        TempPos.y += Random.Range(-4f, 4f);
        TempPos.z = 1f;

        GameObject TempParticle = Instantiate(Resources.Load("Vfx/Stars_Map", typeof(GameObject))) as GameObject;
        TempParticle.transform.position = TempPos;
    }

    /// <summary>
    /// Plays the drag sound at most once per 0.3 seconds and only when sound effects are on; the
    /// delay advances even when sound is off.
    /// </summary>
    void SfxTileDragTrigger()
    {
        if (TileDragDelay < Time.time)
        {
            // TriggerTileDragSfx
            TileDragDelay = Time.time + 0.3f;

            if (UIScript.GetMainMenuSfxFlag() == true)
                SfxTileDrag.Play();
        }
    }

    /// <summary>
    /// Resetting LastValue on release makes the next drag's first whole-cell crossing audible.
    /// </summary>
    void SfxTileDragReleased()
    {
        LastValue = 0;
    }
}
