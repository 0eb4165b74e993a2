/*
 * Stores per-axis scroll flags and integer minimum and maximum ranges for X and Y, with a getter
 * and setter for each. Nothing is checked or computed: a minimum above its maximum is kept as
 * given, and what the ranges mean is left to callers.
 */
using UnityEngine;

public class TileLookUp
{
	private bool ScrollX;
	private bool ScrollY;
	private int RangeXMin;
	private int RangeXMax;
	private int RangeYMin;
	private int RangeYMax;

	/// <summary>
	/// Arguments come in X flag, Y flag, X minimum, X maximum, Y minimum, Y maximum order.
	/// </summary>
	public TileLookUp (bool ScrollXFlag, bool ScrollYFlag, int RangeXMinimum, int RangeXMaximum, int RangeYMinimum, int RangeYMaximum)
	{
		ScrollX = ScrollXFlag;
		ScrollY = ScrollYFlag;
		RangeXMin = RangeXMinimum;
		RangeXMax = RangeXMaximum;
		RangeYMin = RangeYMinimum;
		RangeYMax = RangeYMaximum;

	}

	public void SetScrollX (bool Flag)
	{
		ScrollX = Flag;
	}

	public void SetScrollY (bool Flag)
	{
		ScrollY = Flag;
	}

	public void SetRangeXMin (int RangeXMinimum)
	{
		RangeXMin = RangeXMinimum;
	}

	public void SetRangeXMax (int RangeXMaximum)
	{
		RangeXMax = RangeXMaximum;
	}

	public void SetRangeYMin (int RangeYMinimum)
	{
		RangeYMin = RangeYMinimum;
	}

	public void SetRangeYMax (int RangeYMaximum)
	{
		RangeYMax = RangeYMaximum;
	}

	public bool GetScrollX ()
	{
		return ScrollX;
	}

	public bool GetScrollY ()
	{
		return ScrollY;
	}

	public int GetRangeXMin ()
	{
		return RangeXMin;
	}

	public int GetRangeXMax ()
	{
		return RangeXMax;
	}

	public int GetRangeYMin ()
	{
		return RangeYMin;
	}

	public int GetRangeYMax ()
	{
		return RangeYMax;
	}
}
