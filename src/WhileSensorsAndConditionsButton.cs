/*
 * Sets a button's minimum and preferred layout size from the screen: on 1920x1080 this is about
 * 744.2 wide and 38.3 high.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhileSensorsAndConditionsButton : MonoBehaviour {
	LayoutElement lElement;
	// Use this for initialization
	void Start () {
		lElement = GetComponent<LayoutElement>();
		float w = Screen.width / 2.58f;
		lElement.preferredWidth = w;
		lElement.minWidth = w;
		float h = Screen.height / 28.2f;
		lElement.preferredHeight = h;
		lElement.minHeight = h;
	}
}
