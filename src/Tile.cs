/*
 * Wraps one grid tile's GameObject with its integer grid position, fixed depth and id, and drives
 * a delayed animator bool. The transform follows PosX and PosY only when SetPosition runs, so
 * SetPosX or SetPosY must be followed by SetPosition to move the object. TileAnimInit records a
 * start time and delay; TileAnimUpdate, called repeatedly, then sets the chosen bool once the
 * delay has passed. Lerp start values and the sound flag are only stored here for callers.
 */
using UnityEngine;

public class Tile
{
	private int PosX;
	private int PosY;
	private int ID;
	private float PosZ;
	private float CreationTime;
	private float CreationDelay;

	private GameObject Obj;
	private Vector2 LerpStartPosition;
	private Vector3 LerpStartScale;

	private Animator anim;
	private string TileNextAnimatorState;
	private bool AnimationStartedFlag = false;
	private bool SfxFlag = false;

	public Tile (int x, int y, float z, int id, GameObject TempObj)
	{
		PosX = x;
		PosY = y;
		PosZ = z;
		ID = id;
		Obj = TempObj;
		anim = Obj.GetComponentInChildren<Animator> ();

		SetPosition ();
	}

	public void TileAnimInit (string AnimatorState, float delay)
	{
		CreationTime = Time.time;
		CreationDelay = delay;
		TileNextAnimatorState = AnimatorState;

	}

	public float GetCreationDelay ()
	{
		return CreationDelay;
	}

	public void TileAnimUpdate ()
	{
		// Strict comparison: started at time 10 with delay 0.5, the bool is first set on a call
		// after 10.5 and is set again on each later call.
		if (CreationTime + CreationDelay < Time.time) {
			anim.SetBool (TileNextAnimatorState, true);

			AnimationStartedFlag = true;
		}
	}

	public bool GetAnimationStartedFlag ()
	{
		return AnimationStartedFlag;
	}

	public void SetPosX (int Value)
	{
		PosX = Value;
	}

	public void SetPosY (int Value)
	{
		PosY = Value;
	}

	public void SetPosition ()
	{
		Obj.transform.position = new Vector3 (PosX, PosY, PosZ);
	}

	public GameObject GetObj ()
	{
		return Obj;
	}

	public int GetID ()
	{
		return ID;
	}

	public Vector2 GetPos ()
	{
		Vector2 Pos = new Vector2 (PosX, PosY);
		return Pos;
	}

	public int GetPosX ()
	{
		return PosX;
	}

	public int GetPosY ()
	{
		return PosY;
	}

	public bool InState (string AnimatorState)
	{
		if (anim.GetCurrentAnimatorStateInfo (0).IsName (AnimatorState))
			return true;
		return false;
	}

	public void SetSfxFlag (bool Flag)
	{
		SfxFlag = Flag;
	}

	public bool GetSfxFlag ()
	{
		return SfxFlag;
	}

	public void SetLerpStartPosition (Vector2 Pos)
	{
		LerpStartPosition = Pos;
	}

	public Vector2 GetLerpStartPosition ()
	{
		return LerpStartPosition;
	}

	public void SetLerpStartScale (Vector3 Scale)
	{
		LerpStartScale = Scale;
	}

	public Vector3 GetLerpStartScale ()
	{
		return LerpStartScale;
	}
}
