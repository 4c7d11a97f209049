using UnityEngine;
using GalbeVia;
using System.Collections.Generic;
using UnityEngine.UI;

public class ConsolInput : MonoBehaviour 
{
#region Вкл выкл.

    public GameObject ConsolObj;
    bool showConsol;

    /// <summary>
    /// Сохранение имени робота.
    /// </summary>
    /// <param name="name">Имя робота.</param>
    public void SaveRobotName(InputField name)
    {
        this.robotName = name.text;
    }

    /// <summary>
    /// Задания команды роботу через интерфейс.
    /// </summary>    
    /// <param name="curCode">Код для робота.</param>
    public void SetRobotCommands(InputField curCode)
    {
        code = curCode.text.Split('\n');
        consolCode = code [0];
        GetComponent<TGame> ().GOCommandObject (robotName, consolCode);
    }

    /// <summary>
    /// Сделать комманду и задать переменные.
    /// </summary>
    public void Run()
    {
        Dictionary<string, int[]> robotList = new Dictionary<string, int[]> ();
        robotList.Add (robotName, new int[]{ 1 });
        GetComponent<TGame> ().GetCurrentLevel ().LoadCountDown (robotList);

        GetComponent<TGame> ().BeginStepCurrentLevel ();
    }

    /// <summary>
    /// Обновить уровень.
    /// </summary>
    public void ResetLvl()
    {
        GetComponent<TGame> ().ResetLevel ();
    }

    /// <summary>
    /// Закрыть консоль.
    /// </summary>
    public void CloseConsol()
    {
        ConsolObj.SetActive(false);
        showConsol = false;
    }
    
    /// <summary>
    /// Переменные, выполняемая команда и имя робота.
    /// </summary>
#endregion
    public string consolCode;
    public string robotName;
    public string[] code;
    
    /// <summary>
    /// Открыть консоль по сочетанию клавиш во время игры.
    /// </summary>
    void Update () 
    {        
        if(Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.Alpha5) 
            && Input.GetKey(KeyCode.Alpha8) && Input.GetKey(KeyCode.Alpha0) && GetComponent<Interface>().windows == Windows.winGame)
        {
            showConsol = true;
            ConsolObj.SetActive(true);
        }       
    }

    /// <summary>
    /// список сообщений
    /// </summary>
    public List<string> messages = new List<string>();
}
