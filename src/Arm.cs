/*
 * Wraps one arm spawned from a Resources prefab. The constructor places, rotates and parents it.
 * Init starts its Move animation and sets the update flag. Each Update call grows a drag distance
 * and clears the Move bool once that state plays.
 */
using UnityEngine;

public class Arm {

    private string ArmRowColum;
	private int ArmTileIndex;
	private int ArmDirection;

	private float ArmDragDistance = 0.0f;
	private bool UpdateFlag = false;

	private GameObject ArmObj;
	private Animator ArmAnimator;

	public Arm(string RowColum, int TileIndex, int Direction, float TX, float TY, float RZ, GameObject Parent)
	{
		ArmRowColum = RowColum;
		ArmTileIndex = TileIndex;
        ArmDirection = Direction;

        string path = "Game/" + "Grp_Arm";

		ArmObj = Object.Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
		// The fixed z of -0.05 sets the arm apart in depth from objects at z = 0.
		ArmObj.transform.position = new Vector3(TX,TY, -0.05f);
		ArmObj.transform.eulerAngles = new Vector3(0.0f,0.0f, RZ);
		ArmObj.transform.parent = Parent.transform;

		ArmAnimator = ArmObj.GetComponentInChildren<Animator>();
	}
				
	public void Init()
	{
		ArmDragDistance = 0.0f;
		TriggerAnimationState("Move", true);
		UpdateFlag = true;
	}

	public void Update()
	{
		// Clearing the bool once Move is active keeps the animator from re-entering that state.
		if(ArmAnimator.GetCurrentAnimatorStateInfo(0).IsName("Move"))
		{
			ArmAnimator.SetBool("Move", false);	
		}

		// Grows linearly per call, e.g. 20 calls give 1.0; Update itself never checks UpdateFlag.
		ArmDragDistance += 0.05f;
	}

    /**
     * Getter & Setter
     * ### BEGIN
     */
	public bool GetUpdateFlag()
	{
		return UpdateFlag;
	}

	public void DisableUpdate()
	{
		UpdateFlag = false;
	}

	public float GetDragDistance()
	{
		return ArmDragDistance;
	}

	public int GetTileIndex()
	{
		return ArmTileIndex;
	}

	public string GetRowColum()
	{
		return ArmRowColum;
	}
		

	public int GetDirection()
	{
		return ArmDirection;
	}

	public void TriggerAnimationState(string State, bool Flag)
	{
		ArmAnimator.SetBool(State, true);
    }
    /**
    * ### END
    */

}
