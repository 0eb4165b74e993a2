/*
 * Each frame, moves FollowObj to the world point under Sourcerect's position, read as screen
 * coordinates.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	public Camera MainCam;
	public GameObject Sourcerect;
	public GameObject FollowObj;
	
	void Start () {

	}
	
	void Update () {
		FollowObj.transform.position = MainCam.ScreenToWorldPoint(Sourcerect.transform.position);
	}
}
