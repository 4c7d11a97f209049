using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using static GalbeVia.ParserLogs;

public class Network:MonoBehaviour
{
    //Разделители для парметров
    private const char DELIMETER_COMMAND = '^'; //разделитель команд
    private const char DELIMETER_PARAMETERS = '~'; //разделитель параметров
    private const char DELIMETER_PARAMETERS_EQUALS = ':'; //разделитель между названием параметра и его значением
    private const char DELIMETER_PARAMETERS_KEY_VALUE = ','; //разделитель между значениями для параметра
    private const char DELIMETER_LEVEL_COMMAND = '\\';   //разделитель команд для уровня

    public DateTime ServerTime;     //Время сервера по Москве. Записывается при входе
    private TimeSpan timeSpan;  //Смещение относительно сервера.
    private string Token;   //Унекальный ключ сиссии, предоставленный сервером
    public string VerBuild;
    private string ServerUrl;    //IP адрес сервера
    private string UserAgent;   //User Agent, пользовательского приложения, посылающего запросы на сервер
    //Поля, задающие порядок чтения времени с сервера при входе.
    private int Year;   //Год
    private int Month;  //месяц
    private int Day;    //День
    private int Hour;   //Час
    private int Minute; //Минута
    private int Second; //секунда

    #region public
    public string textError;   //Переменная с текстом ошибки при неудачном запросе.
    private WWWForm FormNetwork;     //Переменная для формирования формата данных
    private WWW Request; //Переменная для запроса к серверу
    private Dictionary<string, string> Headers;  //Переменная с заголовачной информацией запроса
    public Dictionary<string, int> NameToId; //словарь для соответствия названия параметра(кнопки) с id параметра
    public int CurrentIndexUrl;
    public bool TestConnect = false;  //Переменная для проверки соединения с сервером
    public bool SessionOpen = false;  //переменная для проверки открытия сессии
    public bool AuthorSuccess = false;    //переменная для проверки завершения авторизации 
    public bool CheckListSuccess = false; //переменная для проверки загрузки списка состязаний  
    public bool StatusEventSuccess = false;   //переменная для проверки загрузки информации о состязании
    public bool SelectionEventSuccess = false;    //переменная для проверки загрузки лвл состезания      
    public bool LoadSuccess = false;  //Переменная для проверки загрузки одного уровня

    //переменные состояния
    private float StandbyTime; //Время ожидания ответа от сервера.
    private bool ActiveSession = false;   //переменная, указывающая на активное ожидание ответа серввера
    private bool ActiveLoadLevel = false; //переменная, указывающая на выполнение загрузки уровня
    public bool LoadSucces = false;   //Переменная, указывающая на успешное окончание загрузки уровней


    //Локальные переменные с данными с сервера. Часть данных выводятся на экран или используются для расчетов
    public List<string> MasNameGame; //Лист для всех названий игр. В данной версии резерв. 
    public List<string> MasNameLevel;    //Лист с названиями всех уровней. Выводитсяв поле слева
    public List<string> LevelDiscription;    //Лист с описанием всех уровней

    private string NameAccount; //Имя игрока
    private string Login;   //Логин игрока, для перезапуска входя после экстренного выхода.
    private string Password;    //Пароль игрока, для перезапуска входя после экстренного выхода.
    private string StatusUser; //Уровень прав  игрока
    private string StartTimeEvent; //Время начала состязания
    public int ID; //Id игрока. Выводятся на экран только первые 5 символов
    public int CountLevel;    //количество уровней в состязании
    public int CurrentIDevent;    //id текущего состязания
    public List<string> NameEvents;  //Лист для названий всех состязаний. выводятся на выбор
    public List<string> NameLevels;  //Лист для названий всех уровней

    private Dictionary<int, int> DictionaryIndexToIDEvent;
    private Dictionary<int, int> DictionaryIndexToIDLevel;
    public Dictionary<int, string[]> Levels ;
    public List<string> NamesServer; //Лист для Id проверяемых на соответствие серверов

    private bool IsDebug;
    public Dictionary<int, string> Brifings;    //брифинги для уровней
    #endregion

    //добавка для соревы ИС
    public bool TrueGet_Result;
    public List<int> ID_levels;
    public int NumberOk = 0;
    public int NumberDef = 0;
    public int Count_All;


