/*
 * When J is pressed inside an object named Trigger, moves a collider under a Player-tagged root to
 * two units above targetTeleport. Rig makes the parent's Rigidbody kinematic after one second.
 */
using UnityEngine;

public class TeleportTrigger : MonoBehaviour {
	
	public GameObject targetTeleport;

	void Start()
	{
		Invoke("Rig", 1f);
	}
	void Rig()
	{
		if (transform.parent.GetComponent<Rigidbody>())
		{
			transform.parent.gameObject.GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	void OnTriggerStay(Collider other) 
	{
		if (other.transform.root.CompareTag("Player") && gameObject.name == "Trigger")
		{
			if (Input.GetKey(KeyCode.J))
			{
				other.gameObject.transform.position = targetTeleport.transform.position + Vector3.up*2;
				return;
			}
		}
	}

}
