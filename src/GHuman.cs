/*
 * Drives a humanoid robot the same way as the energy robot, but with more commands. Each command
 * is timed by the length of the AnimationClip stored at the index equal to its Animator State.
 * Commands set a target, a motion code and a State; Update moves the body, and ToIdle snaps it to
 * the target and returns to State 0. Teleport sinks and then rises through a second ToIdle, and
 * GResetLevel cancels pending calls and places the body at a cell and heading.
 */
using UnityEngine;
using GalbeVia;


public class GHuman : GOAdapter {
	bool doSmth;
	Animator an;
	
	public float speed;
	public float JumpSpeed;
	
	Vector3 dest;
	Quaternion rot;
	
	int typeDest;

	/// <summary>
	/// Indexed by Animator State number. The code reads indices 1, 2, 3, 4, 9, 13 and 14, so the
	/// array needs at least 15 entries.
	/// </summary>
	public AnimationClip[] animations;

	Transform myTransform;

	// Use this for initialization
	void Start () 
	{
		an = GetComponent<Animator>();
		speed = 1f;
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (doSmth)
			switch (typeDest)
			{
			case 1:
				myTransform.Translate(Vector3.forward * Time.deltaTime * 0.95f, Space.Self);
				break;
			case 2:case 3 :
				// The turn rate is the clip length: with a 1.5 s clip at 60 fps, each frame covers
				// 2.5% of the remaining angle.
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * animations[typeDest].length);
				break;
			case 4 :
				myTransform.position = Vector3.Lerp(myTransform.position, dest, Time.deltaTime * JumpSpeed);
				break;
			case 6 :
				GetComponent<CapsuleCollider>().isTrigger = true;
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
		switch (typeDest)
		{
		case 2:case 3 : myTransform.rotation = rot; break;
		case 1:case 4 :case 5:
			myTransform.position = dest; break;
		case 6 :
			myTransform.position = dest; 
			doSmth = true;
			typeDest = 7;
			Invoke("ToIdle", 0.4f);
			break;
		case 7 :
			myTransform.position = new Vector3(dest.x, dest.y + 1, dest.z);
			GetComponent<CapsuleCollider>().isTrigger = false;
			break;
		default : break;
		}
		an.SetInteger("State", 0);
	}
		
	
	public void Walk(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		doSmth = true;
		typeDest = 1;
		an.SetInteger("State", 1);
		// The robot walks at 0.95 units/s for the clip length, and ToIdle then snaps it to dest
		// whatever distance was covered.
		Invoke("ToIdle", animations[1].length);
	}
	
	public void TurnRight(Directions dr)
	{
		doSmth = true;
		typeDest = 2;
		switch (dr)
		{
		case Directions.dirNorth :
			rot = Quaternion.Euler(0f, -90f, 0f);
			break;
		case Directions.dirEast : case Directions.dirNull :
			rot = Quaternion.Euler(0f, 0f, 0f);
			break;
		case Directions.dirSouth :
			rot = Quaternion.Euler(0f, 90f, 0f);
			break;
		case Directions.dirWest :
			rot = Quaternion.Euler(0f, 180f, 0f);
			break;
		}
		Invoke("ToIdle", animations[2].length);
		an.SetInteger("State", 2);
	}
	
	public void TurnLeft(Directions dr)
	{
		doSmth = true;
		typeDest = 3;
		switch (dr)
		{
		case Directions.dirNorth :
			rot = Quaternion.Euler(0f, -90f, 0f);
			break;
		case Directions.dirEast :
			rot = Quaternion.Euler(0f, 0f, 0f);
			break;
		case Directions.dirSouth :
			rot = Quaternion.Euler(0f, 90f, 0f);
			break;
		case Directions.dirWest :
			rot = Quaternion.Euler(0f, 180f, 0f);
			break;
		}
		an.SetInteger("State", 3);
		Invoke("ToIdle", animations[3].length);
	}
	
	public void JumpUp(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		doSmth = true;
		typeDest = 4;
		// The jump clip length doubles as the lerp rate in Update code 4.
		JumpSpeed = animations[4].length;
		an.SetInteger("State", 4);
		Invoke("ToIdle", animations[4].length);
	}
	
	public void JumpDown(Position pos)
	{
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		doSmth = true;
		// Update has no case for code 5, so the body stays put during the animation and ToIdle
		// moves it to dest at the end.
		typeDest = 5;
		an.SetInteger("State", 9);
		Invoke("ToIdle", animations[9].length);
	}
	
	public void Dying()
	{
		// No ToIdle is scheduled, so State 11 stays until GResetLevel sets 0.
		an.SetInteger("State", 11);
	}
	
	public void PullArmDown()
	{
		an.SetInteger("State", 13);
		Invoke("ToIdle", animations[13].length);
	}
	
	public void CannotDown()
	{
		an.SetInteger("State", 14);
		Invoke("ToIdle", animations[14].length);
	}
	
	public void Teleport(Position pos)
	{
		// The target is 1.5 below the cell, so the later rise of 1 ends at pos.z-0.5, matching
		// Walk.
		dest = new Vector3(pos.y, pos.z - 1.5f, pos.x);
		doSmth = true;
		typeDest = 6;
		an.SetInteger("State", 15);
		Invoke("ToIdle", 0.2f);
	}

	public override void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull)
	{	
		Vector3 newPos = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		doSmth = false;
		typeDest = 0;
		CancelInvoke("ToIdle");
		an.SetInteger("State", 0);
		Quaternion RotW = Quaternion.identity;
		myTransform.position = newPos;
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