    //переменные для обновления
    private Dictionary <string, string> UrlsToIp = new Dictionary<string, string>();
    private List<string> Urls = new List<string>();
    public bool IsUpdate = false;   //переменная для проверки обновления
    public string testUpdate;

    public void Initial(string STR, string VB)
    {
        VerBuild = VB;
        string[] TStr = STR.Split(new char[] { ';' });

        string Url, IP;
        string[] Temp_str = null;
        foreach(string st in TStr)
        {
            if(st==string.Empty)
            {
                break;
            }
            Temp_str = st.Split(new char[] { '=' });
            Url = Temp_str[0];
            IP = Temp_str[1];
            if(Temp_str.Length>2)
            {
                GameObject.Find("TGame").GetComponent<Interface>().FillServerList(Temp_str[2]);
            }
            UrlsToIp.Add(Url, IP);
            Urls.Add(Url);
        }
        CurrentIndexUrl = 0;
        ServerUrl = Urls[CurrentIndexUrl];
    }

    public void ChangeServer(int i)
    {
        CurrentIndexUrl = i;
        ServerUrl = Urls[CurrentIndexUrl];
    }

    public void Start ()
    {
        //Проверка запуска в режиме дебага
        bool Debugmode=false;
        foreach(string st in Environment.GetCommandLineArgs())
        {
            if((st == "-debug")||(st=="-Debug"))
            {
                Debugmode = true;
            }
        }
        IsDebug = Debugmode;
        TrueGet_Result = false;
        NamesServer = new List<string>();
        FormNetwork = new WWWForm();

        NameEvents = new List<string>();
        NameLevels = new List<string>();
        NameToId = new Dictionary<string, int>();


        UserAgent = "TORVILORBot 1.0";
        Headers = new Dictionary<string, string>();
        DictionaryIndexToIDEvent = new Dictionary<int, int>();
        DictionaryIndexToIDLevel = new Dictionary<int, int>();
        Levels = new Dictionary<int, string[]>();
        Headers.Add("User-Agent", UserAgent);
        SessionOpen = false;
        StandbyTime = 5;
        textError = string.Empty;
        TestConnect = false;
        ActiveSession = false;
        ActiveLoadLevel = false;
        CountLevel = 0;

        LoadSucces = false;
        SessionOpen = false;
        AuthorSuccess = false;
        CheckListSuccess = false;
        StatusEventSuccess = false;
        SelectionEventSuccess = false;
        LoadSuccess = false;
        IsUpdate = false;
        StartCoroutine(CheckVersions());
    }
    //пересобирает форму запроса, при этом прикрепляет токен сессии
    private void CleanForm()
    {
        FormNetwork = new WWWForm();
        if ((SessionOpen) && (!string.IsNullOrEmpty(Token)))
        {
            FormNetwork.AddField("PHPSESSID", Token);
        }
    }

    public string GetResult(string Result, int IndexLevel, int Energy, int Quants)
    {
        int IDLevel = DictionaryIndexToIDLevel[IndexLevel];
        string DataSTR = "save_result" + DELIMETER_COMMAND +
                        "id_competitions" + DELIMETER_PARAMETERS_EQUALS + CurrentIDevent + DELIMETER_PARAMETERS +
                        "id_task" + DELIMETER_PARAMETERS_EQUALS + IDLevel + DELIMETER_PARAMETERS +
                        "quants" + DELIMETER_PARAMETERS_EQUALS + Quants + DELIMETER_PARAMETERS +
                        "energy" + DELIMETER_PARAMETERS_EQUALS + Energy + DELIMETER_PARAMETERS +
                        "solve" + DELIMETER_PARAMETERS_EQUALS + Result;
        return IDLevel + " " + GetServerTime().ToString("yyyy.MM.dd.HH.mm.ss") + " " + ID + " " + DataSTR;
    }

