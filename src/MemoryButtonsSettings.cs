/*
 * Each frame sets this object's grid layout cells to squares sized from the screen width.
 */
using UnityEngine;
using UnityEngine.UI;

public class MemoryButtonsSettings : MonoBehaviour {
	private GridLayoutGroup buttonSetting;

	void Update () {
		buttonSetting = GetComponent<GridLayoutGroup>();
		buttonSetting.cellSize = new Vector2(Screen.width/18.34f,Screen.width/18.34f);
	}
}
