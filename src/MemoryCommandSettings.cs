/*
 * Sizes a command button to the screen. When pressed, it reports its stored index and its toggle's
 * image to the Interface on the TGame object.
 */
using UnityEngine;
using UnityEngine.UI;


public class MemoryCommandSettings : MonoBehaviour {
	int curIndex;
	public int funcIndex;
	LayoutElement buttonSetting;
	public float w, h;

	// Use this for initialization
	void Start () {
		buttonSetting = GetComponent<LayoutElement>();
		// Integer division: 1000 / 18 gives 55, not 55.6.
		float hh = Screen.height / 18;
		buttonSetting.preferredHeight = hh;
		buttonSetting.minHeight = hh;
		float ww = Screen.width / 16;
		buttonSetting.preferredWidth = ww;
		buttonSetting.minWidth = ww;
	}


	public void ButtonAddListener(int index)
	{
		curIndex = index;
	}

	public void ButtonAction()
	{
		GameObject.Find("TGame").GetComponent<Interface>().ChooseCurCommand(curIndex, GetComponent<Toggle>().targetGraphic.GetComponent<Image>());	
	}

}
