/*
 * Colors the object's material by the given value: 0 red, 1 yellow. Any other value leaves the
 * color unchanged.
 */
using UnityEngine;

public class CubeInfo : MonoBehaviour {
	public byte Type;


	public CubeInfo()
	{
	}
	public void SetType(byte type)
	{
		switch(type)
		{
			case 0: 
			{
				gameObject.GetComponent<Renderer>().material.color = Color.red;
				break;
			}
			case 1:
			{
				gameObject.GetComponent<Renderer>().material.color = Color.yellow;
				break;
			}
		}
	}
}
