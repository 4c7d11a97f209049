/*
 * Spins the object around its local down axis at 60 degrees per second.
 */
using UnityEngine;

public class PlayerDiamondRotate : MonoBehaviour {

	private Transform myTransform;

	void Start () {
		myTransform = transform;
	}

	void Update () {		
		myTransform.Rotate(Vector3.down, Time.deltaTime * 60.0F);
	}
}
