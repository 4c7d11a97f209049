/*
 * Sets this layout element's min and preferred size to a fifth of the screen width and a fifteenth
 * of its height. Both use integer division.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTaskTextSettings : MonoBehaviour {
	private LayoutElement buttonSetting;

	void Start()
	{
		
		buttonSetting = GetComponent<LayoutElement> ();
		buttonSetting.preferredHeight = buttonSetting.minHeight = Screen.height / 15;
		buttonSetting.preferredWidth = buttonSetting.minWidth = Screen.width / 5;		

	}
}
