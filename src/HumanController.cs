/*
 * Writes type into the Animator's integer State every frame. A GUI button resets type to zero, and
 * DoSmth, once running, steps it up every two seconds.
 */
using UnityEngine;

public class HumanController : MonoBehaviour {

	private Animator an;
	public int type;
	public GUIStyle style;

	// Use this for initialization
	void Start () 
	{
		an = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	 {
		an.SetInteger("State", type);
	}

	void OnGUI () 
	{
		if (GUILayout.Button("0"))
			type=0; 
	}

	void DoSmth () 
	{
		an.SetInteger("State", type);

		++type;
		Invoke("DoSmth", 2f);
	}
}
