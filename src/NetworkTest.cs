/*
 * A test panel drawn with immediate-mode GUI. It has login and password fields, filled from
 * PlayerPrefs when both are stored. Each button starts one Network coroutine on the TGame object,
 * and a toggle shows the registration fields. EnterAccount posts a connect request and keeps the
 * session token from the reply. EnterAccount2 posts that token with a data field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;

public class NetworkTest : MonoBehaviour {
    public string login;
    public string password;
    public string RegName;
    public string RegSecondName;
    public string RegAge;
    bool RememberMe;
    bool showReg;
    string Token;
    Network NT;
    /// <summary>
    /// Login
    /// </summary>
    void Start () {       
        // Both keys must be present, or the fields keep their inspector values.
        if (PlayerPrefs.HasKey("TORVILORBot_login") && PlayerPrefs.HasKey("TORVILORBot_password"))
        {
            login = PlayerPrefs.GetString("TORVILORBot_login");
            password = PlayerPrefs.GetString("TORVILORBot_password");            
        }
        // Start has looked up Network before any OnGUI call, so the buttons have an object to
        // start coroutines on.
        NT = GameObject.Find("TGame").GetComponent<Network>();
    }
    void OnGUI()
    {
        // OnGUI can run several times a frame. Each pass redraws the layout and stores the
        // returned text back into the fields.
        GUILayout.Space(Screen.height / 50);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Логин: ");
        login = GUILayout.TextField(login, 30, GUILayout.Width(Screen.width / 10));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Пароль: ");
        // "*"[0] is the mask character '*', and input is capped at 30 characters.
        password = GUILayout.PasswordField(password, "*"[0], 30, GUILayout.Width(Screen.width / 10));
        GUILayout.EndHorizontal();
        RememberMe = GUILayout.Toggle(RememberMe, "Запомнить меня"); 
        if(GUILayout.Button("OpenSession"))
        {
            StartCoroutine(NT.OpenSession());
        }
        if (GUILayout.Button("Аuthorization")) 
        {
            StartCoroutine(NT.Authorization(login, password));
        }
        if (GUILayout.Button("СheckListEvents"))
        {
            StartCoroutine(NT.CheckListEvents());
        }
        if (GUILayout.Button("StatusEvent"))
        {
            // Both event calls use the fixed event ID 2.
            StartCoroutine(NT.StatusEvent(2));
        }
        if (GUILayout.Button("SelectionEvent"))
        {
            StartCoroutine(NT.SelectionEvent(2));
        }
        if (GUILayout.Button("LoadLevels"))
        {
            StartCoroutine(NT.LoadLevelsEvent());
        }
        if (GUILayout.Button("Logout"))
        {
            StartCoroutine(NT.Logout());
        }
        if (GUILayout.Button("Finish"))
        {
            StartCoroutine(NT.Finish());
        }
        if (GUILayout.Button("Регистрация"))
        {
            showReg = !showReg;
        }
        if(showReg)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Имя: ");
            RegName = GUILayout.TextField(RegName, 30, GUILayout.Width(Screen.width / 10));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Фамилия: ");
            RegSecondName = GUILayout.TextField(RegSecondName, 30, GUILayout.Width(Screen.width / 10));
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Возвраст: ");
            // Non-digits are stripped before the field is drawn, so typed letters vanish on the
            // next pass; "2a5" becomes "25".
            RegAge = Regex.Replace(RegAge, "[^0-9]", string.Empty);
            RegAge = GUILayout.TextField(RegAge, 30, GUILayout.Width(Screen.width / 10));
            GUILayout.EndHorizontal();
        }      

    }
    IEnumerator EnterAccount()
    {
        string userAgent = "TORVILORBot 1.0";
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("User-Agent", userAgent);
        // Sending a body makes WWW issue a POST, with the text sent as UTF-8 bytes.
        string data = "connect=1;";
        WWW request = new WWW("http://bot-server.example/cmd1.php", System.Text.Encoding.UTF8.GetBytes(data), headers);
        yield return request;

        if (!request.isDone)
            StartCoroutine(EnterAccount());
        if (request.isDone)
        {
            // The token is the part after the first '^'. For example, "ok^abc" gives "abc". A
            // reply with no '^' leaves Token unchanged.
            string[] Answer = request.text.Split('^');
            if (Answer.Length > 1)
                Token = Answer[1];
        }
    }
    IEnumerator EnterAccount2()
    {
        string userAgent = "TORVILORBot 1.0";
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("User-Agent", userAgent);
        WWWForm form = new WWWForm();
        // Sends the token saved by EnterAccount as the "sess" field.
        form.AddField("sess", Token);
        form.AddField("data", "23232");
        WWW request = new WWW("http://bot-server.example/cmd1.php", form.data, headers);
        yield return request;

        if (!request.isDone)
            StartCoroutine(EnterAccount());
        if (request.isDone)
        {
        }

    }    
}
