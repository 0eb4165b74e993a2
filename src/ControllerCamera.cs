/*
 * Drives a camera rig for level and map views. InitLevel zooms and centers it on a grid, while
 * InitMap sets size and height and computes the vertical scroll bounds. Touch calls drag the rig
 * vertically, and Update applies damped inertia after release. LateUpdate eases it back inside the
 * bounds unless the map is centered. MapPos is the committed position that drag, inertia and
 * limiting start from.
 */
using UnityEngine;

public class ControllerCamera : MonoBehaviour {

    #region Can be configured in editor
	[Header("Map config:")]
	[Header("Debug congif:")]
	public GameObject ControllerMapObj;
	private ControllerMap MapScript;

	[Header("UI config:")]
	public GameObject ControllerUIObj;
	private ControllerUI UIScript;

	[Header("Camera congif:")]
	public GameObject GrpCameraObj;
	public GameObject MainCameraObj;
	public Camera MainCamera;
	public float LookAheadRange;
    public float MaxRange;
    #endregion

    float CamWidth;
	float CamHeight;

	float Velocity;

	float TMConversion;
	float TMConversionOld;

	Vector2 MapPos;  

	bool VelocityFlag;

	float MapPositionMax;
	float MapPositionMin = -1.0f;

	/// <summary>
	/// Added to ZoomLevel before the divide by 10, so iPad gets one more unit of orthographic size,
	/// e.g. 60 gives 6.0 elsewhere and 7.0 on iPad.
	/// </summary>
	int IpadGameOffset;

	bool VelocityDragFlag;

//------------> MonoBehaviour
//--->
	void Start () 
	{
		if(SystemInfo.deviceModel.Contains("iPad"))
		{
			IpadGameOffset = 10;
		}

		MapScript = ControllerMapObj.GetComponent<ControllerMap>();
		UIScript = ControllerUIObj.GetComponent<ControllerUI>();
	}

	void Update()
	{
		if(VelocityFlag)
		{
			VelocityUpdate();
		}

		if(VelocityDragFlag)
		{
			VelocityDragUpdate();
		}
	}

	void LateUpdate() 
	{
		if(!MapScript.GetMapCenterFlag())
		{
			MapLimit();
		}
	}
//<---

	public void InitLevel(int Rows, int Colums, int ZoomLevel)
	{
		ResetVelocity();
		SetOrtoGraphicSize(ZoomLevel + IpadGameOffset);
		SetCenter(Rows,Colums);
		CalculateSize();
	}

	public void InitMap(int Size, float PositionY)
	{
		MapLimitInit();
		ResetVelocity();

		MainCamera.orthographicSize = Size;
		GrpCameraObj.transform.position =  new Vector3(0.0f, PositionY, -1.0f);
		CalculateSize();
		SetMapPosition();
	}

	public void ResetOrtoGraphicSize()
	{
		MainCamera.orthographicSize = 8.0f;
	}

	void SetOrtoGraphicSize(int ZoomLevel)
	{
		MainCamera.orthographicSize = (ZoomLevel / 10.0f);
	}

	void ResetVelocity()
	{
		Velocity = 0.0f;
		VelocityFlag = false;
	}

	void VelocityUpdate()
	{
		GrpCameraObj.transform.position = new Vector3(0.0f,MapPos.y - Velocity ,-1.0f);
		Velocity *= 0.95f;
		MapPos.y = GrpCameraObj.transform.position.y;
	}

	void VelocityDragUpdate()
	{
		Velocity *= 0.55f;
	}

	void SetCenter(int Rows, int Colums)
	{
		// Centers between index 0 and the last row and column, e.g. 5 rows and 7 columns give (3,
		// 2).
		GrpCameraObj.transform.position = new Vector3((float)(Colums-1) / 2, (float)(Rows-1) / 2 ,-1.0f);
	}

	void SetMapPosition()
	{
		MapPos = new Vector2(GrpCameraObj.transform.position.x, GrpCameraObj.transform.position.y);
	}

	void CalculateSize()
	{
		CamHeight = 2.0f* MainCamera.orthographicSize;
		CamWidth = CamHeight * MainCamera.aspect;
	}

    /**
    * Getter & Setter
    * ### BEGIN
    */
	public void TouchStart(Vector2 Pos)
	{
		ResetVelocity();

		TMConversion = 0.0f;
		TMConversionOld = 0.0f;
	}

	public void TouchMoved(Vector2 Delta)
	{
		VelocityDragFlag = true;

		TMConversionOld = TMConversion;
		// Converts pixels to world units and offsets from MapPos, which stays unchanged during the
		// drag. For example, 250 px on a 1000 px screen with height 16 gives 4 units.
		TMConversion = (Delta.y/ Screen.height) * CamHeight;
		GrpCameraObj.transform.position = new Vector3(0.0f, MapPos.y - TMConversion, -1.0f);

		// Adds half of each frame's change, while VelocityDragUpdate scales by 0.55 per frame, so
		// mostly recent motion remains at release.
		Velocity += (TMConversion-TMConversionOld)/2.0f;
	}

	public void TouchEnded(Vector2 Pos, string TouchState)
	{
		VelocityDragFlag = false;
		// Only a drag starts the glide, and MapPos commits the dragged position for VelocityUpdate
		// to continue from.
		if(TouchState == "Moved")
		{
			VelocityFlag = true;
			MapPos.y = GrpCameraObj.transform.position.y;
		}
	}

	public Vector2 GetSize()
	{
		CalculateSize();
		return new Vector2(CamWidth,CamHeight);
	}

	public float GetMaxRange()
	{
		return MaxRange;
	}
    /**
    * ### END
    */

	void MapLimitInit()
	{
		string LevelPath = "Grp_Map/Grp_Map_Scroll/Grp_Levels/" + PlayerPrefs.GetInt("LastLevelUnlocked" + UIScript.GetGameDifficulty());
		GameObject LevelObj = GameObject.Find(LevelPath);
		// Needs a level object named by the stored last-unlocked value under that path; the bound
		// extends LookAheadRange beyond it, capped at MaxRange.
		MapPositionMax = LevelObj.transform.localPosition.y + LookAheadRange;

		if(MapPositionMax > MaxRange)
		{
			MapPositionMax = MaxRange;
		}		
	}

	void MapLimit()
	{	
		Vector3 CameraPos = new Vector3(MapPos.x, MapPos.y, -1.0f);

		if(CameraPos.y > MapPositionMax || CameraPos.y < MapPositionMin )
		{
			float EaseStep;

			if(CameraPos.y > MapPositionMax)
			{
				// Moves a tenth of the gap toward a point 0.33 inside the bound, e.g. max 20 and y
				// 22 give about -0.233.
				EaseStep = (MapPositionMax - 0.33f - CameraPos.y)/10;
			}
			else
			{
				EaseStep = (MapPositionMin + 0.33f - CameraPos.y)/10;
			}

			CameraPos.y += EaseStep;
			GrpCameraObj.transform.localPosition = CameraPos;
			MapPos.y = GrpCameraObj.transform.position.y;
		}
	}
}
