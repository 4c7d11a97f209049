/*
 * Turns the box collider off while no camera renders this object, and back on when it is seen.
 */
using UnityEngine;

public class CubeOptimize : MonoBehaviour {
	
	void OnBecameInvisible()
	{
		gameObject.GetComponent<BoxCollider>().enabled = false;
	}
	
	void OnBecameVisible()
	{
		gameObject.GetComponent<BoxCollider>().enabled = true;
	}
}
