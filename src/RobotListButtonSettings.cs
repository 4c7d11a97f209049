/*
 * Sizes a robot-list button relative to the screen and, on click, asks the Interface on TGame to
 * select robot curIndex.
 */
using UnityEngine;
using UnityEngine.UI;


public class RobotListButtonSettings : MonoBehaviour {
	public int curIndex;
	LayoutElement buttonSetting;
	
	// Use this for initialization
	void Start () {
		buttonSetting = GetComponent<LayoutElement>();
		// At 1080 pixels high this is about 126.2.
		float h = Screen.height / 8.56f;
		buttonSetting.preferredHeight = h;
		buttonSetting.minHeight = h;
		float w = Screen.width / 3.69f;
		buttonSetting.preferredWidth = w;
		buttonSetting.minWidth = w;

	}
	
	public void ButtonAddListener()
	{
		GameObject.Find("TGame").GetComponent<Interface>().ChooseRobot(curIndex);
	}
}
