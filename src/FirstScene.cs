/*
 * Shows a centered loading label and, one second after start, loads scene index 1 asynchronously,
 * recording its progress as a percentage. Start also switches to full-screen at the desktop
 * resolution and sets a custom cursor.
 */
using UnityEngine;
using System.Collections;

public class FirstScene : MonoBehaviour {
	
	public GUISkin mainSkin;
	public float loadProgress;
    public Texture2D cursorTexture;
    private Vector2 hotSpot = Vector2.zero;

	// Use this for initialization
	void Start () {
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		Invoke("Load", 1f);
        Cursor.SetCursor(cursorTexture, hotSpot, CursorMode.Auto);
	}

	void Load () {
		StartCoroutine(LoadNewLevel());
	}
	
	void OnGUI () {
		GUI.skin = mainSkin;
		
		GUI.skin.GetStyle("LoaderStyle").fontSize = Screen.height / 7;
		// The box is half the screen wide and a quarter high, centered. At 1920 wide, x = (1920 -
		// 960) / 2 = 480.
		GUI.Label(new Rect((Screen.width - Screen.width / 2) / 2, (Screen.height - Screen.height / 4) / 2,
			Screen.width / 2, Screen.height / 4), "Загрузка...", GUI.skin.GetStyle("LoaderStyle"));
	}
	
	IEnumerator LoadNewLevel () {
		AsyncOperation async = Application.LoadLevelAsync(1);
        while (!async.isDone) {
            loadProgress = async.progress * 100;
            yield return null;
        }
	}
}
