/*
 * Reads every file in a log directory and builds a list of solution records. Records with the same
 * account, event and level are kept only once. Each record is logged. If any records were found,
 * the Network on TGame has its counters reset and starts sending them through its OutParametrs
 * coroutine. A missing directory gives an empty list and nothing is sent.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace GalbeVia
{
    public class ParserLogs
    {
        public List<Parametrs> ListParametrs;

        public ParserLogs(string Dir)
        {            
            ListParametrs = new List<Parametrs>();           
            if (Directory.Exists(Dir))
            {
                string[] Files = Directory.GetFiles(Dir);
                foreach(string curFile in Files)
                {
                    ParseFile(curFile);
                }
            }
            foreach(var i in ListParametrs)
            {
                // ToString here is the struct's property, not the method, so it is written without
                // parentheses.
                Debug.Log(i.ToString);
            }            

            if(ListParametrs.Count > 0)
            {                
                Network NT = GameObject.Find("TGame").GetComponent<TGame>().Net;
                // Counters are reset before the coroutine starts, and Count_All holds the total
                // for it to count against.
                NT.NumberOk = 0;
                NT.NumberDef = 0;
                NT.Count_All = ListParametrs.Count;
                NT.StartCoroutine(NT.OutParametrs(ListParametrs));
            }
        }
        public void ParseFile(string Dir)
        {            
            // Names with more than one dot are skipped. For example, "log.txt.bak" splits into 3
            // parts and is skipped, while "log.txt" is read.
            string[] temp = Path.GetFileName(Dir).Split('.');
            if(temp.Length > 2)
            {
                return;
            }
            using StreamReader f = new StreamReader(Dir);
            // One record per file. Because it is a struct, each Add stores a copy, so A or E lines
            // only change records added after them.
            Parametrs curParametrs = new Parametrs();
            while (!f.EndOfStream)
            {
                string line = f.ReadLine();
                if (line.Length == 0)
                    continue;
                // Splits into at most 5 parts, so Solve keeps its spaces. "= 3 a b x y z" gives
                // level 3 and Solve "x y z".
                string[] words = line.Split(new char[] {' '}, 5);               
                // The first character picks the line kind, and any other line is ignored. A
                // non-numeric second word makes int.Parse throw.
                switch(line[0])
                {
                    case 'A':
                        curParametrs.ID_Account = int.Parse(words[1]);
                        break;
                    case 'E':
                        curParametrs.ID_Event = int.Parse(words[1]);
                        break;
                    case '=':
                        int level = int.Parse(words[1]);                                                
                        curParametrs.ID_Level = level;
                        curParametrs.Solve = words[4];
                        // A record whose account, event and level are already listed is dropped,
                        // so only the first solution is kept.
                        if(!Check(curParametrs))
                            ListParametrs.Add(curParametrs);
                        break;
                }                
            }
            f.Close();
        }

        public bool Check(Parametrs CurParametr)
        {
            bool ret = false;
            foreach(var i in ListParametrs)
            {
                if (CurParametr == i)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        public struct Parametrs
        {
            public int ID_Account;
            public int ID_Event;
            public int ID_Level;
            public string Solve;     
            /// <summary>
            /// CheckEmpty returns false, so this always joins the four fields with spaces.
            /// </summary>
            public string ToString
            {
                get
                {
                    if(CheckEmpty == false)
                    {
                        return ID_Account + " " + ID_Event + " " + ID_Level + " " + Solve;
                    }
                    else
                    {
                        return "Не инициализирован.";
                    }
                }
            }
            public bool CheckEmpty
            {
                get
                {
                    return false;
                }
            }            

            /// <summary>
            /// Equality ignores Solve and compares only the three IDs.
            /// </summary>
            public static bool operator ==(Parametrs a, Parametrs b)
            {
                bool ret = false;
                if(a.ID_Account == b.ID_Account && a.ID_Event == b.ID_Event && a.ID_Level == b.ID_Level)
                {
                    ret = true;
                }
                return ret;
            }
            public static bool operator !=(Parametrs a, Parametrs b)
            {
                bool ret = true;
                if (a.ID_Account == b.ID_Account && a.ID_Event == b.ID_Event && a.ID_Level == b.ID_Level)
                {
                    ret = false;
                }
                return ret;
            }
        }
    }
}
