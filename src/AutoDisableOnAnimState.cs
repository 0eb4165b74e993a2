using UnityEngine;

/// <summary>
/// When the animator reaches Done, resets Enter, Exit and the Start state, then deactivates
/// ObjectToDisable so it can reappear from the start.
/// </summary>
public class AutoDisableOnAnimState : MonoBehaviour {

	public GameObject ObjectToDisable;
	Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}

	void Update()
	{
		if(anim.GetCurrentAnimatorStateInfo(0).IsName("Done"))
		{
			//Reset States
			anim.SetBool("Enter",false);
			anim.SetBool("Exit",false);
			anim.Play("Start", -1, 0f);
			//Disable
			ObjectToDisable.SetActive(false);
		}
	}
}
