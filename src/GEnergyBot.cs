/*
 * Animates an energy robot on a grid. Each command sets a target, a motion code in typeDest and an
 * Animator State, then schedules ToIdle; meanwhile Update applies the motion for that code every
 * frame. ToIdle snaps the robot to the exact target and sets State 0, and after a teleport it
 * chains a second phase that rises to the new cell. GResetLevel cancels pending calls and places
 * the robot at a given cell and heading.
 */
using UnityEngine;
using GalbeVia;


public class GEnergyBot : GOAdapter {
	bool doSmth;
	Animator an;
	
	public float speed;
	public float JumpSpeed;
	
	Vector3 dest;
	Quaternion rot;
	
	/// <summary>
	/// Motion code read by Update and ToIdle: 1 is walk, 2 and 3 are turns, 6 is sink and 7 is
	/// rise. Codes 4 and 5 are handled, but nothing in this class sets them.
	/// </summary>
	int typeDest;
	
	public AnimationClip[] animations;

	Transform myTransform;

	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		an = GetComponent<Animator>();
		speed = 1f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (doSmth)
			switch (typeDest)
			{
			case 1:
				myTransform.Translate(Vector3.forward * Time.deltaTime * 0.5f, Space.Self);
				break;
			case 2:case 3 :
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 1.4f);
				break;
			case 4 :
				myTransform.position = Vector3.Lerp(myTransform.position, dest, Time.deltaTime * JumpSpeed);
				break;
			case 6 :
				GetComponent<BoxCollider>().isTrigger = true;
				myTransform.Translate(Vector3.down * Time.deltaTime * 5f, Space.Self);
				break;
			case 7 :
				myTransform.position = Vector3.Lerp(myTransform.position, new Vector3(dest.x, dest.y + 0.5f, dest.z), Time.deltaTime * 5);
				break;
			default : break;
			}
	}
	
	void ToIdle()
	{
		doSmth = false;
		// ToIdle acts on whatever code the last move left, so after Charge or ChargeSelf it
		// repeats that move's final snap.
		switch (typeDest)
		{
		case 2:case 3 : myTransform.rotation = rot; break;
		case 1:case 4 :case 5:
			myTransform.position = dest; break;
		case 6 :
			// Second teleport phase: with the bot now at dest, the code switches to 7 and the bot
			// rises for 0.4 s to dest.y+0.5.
			myTransform.position = dest; 
			doSmth = true;
			typeDest = 7;
			Invoke("ToIdle", 0.4f);
			break;
		case 7 :
			myTransform.position = new Vector3(dest.x, dest.y + 0.5f, dest.z);
			GetComponent<BoxCollider>().isTrigger = false;
			break;
		default : break;
		}
		an.SetInteger("State", 0);
	}
		
	
	public void Walk(Position pos)
	{
		// Grid coordinates are swapped into world axes, so pos (x=3, y=1, z=2) gives (1, 1.5, 3).
		// Walking at 0.5 units/s for 2 s covers one unit.
		dest = new Vector3(pos.y, pos.z - 0.5f, pos.x);
		doSmth = true;
		typeDest = 1;
		an.SetInteger("State", 1);
		Invoke("ToIdle", 2);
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
		// TurnRight treats dirNull as east. TurnLeft has no dirNull case, so there rot keeps its
		// previous value.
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
		Invoke("ToIdle", 2);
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
		Invoke("ToIdle", 2);
	}
	
	public void Charge()
	{
		an.SetInteger("State", 5);
		Invoke("ToIdle", 2);
	}
	
	public void ChargeSelf()
	{
		an.SetInteger("State", 6);
		Invoke("ToIdle", 2);
	}
	
	public void Teleport(Position pos)
	{
		// The target is one unit below the cell, and sinking at 5 units/s for 0.2 s also covers
		// one unit. The later rise of 0.5 ends at pos.z-0.5, the same height Walk uses.
		dest = new Vector3(pos.y, pos.z - 1f, pos.x);
		doSmth = true;
		typeDest = 6;
		Invoke("ToIdle", 0.2f);
	}
	
	public override void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull)
	{
		
		
		doSmth = false;
		// Cancelling keeps a ToIdle from an interrupted move from snapping the robot back to its
		// old target after the reset.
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
