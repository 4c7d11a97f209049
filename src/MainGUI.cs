/*
 * Draws a login screen over a full-screen background picked at random once at start. The screen
 * has a corner login bar, a greeting, login and password fields and two buttons. Every rectangle
 * is a fraction of the screen size, so the layout scales with resolution.
 */
using UnityEngine;

public class MainGUI : MonoBehaviour {
	
	public float w,h, w2, h2;

	public Texture[] mainTexture;
	private int curMainTexture;
	
	public GUISkin mainGUISkin;
	
	public string login, password;
	
	private bool rememberMe;

	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the upper bound, so the index stays valid. mainTexture
		// must hold at least one texture for OnGUI to draw.
		curMainTexture = Random.Range(0,mainTexture.Length);
	}
	
	void OnGUI () {
		GUI.skin = mainGUISkin;
		GUI.DrawTexture(new Rect(0f,0f,Screen.width, Screen.height), mainTexture[curMainTexture]);
		GUI.DrawTexture(new Rect(0f,0f,Screen.width/3.5f, Screen.height/3.5f), GUI.skin.GetStyle("LoginBar").normal.background);
		GUI.Label (new Rect(Screen.width/16.7f, Screen.height/87.8f, Screen.width/1.8f, Screen.height/11f), "Добро пожаловать");
		
		GUILayout.BeginArea(new Rect(Screen.width/27.65f, Screen.height/16.1f, Screen.width/4.7f, Screen.height/6.3f), "");
		
		GUILayout.BeginHorizontal();
		
			GUILayout.Label("");
			login=GUILayout.TextField(login, 30, GUILayout.Width(Screen.width/8));
			GUILayout.Label("");
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
			GUILayout.Label("");
			password=GUILayout.PasswordField(password, '*', 30, GUILayout.Width(Screen.width/8));
			GUILayout.Label("");
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
				GUILayout.Space(Screen.width/22.36f);
		GUILayout.EndHorizontal();
		
		GUILayout.Button("Зарегистрироваться");

		
		GUILayout.Button("Забыли пароль?");
		

		
		GUILayout.EndArea();
		

	}
}
