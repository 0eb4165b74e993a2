using UnityEngine;

public class GameArmDisableOnAnimState : MonoBehaviour
{
	public GameObject GrpGameArmObj;
	public GameObject GameArmObj;

	private Animator anim;

	// Use this for initialization
	void Start ()
	{
		anim = GameArmObj.GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Polls layer 0 every frame; once the arm reaches "Done", flags are cleared and the
		// animator rewound to "In" before the whole group is destroyed.
		if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Done")) {
			anim.SetBool ("Move", false);
			anim.SetBool ("Exit", false);
			anim.Play ("In", -1, 0f);
			Object.Destroy (GrpGameArmObj);
		}

	}

}