    //пересобирает форму запроса, добавляет параметра для отправки ответа(в совместной входит: ID задачи, квант, потраченная на задачу энергия, строка решения)
    //формирует запрос на сервер
    public IEnumerator SaveResult(string Result, int IndexLevel, int Energy, int Quants)
    {
        int IDLevel = DictionaryIndexToIDLevel[IndexLevel];
        string DataSTR = "save_result" + DELIMETER_COMMAND +
                        "id_competitions" + DELIMETER_PARAMETERS_EQUALS + CurrentIDevent + DELIMETER_PARAMETERS +
                        "id_task" + DELIMETER_PARAMETERS_EQUALS + IDLevel + DELIMETER_PARAMETERS +
                        "quants" + DELIMETER_PARAMETERS_EQUALS + Quants + DELIMETER_PARAMETERS +
                        "energy" + DELIMETER_PARAMETERS_EQUALS + Energy + DELIMETER_PARAMETERS +
                        "solve" + DELIMETER_PARAMETERS_EQUALS + Result;
        FormNetwork = new WWWForm();
        DataOrigination(Token, "PHPSESSID", false);
        DataOrigination(DataSTR, "data", true);

        //Ожидание ответа от сервера.
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            //Если запрос выполнен, то устанавливатся ожидающая переменная в состояние ожидания в false.
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineLocalFile("# "+IDLevel);
                Debug.Log("Win " + IDLevel);
            }

        }
    }

    //пересобирает форму запроса, добавляет параметра для отправки ответа (в финале нет)
    //формирует запрос на сервер
    public IEnumerator Finish()
    {
        CleanForm();
        string DataSTR = "finish";       
        DataOrigination(DataSTR, "data", true);

        //Ожидание ответа от сервера.
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        Start ();
        
    }

    //пересобирает форму запроса, добавляет команду выхода из сессии
    //формирует запрос на сервер
    public IEnumerator Logout()
    {
        CleanForm();
        string DataSTR = "logout";
        DataOrigination(DataSTR, "data", true);

        //Ожидание ответа от сервера.
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            //Если запрос выполнен, то устанавливатся ожидающая переменная в состояние ожидания в false.
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                SessionOpen = false;               
            }
            else if (Message[0] == "error")
            {
                textError = Message[1];
            }
        }
    }

    //Основной алгоритм загрузки состязания.
    //Перебираются все ID на загрузку, полученные из события
    //затем вызывает функцию загрузки уровня
    //во время загрузки одного уровня работа подпрограммы останавливается.
    public IEnumerator LoadLevelsEvent()
    {
        Brifings = new Dictionary<int, string>();
        LoadSuccess = false;
        string tempSTR = string.Empty;
        foreach (KeyValuePair<int, int> CurLevel in DictionaryIndexToIDLevel)
        {
            ActiveLoadLevel = true;
            StartCoroutine(LoadLevel(CurLevel.Key, CurLevel.Value));
            while (ActiveLoadLevel)
            {
                yield return new WaitForSeconds(0.0005f);
            }
            if (NameLevels.Count > 0)
                tempSTR += "ID:" + CurLevel.Value + " " + NameLevels[NameLevels.Count-1] + "\r\n";
        }
        LoadSuccess = true;
        yield return null;
    }

    //Загрузка одного уровня.
    //пересобирает форму запроса, добавляет параметра для запроса к серверу ID уровня
    //формирует запрос на сервер
    //Полученные данные распаркиваются и помещаютя в соответсвующий массив.
    public IEnumerator LoadLevel(int Index, int IDLevel)
    {
        CleanForm();
        string DataSTR = "get_task" + DELIMETER_COMMAND + "id" + DELIMETER_PARAMETERS_EQUALS + IDLevel;
        DataOrigination(DataSTR, "data", true);

        //Ожидание ответа от сервера.
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        string Name = string.Empty;
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Парсинг данных, полученных от сервера.
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                //Добавляем название уровня и id в 2 словаря:
                //1 словарь содержит в себе название в qui, получаемый id уровня(тоесть перевод названия уровня ты)
                //2 словарь содержит в себе перевод id в значения описаний уровня(то есть по id, мы получаем значение описания)
                //что бы обратно восстановить id по имени, обратимся к dictionary c опиисанием
                string[] TempSTR = Message[1].Split(new char[] { DELIMETER_PARAMETERS }, 3);
                Name = TempSTR[1];
                NameLevels.Add(Name);
                NameToId.Add(Name, Index);
                Brifings.Add(Brifings.Count, TempSTR[0]);
                //далее описывается обработке команд уровня. Проблему представляют символы  #, * используемый в строку для
                //организации логика пересдачи задания и завершения пересдачи задания.  & - использует для новой части
                //обработки. Тоесть уровень решается в 2 части. 
                string[] TMPSTR = TempSTR[2].Split(new char[] { '&' }, 2);
                LevelDiscription.Add(TMPSTR[0]);
                string[] STRLevel = TMPSTR[1].Split(new char[] { DELIMETER_LEVEL_COMMAND });
                Levels[Index] = STRLevel;
            }
            else if (Message[0] == "error")      //всю обработку ошибок перенес на стадию распаковки
            {
                textError = Message[1];
            }
        }
        ActiveLoadLevel = false;
    }


    //выбери состезания. Обработка индекса(порядковый номер соревнования в массиче, после фильтрации и добавления в массив, некоторые возращаются
    //как не доступные и туда не попадают.
    public IEnumerator SelectionEvent(int Index)
    {
        SelectionEventSuccess = false;
        CurrentIDevent = DictionaryIndexToIDEvent[Index];
        GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineLocalFile("E " + CurrentIDevent);
        CleanForm();
        string DataSTR = "get_competition_tasks" + DELIMETER_COMMAND + "id" + DELIMETER_PARAMETERS_EQUALS + CurrentIDevent;
        DataOrigination(DataSTR, "data", true);

        //Ожидание ответа от сервера.
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Парсинг данных от сервера.
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                string[] TempSTR = Message[1].Split(new char[] { DELIMETER_PARAMETERS });
                foreach (string CurID in TempSTR)
                {
                    DictionaryIndexToIDLevel.Add(CountLevel, int.Parse(CurID));
                    CountLevel++;
                }
                SelectionEventSuccess = true;
                Debug.Log(Request.text);
            }
            else if (Message[0] == "error")
            {
                textError = Message[1];
            }
        }
    }

    //пересобирает форму запроса, добавляет параметра id состязания от которого нужно получить статус
    //формирует запрос на сервре
    public IEnumerator StatusEvent(int Index)
    {
        StatusEventSuccess = false;
        int StatusCurrentIDevent = DictionaryIndexToIDEvent[Index];
        CleanForm();
        string command = "get_competition_status" + DELIMETER_COMMAND + "id" + DELIMETER_PARAMETERS_EQUALS + StatusCurrentIDevent;
        DataOrigination(command, "data", true);

        //Ожидание ответа от сервера
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Парсинг данных, полученных от сервера.
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                string[] TempSTR = Message[1].Split(new char[] { DELIMETER_PARAMETERS });
                StartTimeEvent = TempSTR[1].Split(new char[] { DELIMETER_PARAMETERS_EQUALS })[1];
                StatusEventSuccess = true;
            }
            else if (Message[0] == "error")
            {
                textError = Message[1];
            }
        }
    }

    //Проверка успешного входа в игру
    //пересобирает форму запроса, добавляет параметра для авторизации в пришедшей форме данных. 
    //Параметры в запросе: только команда для получения списка состязаний - "competitions_list"
    //формирует запрос на сервер
    public IEnumerator CheckListEvents()
    {
        CheckListSuccess = false;
        CleanForm();
        string DataSTR = "competitions_list";
        DataOrigination(DataSTR, "data", true);

        //Ожидание ответа от сервера
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Парсинг данных, полученный от сервера. Все данные лежат в 2 массиве. 
            //Перебирается данный массив и егшо содержимое переписывается в 2 массива до символа ":"
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                string[] TempSTR = Message[1].Split(new char[] { DELIMETER_PARAMETERS });
                string[] TempSTR2 = null;
                int TempID = 0;
                foreach (string CurEvent in TempSTR)
                {
                    TempSTR2 = CurEvent.Split(new char[] { DELIMETER_PARAMETERS_EQUALS });
                    TempID = int.Parse(TempSTR2[0]);
                    DictionaryIndexToIDEvent.Add(NameEvents.Count, TempID);
                    NameEvents.Add(TempSTR2[1]);
                }
                CheckListSuccess = true;
            }
            else if (Message[0] == "error")
            {
                textError = Message[1];
            }
        }
    }



    //пересобирает форму запроса, добавляет параметра для авторизации в пришедшей форме данных. 
    //Параметры в запросе: по команде ввода login и password, значение параметров занчения введеных в соответсвующих полях предыдущей формы.
    //формирует запрос на сервер
    public IEnumerator Authorization(string _Login, string _Password)
    {
        AuthorSuccess = false;
        CleanForm();
        string DataSTR = "login" + DELIMETER_COMMAND
                             + "login" + DELIMETER_PARAMETERS_EQUALS + _Login + DELIMETER_PARAMETERS
                             + "password" + DELIMETER_PARAMETERS_EQUALS + _Password;
        DataOrigination(DataSTR, "data", true);

        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Парсинг данных, полученных от сервера. Все данные лежат в 2 массиве. 
            //Перебирается данный массив и егшо содержимое переписывается в 2 массива до символа ":"
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                string[] TempSTR = Message[1].Split(new char[] { DELIMETER_PARAMETERS });
                ID = int.Parse(TempSTR[0].Split(new char[] { DELIMETER_PARAMETERS_EQUALS })[1]);
                NameAccount = TempSTR[1].Split(new char[] { DELIMETER_PARAMETERS_EQUALS })[1];
                StatusUser = TempSTR[2].Split(new char[] { DELIMETER_PARAMETERS_EQUALS })[1];

                Login = _Login;
                Password = _Password;
                AuthorSuccess = true;
            }
            else if (Message[0] == "error")
            {
                textError = Message[1];
            }
        }

    }

    //Входной метод, устанавливает процедуру anysskf TestConnection
    public IEnumerator LoginInSystem(string Login, string Password)
    {
        yield return StartCoroutine(TestConnection());
        int Kol = 0;
        if (TestConnect)
        {
            if (!SessionOpen)
            {
                StartCoroutine(OpenSession());
            }

            while (!SessionOpen)
            {
                Kol++;
                if (Kol == 20)
                {
                    yield break;
                }
                yield return new WaitForSeconds(0.1f);
            }
            if (TestConnect)
            {
                Kol = 0;
                if (!AuthorSuccess)
                {
                    StartCoroutine(Authorization(Login, Password));
                }
                while (!AuthorSuccess)
                {
                    Kol++;
                    if (Kol == 20)
                    {
                        yield break;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                if (AuthorSuccess)
                {
                    GetComponent<GalbeVia.TGame>().log.AddLineLocalFile("A " + ID + " " + GetServerTime().ToString() + " " + Login);
                }
                else
                {
                    yield return null;
                }
            }

            if (TestConnect)
            {
                Kol = 0;
                if (!CheckListSuccess)
                {
                    StartCoroutine(CheckListEvents());
                }
                while (!CheckListSuccess)
                {
                    Kol++;
                    if (Kol == 20)
                    {
                        yield break;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }


    //Входной метод для загрузки состязания, устанавливает процедуру SelectionEvent и LoadLevelsEvent дожидается их завершения. 
    public IEnumerator SelectEvents(int index)
    {
        yield return StartCoroutine(TestConnection());
        int Kol = 0;
        if (!StatusEventSuccess)
        {
            StartCoroutine(StatusEvent(index));
        }

        while (!StatusEventSuccess)
        {
            Kol++;
            if (Kol == 20)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }




        Kol = 0;
        if (!SelectionEventSuccess)
        {
            StartCoroutine(SelectionEvent(index));
        }

        while (!SelectionEventSuccess)
        {
            Kol++;
            if (Kol == 20)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        Kol = 0;
        if (!LoadSuccess)
        {
            StartCoroutine(LoadLevelsEvent());
        }
        while (!LoadSuccess)
        {
            Kol++;
            if (Kol == 20)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }

    }

    //добавка для ис
    public IEnumerator Get_Result(int ID_acc, int Id_Event)
    {
        TrueGet_Result = false;
        CleanForm();
        string DataSTR = "get_solved_for_acc"+ DELIMETER_COMMAND + "id_competitions" + DELIMETER_PARAMETERS_EQUALS + Id_Event +
            DELIMETER_PARAMETERS +"account_id" + DELIMETER_PARAMETERS_EQUALS+ ID_acc;
        DataOrigination(DataSTR, "data", true);


        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Парсинг списка id решённых уровней, разделённых запятыми.
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                string[] TempSTR = Message[1].Split(new char[] {DELIMETER_PARAMETERS_KEY_VALUE});
                ID_levels = new List<int>();
                foreach(string item in TempSTR)
                {
                    if(item==string.Empty)
                    {
                        continue;
                    }
                    ID_levels.Add(int.Parse(item));
                }
                TrueGet_Result = true;
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.Set(ID_levels);
            }
            else if (Message[0] == "error")
            {
                textError = Message[1];
            }
        }
    }

    //запись параметров в объект слежения.
    public IEnumerator OutParametrs(List<Parametrs> InputResult)
    {
        foreach(Parametrs CurParametrs in InputResult)
        {
            yield return StartCoroutine(Save_result(CurParametrs));
        }

    }

    //отправка неотправленного решения из журнала (save_unsaved_solves).
    public IEnumerator Save_result(Parametrs InputResult)
    {
        string[] temp = InputResult.Solve.Split(new char[] { DELIMETER_COMMAND });
        string DataSTR = "save_unsaved_solves" + DELIMETER_COMMAND + temp[1] +
            DELIMETER_PARAMETERS + "server_time" + DELIMETER_PARAMETERS_EQUALS + "2015.04.03.12.05.02" +
            DELIMETER_PARAMETERS + "account_id" + DELIMETER_PARAMETERS_EQUALS + InputResult.ID_Account;
        DataOrigination(DataSTR, "data", true);
        string STR_Debug = string.Empty;

        //Ожидание ответа от сервера.
        string[] Message = null;
        while (!Request.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
        }
        //Если ответ не получен, то устанавливается текст ошибки.
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Если запрос выполнен, то устанавливатся ожидающая переменная в состояние ожидания в false.
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            STR_Debug += Message[0];
            if (Message[0] == "ok")
            {
                NumberOk++;
            }
            else
            {
                NumberDef++;
            }
        }
        Debug.Log(STR_Debug + "Win: " + NumberOk + "/" + Count_All + "; Def:" + NumberDef + "/" + Count_All);
    }
    //общий распаковщик данных для формирования запроса к серверу.
    private void DataOrigination(string Data, string Head = "data", bool IsRequest = true)
    {
        FormNetwork.AddField(Head, Data);
        if (IsRequest)
        {
            if (IsDebug)
            {
                //пароль в отладочный лог не пишется
                string LogData = Data;
                string PasswordKey = DELIMETER_PARAMETERS + "password" + DELIMETER_PARAMETERS_EQUALS;
                int PasswordIndex = LogData.IndexOf(PasswordKey, StringComparison.Ordinal);
                if (PasswordIndex >= 0)
                {
                    LogData = LogData.Substring(0, PasswordIndex) + PasswordKey + "***";
                }
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Head+"\t"+LogData);
            }
            ActiveSession = true;
            StandbyTime = 5;
            StartCoroutine(RequestToServer());
        }
    }

    //подпрограмма обращения к серверу. Дожидается выпоолнения запроса. Если запрос не выполнен ActiveSession = false, значит запрос был закрыт окончательно 
    private IEnumerator RequestToServer()
    {
        Request = new WWW(ServerUrl + "/cmd1.php", FormNetwork.data, Headers);
        yield return Request;
        if (!Request.isDone)
        {
            if (ActiveSession)
            {
                StartCoroutine(RequestToServer());
            }
        }

    }
    //Тестовое соединение для определения активности подключения
    public IEnumerator TestConnection()
    {
        Ping p = new Ping(UrlsToIp[Urls[CurrentIndexUrl]]);
        yield return p;
        int kol = 0;
        while (!p.isDone)
        {
            kol++;
            if (kol == 20)
                break;
            yield return new WaitForSeconds(0.1f);
        }
        if (p.isDone)
        {
            TestConnect = true;
        }
        else
        {
            textError = "Сервер временно недоступен!";
            TestConnect = false;
        }
    }

    public DateTime GetServerTime()
    {
        return DateTime.UtcNow.Add (timeSpan);
    }



    //Процедура открытия сессии с сервером, позволяющая передавать информацию
    public IEnumerator OpenSession()
    {
        DataOrigination("1", "connect", true);
        //ожидает завершения запроса
        while (!SessionOpen)
        {
            yield return new WaitForSeconds(0.1f);
            StandbyTime -= 0.1f;
            if (StandbyTime <= 0)
            {
                ActiveSession = false;
                StandbyTime = 5;
                break;
            }
            if (Request.isDone)
            {
                break;
            }
        }
        //Если время ожидания вышло, то текст ошибки устанавливается в соответсвующее состояние 
        string[] Message = null;
        if (!Request.isDone)
        {
            textError = "Превышен лимит ожидания ответа.";
        }
        else
        {
            if (IsDebug)
            {
                GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().log.AddLineDebugLocalFile(Request.text);
            }
            //Если запрос выполнен, то устанавливатся ожидающая переменная в состояние ожидания в false и парсится запрос, полученный от севера.           
            Message = Request.text.Split(new char[] { DELIMETER_COMMAND });
            if (Message[0] == "ok")
            {
                string[] TempSTR = Message[1].Split(new char[] { DELIMETER_PARAMETERS });
                foreach (string CurrentArg in TempSTR)
                {
                    string[] TempSTR2 = CurrentArg.Split(new char[] { DELIMETER_PARAMETERS_EQUALS });
                    switch (TempSTR2[0])
                    {
                        case "sess":
                            Token = TempSTR2[1];
                            break;
                        case "serv_time":
                            {
                                DateTime CT = DateTime.UtcNow;
                                string[] TempSTR3 = TempSTR2[1].Split(new char[] { '.' });
                                Year = int.Parse(TempSTR3[0]);
                                Month = int.Parse(TempSTR3[1]);
                                Day = int.Parse(TempSTR3[2]);
                                Hour = int.Parse(TempSTR3[3]);
                                Minute = int.Parse(TempSTR3[4]);
                                Second = int.Parse(TempSTR3[5]);
                                ServerTime = new DateTime(Year, Month, Day, Hour, Minute, Second);
                                ServerTime = ServerTime.Add(new TimeSpan(0,-1,0,0,0));
                                timeSpan = ServerTime - CT;
                            }
                            break;
                    }
                }
                SessionOpen = true;
            }
        }
    }

    public IEnumerator CheckVersions()
    {
        IsUpdate = false;

        string CurrentVer = GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().CurVersion.Ver;
        GetComponent<Interface>().status = "Текущая версия: " + CurrentVer;

        string[] UpdateUrls = GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().DownloadUpdateUrlsFile();
        Ping p = new Ping(UpdateUrls[0]);
        yield return p;


        int kol = 0;
        while (!p.isDone)
        {
            kol++;
            if (kol == 20)
                break;
            yield return new WaitForSeconds(0.1f);
        }



        if (p.isDone)
        {
            WWW VersionRequest = new WWW(UpdateUrls[1]);
            yield return VersionRequest;
            File.Delete(Application.dataPath + "/ServerVersion.txt");
            if (string.IsNullOrEmpty(VersionRequest.error))
            {
                File.WriteAllBytes(Application.dataPath + "/ServerVersion.txt", VersionRequest.bytes);
            }

            if (File.Exists(Application.dataPath + "/ServerVersion.txt"))
            {
                StreamReader VersionFile = new StreamReader(Application.dataPath + "/ServerVersion.txt");
                string ServerVersion = VersionFile.ReadToEnd();
                VersionFile.Close();
                string CurVersions = GameObject.Find("TGame").GetComponent<GalbeVia.TGame>().CurVersion.Ver;
                if (CurVersions != ServerVersion)
                {
                    testUpdate = "Требуется обновление c " + CurVersions + " до версии " + ServerVersion;

                    GetComponent<Interface>().UpdaterWindow.SetActive(true);
                    GetComponent<Interface>().UpdaterWindow.transform.FindChild("SecondText").GetComponent<UnityEngine.UI.Text>().text = testUpdate;
                    IsUpdate = true;
                }
                else
                {
                    testUpdate = "Обновление не требуются. Текущая версия " + CurVersions;
                    GetComponent<Interface>().status = testUpdate;
                }
            }
            else
            {
                textError = "Сервер временно недоступен!";
            }
        }
    }
}
