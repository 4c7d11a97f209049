/*
 * Writes lines to a record file and a debug log under the application's data folder, and compares
 * locally recorded results with a list supplied from outside. SearchID parses the record file into
 * an ID, an event ID and a set of result strings keyed by integer. ReturnResult runs that parse
 * and reports both IDs to the TGame component. Set, given a list of keys, sends TGame the stored
 * strings whose keys are missing from that list, so it depends on SearchID having filled the local
 * lists first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GalbeVia
{
    public class Logs
    {
        /// <summary>
        /// Local and LocalSolve are parallel lists: the string at an index in LocalSolve belongs to
        /// the key at the same index in Local.
        /// </summary>
        private List<int> Local;
        private List<int> Net;
        private List<string> LocalSolve;
        public int ID;
        public int ID_Event;
        public int Number_STR;
        public bool StopSearchID;
        /// <summary>
        /// Set fills this with the local keys that are absent from the supplied list, in the order
        /// they appear in Local.
        /// </summary>
        public List<int> Razn;

        public Logs()
        {
            Local = new List<int>();
            Net = new List<int>();
            LocalSolve = new List<string>();
            Number_STR = 0;
            StopSearchID = false;
        }

        public void AddLineDebugLocalFile(string AddLine)
        {
            // Opening in append mode creates the file if it is missing and keeps earlier lines.
            // Each line starts with the local time and a tab.
            var Records = new StreamWriter(UnityEngine.Application.dataPath + "/NetworkLogs.cb", true);
            Records.WriteLine(DateTime.Now.ToString() + "\t" + AddLine);
            Records.Close();
        }

        public void AddLineLocalFile(string AddLine)
        {
            // SearchID reads this file back, so a line written here must start with 'A', 'E' or
            // '=' to be parsed.
            var Records = new StreamWriter(UnityEngine.Application.dataPath + "/cgf.cb", true);
            Records.WriteLine(AddLine);
            Records.Close();
        }

        public void SearchID()
        {
            // Each parse starts from empty state, so the results reflect only the file's current
            // contents.
            Local = new List<int>();
            Net = new List<int>();
            LocalSolve = new List<string>();
            Number_STR = 0;
            StopSearchID = false;

            string Line = string.Empty;

            using var Records = new StreamReader(UnityEngine.Application.dataPath + "/cgf.cb");

            int _Int;

            while (!Records.EndOfStream)
            {
                Line = Records.ReadLine();
                if (Line.Length == 0)
                    continue;

                char[] delimiterChars = {' '};
                // The split gives at most five parts, so for "= 7 a b some text" the fifth part
                // keeps its spaces as "some text". A '=' line with fewer than five parts throws
                // IndexOutOfRangeException at Ar_s[4].
                string[] Ar_s = Line.Split(delimiterChars, 5);

                switch (Line[0])
                {
                    case 'A': //ID игрового события
                        // A later 'A' line overwrites an earlier one, so while StopSearchID is
                        // false the last ID in the file is the one kept.
                        if (!StopSearchID)
                        {
                            ID = int.Parse(Ar_s[1]);
                        }
                        break;
                    case 'E': //ID Эвента
                        ID_Event = int.Parse(Ar_s[1]);
                        break;
                    case '=':
                        _Int = int.Parse(Ar_s[1]);
                        // A repeated key replaces its stored string in place, so each key appears
                        // once and its last line wins.
                        int Ind = Local.IndexOf(_Int);

                        if (Ind != -1)
                        {
                            LocalSolve[Ind] = Ar_s[4];
                        }
                        else
                        {
                            Local.Add(_Int);
                            LocalSolve.Add(Ar_s[4]);
                        }

                        break;
                    // Lines starting with '#', or with any character not handled above, are
                    // skipped.
                    case '#':
                        break;
                }
            }

            Records.Close();
        }

        public void ReturnResult()
        {
            // Re-parses the file so the IDs that are sent reflect its current contents.
            SearchID();

            // If no active object is named "TGame", or that object has no TGame component, this
            // line throws NullReferenceException.
            UnityEngine.GameObject.Find("TGame").GetComponent<TGame>().GetResult(ID_Event, ID);
            ParserLogs P = new ParserLogs(UnityEngine.Application.dataPath + "/Logs");
        }

        public void Set(List<int> Result)
        {
            // With Local [3, 7, 9] and Result [7], Razn becomes [3, 9], and the strings stored for
            // keys 3 and 9 are collected.
            Razn = new List<int>();
            Net = Result;

            foreach (int _Int in Local)
            {
                if (Net.IndexOf(_Int) == -1)
                {
                    Razn.Add(_Int);
                }
            }

            List<string> LocalSH = new List<string>();

            foreach (int _Int in Razn)
            {
                int Ind = Local.IndexOf(_Int);
                LocalSH.Add(LocalSolve[Ind]);
            }

            // Nothing is sent when every local key already appears in the supplied list.
            if (LocalSH.Count > 0)
            {
                UnityEngine.GameObject.Find("TGame").GetComponent<TGame>().SaveResult(LocalSH, ID);
            }
        }
    }
}
