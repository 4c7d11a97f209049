/*
 * Moves a collector robot that never turns: four walk commands ease it toward a target cell, Pick
 * only plays an animation, and Teleport sinks and then rises. Each command sets a motion code, an
 * Animator State and a scheduled ToIdle, which ends the motion, snaps the robot to the target and
 * returns to State 0. GResetLevel cancels pending calls and places the robot at a cell and
 * heading.
 */
using UnityEngine;
using GalbeVia;

public class GPiker : GOAdapter {
	Animator an;
	public float speed;
	bool doSmth;
	
	Vector3 dest;
	Quaternion rot;
	
	int typeDest;
	public AnimationClip[] animations;
	
	Transform myTransform;
	
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		an = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (doSmth)
			switch (typeDest)
			{
			case 1 :case 2 :case 3:case 4:
				// Each frame a walk closes Time.deltaTime*speed of the gap, for example 1.5/60 =
				// 2.5% at 60 fps, and ToIdle snaps the rest after 2 s.
				myTransform.position = Vector3.Lerp(myTransform.position, dest, Time.deltaTime * speed);
				break;
			case 6 :
				GetComponent<BoxCollider>().isTrigger = true;
				myTransform.Translate(Vector3.down * Time.deltaTime * 5f, Space.Self);
				break;
			case 7 :
				myTransform.position = Vector3.Lerp(myTransform.position, new Vector3(dest.x, dest.y + 1, dest.z), Time.deltaTime * 5);
				break;
			default : break;
			}
	}
	
	void ToIdle()
	{
		doSmth = false;
		// Pick sets no dest, so code 5 skips the snap. Every other code, including the teleport
		// phases, first moves to dest.
		if (typeDest != 5)
			myTransform.position = dest;
		switch (typeDest)
		{
		case 6 :
			myTransform.position = dest; 
			doSmth = true;
			typeDest = 7;
			Invoke("ToIdle", 0.4f);
			break;
		case 7 :
			myTransform.position = new Vector3(dest.x, dest.y + 1, dest.z);
			GetComponent<BoxCollider>().isTrigger = false;
			break;
		default : break;
		}
		an.SetInteger("State", 0);
	}
	
	public void WalkForward(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		typeDest = 1;
		doSmth = true;
		speed = 1.5f;
		an.SetInteger("State", 1);
		Invoke("ToIdle", 2);
	}
	
	public void WalkBack(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		typeDest = 2;
		doSmth = true;
		speed = 1.5f;
		an.SetInteger("State", 2);
		Invoke("ToIdle", 2);
	}
	
	public void WalkRight(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		typeDest = 3;
		doSmth = true;
		// Sideways walks use a higher rate of 1.7, against 1.5 for forward and back.
		speed = 1.7f;
		an.SetInteger("State", 3);
		Invoke("ToIdle", 2);
	}
	
	public void WalkLeft(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		typeDest = 4;
		doSmth = true;
		speed = 1.7f;
		an.SetInteger("State", 4);
		Invoke("ToIdle", 2);
	}
	
	public void Pick()
	{
		typeDest = 5;
		an.SetInteger("State", 5);
		// The return to idle is timed by the pick clip, animations[5].
		Invoke("ToIdle", animations[5].length);
	}
	
	public void Teleport(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 1.5f, pos.x);
		doSmth = true;
		typeDest = 6;
		Invoke("ToIdle", 0.2f);
	}
	
	public void Dying()
	{
		// Nothing schedules ToIdle here, so State 6 holds until GResetLevel.
		an.SetInteger("State", 6);
	}
	
	public override void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull)
	{	
		
		doSmth = false;
		CancelInvoke("ToIdle");
		GetComponent<BoxCollider>().isTrigger = false;
		an.SetInteger("State", 0);
		Vector3 newPos = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		Quaternion RotW = Quaternion.identity;
		myTransform.position = newPos;
		typeDest = 0;
		switch (dir)
		{
		case Directions.dirNorth :
			RotW = Quaternion.Euler(0f, -90f, 0f);
			break;
		case Directions.dirEast :
			RotW = Quaternion.Euler(0f, 0f, 0f);
			break;
		case Directions.dirSouth :
			RotW = Quaternion.Euler(0f, 90f, 0f);
			break;
		case Directions.dirWest :
			RotW = Quaternion.Euler(0f, 180f, 0f);
			break;
		}
		myTransform.rotation = RotW;
	}
}
