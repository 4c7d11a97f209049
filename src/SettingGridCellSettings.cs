/*
 * Sets the grid cell size from the screen; the height uses integer division, so 1080 gives 63.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingGridCellSettings : MonoBehaviour {
	GridLayoutGroup buttonSetting;
	
	// Use this for initialization
	void Start () {
		buttonSetting = GetComponent<GridLayoutGroup>();
		buttonSetting.cellSize = new Vector2(Screen.width / 6.8f, Screen.height / 17);
	}
	
}
