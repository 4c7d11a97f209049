/*
 * Shrinks and regrows a lamp's particle ball over two seconds each time it is toggled. The
 * ErekiBall child's particle size comes from a timer that Update moves toward 2 while inactive and
 * toward 0 while active.
 */
using UnityEngine;
using GalbeVia;

public class GLamp : GOAdapter {
	bool ActiveTransform;
	bool Active;
	float TimeDif;
	public void SetColor(Color _Color)
	{
		BasicColor = _Color;
		this.transform.FindChild("ErekiBall").GetComponent<ParticleSystem>().startColor = BasicColor;
	}
	
	// Use this for initialization
	void Start () 
	{
		ActiveTransform = false;
		TimeDif = 0;
		Active = true;
	}
	
	public void ToggleActive()
	{
		Active = Active ? false: true;
		ActiveTransform = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (ActiveTransform)
		{
			if (!Active)
			{
				TimeDif += Time.deltaTime;
			}
			else
			{
				TimeDif -= Time.deltaTime;
			}
			if (TimeDif > 2f || TimeDif < 0)
			{
				ActiveTransform = false;
			}
			else
			{
				// Size falls linearly from 0.75 at TimeDif 0 to 0 at TimeDif 2, so at 1 it is
				// 0.375.
				float tr = (0.75f - 0) * TimeDif / 2f;
				transform.FindChild("ErekiBall").GetComponent<ParticleSystem>().startSize = 0.75f - tr;
			}
		}
	}
	
	public override void GResetLevel(Position pos = default(Position), Directions dir = Directions.dirNull)
	{
		ActiveTransform = false;
		TimeDif = 0;
		Active = true;
		transform.FindChild("ErekiBall").GetComponent<ParticleSystem>().startSize = 0.75f;
	}
}
