using UnityEngine;

/// <summary>
/// Each frame the animator is in Done, clears Enter and Exit and replays Start from time zero.
/// </summary>
public class AutoResetAnimatorStates : MonoBehaviour {

	Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}

	void Update()
	{
		if(anim.GetCurrentAnimatorStateInfo(0).IsName("Done"))
		{
			anim.SetBool("Enter",false);
			anim.SetBool("Exit",false);
			anim.Play("Start", -1, 0f);
		}
	}
}
