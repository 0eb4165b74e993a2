/*
 * Destroys its GameObject on the first frame more than three seconds after Start.
 */
using UnityEngine;

public class AutoDestroyVfx : MonoBehaviour {

	float creationTime;

	void Start () 
	{
		creationTime = Time.time;
	}

	void Update () 
	{
		if(creationTime + 3.0f < Time.time)
		{
			Destroy (gameObject);
		}
	}
}
