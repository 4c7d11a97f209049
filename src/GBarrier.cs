/*
 * Moves a barrier block between a raised position and a lowered one 0.98 units below it. Initial
 * records both positions from where the block stands and can start it lowered. Action picks a
 * target and sets doSmth, so Update eases the block toward it until ToIdle stops the motion two
 * seconds later. GResetLevel cancels any pending stop and returns the block to where Start found
 * it.
 */
using UnityEngine;
using GalbeVia;

public class GBarrier : GOAdapter {
	bool Active;
	
	bool doSmth;
	Vector3 dest;
	public float speed;
	
	Vector3 startPos;
	
	Vector3 upPos;
	Vector3 downPos;
	
	bool resetActive;

	Transform myTransform;
	
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		Active = true;
		startPos = myTransform.position;
	}
	
	public void SetColor(Color _Color)
	{
		CurrentColor = _Color;
		GetComponent<MeshRenderer>().material.color = CurrentColor;
	}
	
	public void Initial(bool act)
	{
		upPos = transform.position;
		downPos = transform.position + new Vector3(0, -0.98f, 0);
		resetActive = act;
		if (act == true)
		{
		}
		else if (act == false)
		{
			transform.position = downPos;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each frame covers Time.deltaTime*5 of the remaining gap, for example 0.1 at 50 fps, so
		// the block slows as it nears dest.
		if (doSmth)
			myTransform.position = Vector3.Lerp(myTransform.position, dest, Time.deltaTime * 5);
	}
	
	void ToIdle()
	{
		doSmth = false;
	}
	
	public void Action(bool act)
	{
		Active = act;
		if (act == true && dest != upPos)
		{
			dest = upPos;
		}
		else if (act == false && dest != downPos)
		{
			dest = downPos;
		}
		
		Invoke("ToIdle", 2);
		doSmth = true;
	}
	
	public override void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull)
	{	Active = resetActive;
		
		doSmth = false;
		// Cancelling keeps a scheduled ToIdle from firing after the reset.
		CancelInvoke("ToIdle");
		
		myTransform.position = startPos;
	}
}
