/*
 * Sizes a server button from the screen, about 38.7 by 330.5 pixels on 1920x1080, and passes its
 * own transform to Interface.ChooseServer when chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerButtonSettings : MonoBehaviour {
	LayoutElement lElem;
	// Use this for initialization
	void Start () {
		lElem = GetComponent<LayoutElement>();
		float h = Screen.height / 27.89f;
		lElem.minHeight = h;
		lElem.preferredHeight = h;
		float w = Screen.width / 5.81f;
		lElem.minWidth = w;
		lElem.preferredWidth = w;
	}
	
	public void Choose()
	{
		GameObject.Find("TGame").GetComponent<Interface>().ChooseServer(gameObject.transform);
	}
	
	
}
