/*
 * Free-flying camera: it moves on its local axes at 10 units per second, or 20 with Space held,
 * and turns by the total mouse movement so far.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	public float yMouseRotation, xMouseRotation;
	
	private float speed;
	
	private Transform myTransform;
	
	// Use this for initialization
	void Start ()
	{
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if (Input.GetKey(KeyCode.Space))
			speed = 20;
		else
			{
				speed = 10;
			}

		myTransform.Translate(Input.GetAxis("Vertical")*Vector3.forward*speed*Time.deltaTime, Space.Self);

		myTransform.Translate(Input.GetAxis("Horizontal")*Vector3.right*speed*Time.deltaTime, Space.Self);

		myTransform.Translate(Input.GetAxis("UpDown")*Vector3.up*speed*Time.deltaTime, Space.Self);

		yMouseRotation += Input.GetAxis("Mouse X");
		xMouseRotation += Input.GetAxis("Mouse Y");
		
		// Angles are the summed mouse deltas times five, with pitch negated. A Mouse Y sum of 2
		// gives -10 degrees on x.
		myTransform.eulerAngles = new Vector3(-xMouseRotation, yMouseRotation, 0)*5f;
	}
}
