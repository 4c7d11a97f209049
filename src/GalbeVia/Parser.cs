/*
 * Reads level text and builds the game state from it. AddObject takes one command at a time: it
 * fills, clears or edits cubes in a TMap and creates game objects, growing maxX/maxY/maxZ as it
 * goes. LevelDescription parses a '#'-separated level header holding victory conditions,
 * per-player function limits, the AC table and the skybox. Player programs read by AddObject wait
 * in ProgramsPlayers until the header's MaxNC section sizes that player's transporter and
 * ProgramParse loads them, so objects must be added before the header that names them is parsed.
 */
using UnityEngine;
using System.Collections.Generic;


namespace GalbeVia
{
    public class Parser
    {
        /// <summary>
        /// Exclusive upper bounds of every box AddObject touches; a box starting at x 2 with size 3
        /// raises maxX to at least 5. They only grow and are reset to 0 by the constructor and
        /// Initial.
        /// </summary>
        public int maxX, maxY, maxZ;
        /// <summary>
        /// Program text per player name, filled by the AddO branch of AddObject and consumed, then
        /// removed, by ProgramParse.
        /// </summary>
        private Dictionary<string, string> ProgramsPlayers = new Dictionary<string, string>();
        /// <summary>
        /// Sum of each player's per-function command limits from the MaxNC section, keyed by player
        /// name; replaced by a new dictionary on each LevelDescription call.
        /// </summary>
        public Dictionary<string, int> TempMaxCell = new Dictionary<string, int>();

        public Parser()
        {
            maxX = 0; maxY = 0; maxZ = 0;
        }

        /// <summary>
        /// Resets the extents so a new level's AddObject calls measure from zero; ProgramsPlayers
        /// and TempMaxCell are left as they are.
        /// </summary>
        public void Initial()
        {
            maxX = 0; maxY = 0; maxZ = 0;
        }
        /// <summary>
        /// Copies the raw UTF-16 code units of str into a byte array, two bytes per char, in the
        /// platform's byte order, with no encoding conversion.
        /// </summary>
        static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }
        /// <summary>
        /// Reverse of GetBytes. It expects an even byte count, since the char array holds
        /// bytes.Length / 2 chars while all bytes are copied.
        /// </summary>
        static string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Parses a header of '#'-separated sections, each "Key&gt;Value". Keys other than Win,
        /// MaxNC, AC and SB are skipped, including the empty section left by a trailing '#'.
        /// Results go out through the ref parameters and the TGame component.
        /// </summary>
        public void LevelDescription(ref SkyBoxs _SB, ref List<VictoryConditions> _IfWin, ref Rect3D RectWin, ref Dictionary<string, TGameObject> ArrayObject, string Com)
        {
            TempMaxCell = new Dictionary<string, int>();
            // Conditions are collected here and assigned to _IfWin only after every section
            // parses, so a header with no Win section leaves _IfWin empty.
            List<VictoryConditions> _IfWinTrans = new List<VictoryConditions>();
            string[] AllParameters = Com.Split('#');
            foreach (string Parameters in AllParameters)
            {
                string[] CurPar = Parameters.Split('>');
                string[] param = null;
                string[] paramK = null;
                string[] paramV = null;
                string[] pars = null;

                switch (CurPar[0])
                {
                    case "Win":
                        // Each ';'-separated entry is "code{data}"; splitting on both braces puts
                        // the numeric condition code in paramK[0] and its data in paramK[1].
                        param = CurPar[1].Split(';');       
                        foreach (string _param in param)
                        {
							paramK = _param.Split ("{}".ToCharArray (), 3);

							VictoryConditions VinCond = (VictoryConditions)(int.Parse (paramK [0]));
							switch (VinCond) {
							default:
								break;
							// Data is three comma-separated axes such as "X:4*2", split on ':' and
							// '*' into label, start and optional size. "X:4*2,Y:0,Z:1" gives a box
							// starting at (4,0,1) with sizes 2, 1, 1.
							case VictoryConditions.vicInPresence:
								string[] RPlayer = paramK [1].Split (',');

								string[] XPlayer = RPlayer [0].Split (":*".ToCharArray (0, 2), 3);
								string[] YPlayer = RPlayer [1].Split (":*".ToCharArray (0, 2), 3);
								string[] ZPlayer = RPlayer [2].Split (":*".ToCharArray (0, 2), 3);

								int _X = int.Parse (XPlayer [1]);
								int _Y = int.Parse (YPlayer [1]); 
								int _Z = int.Parse (ZPlayer [1]);

								int sX = XPlayer.Length == 3 ? int.Parse (XPlayer [2]) : 1;
								int sY = YPlayer.Length == 3 ? int.Parse (YPlayer [2]) : 1;
								int sZ = ZPlayer.Length == 3 ? int.Parse (ZPlayer [2]) : 1;

								// Rect3D takes start and size interleaved per axis: x, sX, y, sY,
								// z, sZ. A later vicInPresence entry overwrites an earlier one.
								RectWin = new Rect3D (_X, sX, _Y, sY, _Z, sZ);
								break;
							}

							// Every parsed code is recorded whatever its type, so conditions with
							// no data still count.
							_IfWinTrans.Add (VinCond);
						}                         
                        break;
                    case "MaxNC":
                        // Each entry is "PlayerName:limit,limit,...", giving the maximum command
                        // count for each function. "Bot:4,3" yields two functions with limits 4
                        // and 3 and a TempMaxCell total of 7.
                        pars = CurPar[1].Split(';');
                        foreach (string _param in pars)
                        {
                            paramV = _param.Split(new char[] { ':' });
                            string[] _NCon = paramV[1].Split(new char[] { ',' });
                            List<int> _MaxNEContainer = new List<int>();
                            int _TempCell = 0;
                            for (int i = 0; i < _NCon.Length; i++)
                            {
                                int _Cell = int.Parse(_NCon[i]);
                                _MaxNEContainer.Add(_Cell);
                                _TempCell += _Cell;
                            }
                            // Add throws if the same player name appears twice in the section.
                            TempMaxCell.Add(paramV[0], _TempCell);
                            // The player must already be in ArrayObject from an AddO command and
                            // must be a TPlayer, otherwise _Player is null on the next line.
                            TPlayer _Player = ArrayObject[paramV[0]] as TPlayer;
                            _Player.TransPlayer.InitialMaxFunction(_NCon.Length, _MaxNEContainer);
                            // ProgramParse runs after InitialMaxFunction, so the stored program is
                            // loaded into a transporter that already has its function count and
                            // limits.
                            ProgramParse(ref _Player);
                        }
                        break;
                    case "AC":
                        // Same "Name:a,b,..." format as MaxNC, but each list is kept whole per
                        // name and handed to the TGame component on the scene object named
                        // "TGame".
                        pars = CurPar[1].Split(';');
                        Dictionary<string, List<int>> _AC = new Dictionary<string, List<int>>();
                        foreach (string _param in pars)
                        {
                            paramV = _param.Split(new char[] { ':' });
                            string[] _NCon = paramV[1].Split(new char[] { ',' });
                            List<int> _MaxNEContainer = new List<int>();
                            int _TempCell = 0;
                            for (int i = 0; i < _NCon.Length; i++)
                            {
                                int _Cell = int.Parse(_NCon[i]);
                                _MaxNEContainer.Add(_Cell);
                                _TempCell += _Cell;
                            }
                            _AC.Add(paramV[0], _MaxNEContainer);
                        }
                        GameObject.Find("TGame").GetComponent<TGame>().AC = _AC;
                        break;
                    case "SB":
                        // The skybox is a bare integer cast to SkyBoxs.
                        _SB = (SkyBoxs)(int.Parse(CurPar[1]));
                        break;
                }
            }
            _IfWin = _IfWinTrans;
        }

        /// <summary>
        /// Loads the pending program for this player, if there is one, and rewinds its transporter;
        /// ResetPosition(true) keeps the transporter active. The entry is then removed, so a second
        /// call for the same player does nothing.
        /// </summary>
        public void ProgramParse(ref TPlayer Player)
        {
            string _Program;
            string _NamePlayer = Player.Properties["Name"];
            if (!ProgramsPlayers.TryGetValue(_NamePlayer, out _Program))
                return;

            Player.TransPlayer.Initial(_Program);
            Player.TransPlayer.ResetPosition(true);
            ProgramsPlayers.Remove(_NamePlayer);
        }

        /// <summary>
        /// Runs one map command of the form "Op=axes|extra". Op selects the action; axes are
        /// "X:start*size,Y:...,Z:..." plus optional relief and material fields; extra holds AddO's
        /// object description. Returns false only when SetR or SetM find no cube at the start cell.
        /// </summary>
        public bool AddObject(ref TMap CurMap, ref Dictionary<string, TGameObject> ArrayObject, string Com)
        {
            bool Value = true;

            // Defaults used by Add when the relief and material fields are absent.
            Reliefs Relief = Reliefs.rlfCube;
            Materials Mat = Materials.matMetalBlueCorner;
            int _X, _Y, _Z, sX, sY, sZ;

            // Splitting on '=' and '|' yields op, axes and, for AddO, the object description:
            // "Add=X:0*4,Y:0,Z:0" gives ["Add", "X:0*4,Y:0,Z:0"].
            string[] CurPar = Com.Split("=|".ToCharArray(0, 2), 3);
            // At most five fields: three axes, then relief and material, each written
            // "label:number".
            string[] pars = CurPar[1].Split(",".ToCharArray(0, 1), 5);

            string[] XPar = pars[0].Split(":*".ToCharArray(0, 2), 3);
            string[] YPar = pars[1].Split(":*".ToCharArray(0, 2), 3);
            string[] ZPar = pars[2].Split(":*".ToCharArray(0, 2), 3);

            _X = int.Parse(XPar[1]);
            _Y = int.Parse(YPar[1]); 
            _Z = int.Parse(ZPar[1]);

            // A missing size means one cell, so "X:3" covers x 3 only.
            sX = XPar.Length == 3 ? int.Parse(XPar[2]) : 1;
            sY = YPar.Length == 3 ? int.Parse(YPar[2]) : 1;
            sZ = ZPar.Length == 3 ? int.Parse(ZPar[2]) : 1;

            switch (CurPar[0])
            {
                case "Add":
                    // Relief and material are read only when both fields are present; with four
                    // fields the defaults stay.
                    if (pars.Length == 5)
                    {
                        string[] PRelief = pars[3].Split(":".ToCharArray(0, 1), 2);
                        int _Relief = int.Parse(PRelief[1]);
                        Relief = (Reliefs)_Relief;

                        string[] PMat = pars[4].Split(":".ToCharArray(0, 1), 2);
                        int _Mat = int.Parse(PMat[1]);
                        Mat = (Materials)_Mat;                       
                    }

                    // The map is indexed [z][y][x]. Each cell in the box gets a fresh TCube,
                    // replacing the previous one along with any object names it held.
                    for (int k = _Z; k < _Z + sZ; k++)
                        for (int j = _Y; j < _Y + sY; j++)
                            for (int i = _X; i < _X + sX; i++)
                               CurMap.Map[k][j][i] = new TCube(new Position(i, j, k), Relief, Mat);

                    break;
                case "Del":
                    // Del keeps the cube objects and only sets their relief to rlfNone, so each
                    // cell in the box must already exist.
                    for (int k = _Z; k < _Z + sZ; k++)
                        for (int j = _Y; j < _Y + sY; j++)
                            for (int i = _X; i < _X + sX; i++)
                               if(CurMap.Map[k][j][i].CurrentRelief != Reliefs.rlfNone)
                                  CurMap.Map[k][j][i].CurrentRelief = Reliefs.rlfNone;
                    
                    break;
                case "SetR":
                    // SetR and SetM act on the start cell only; the sizes are ignored here but
                    // still count toward the extents below.
                    string[] Relief_ = pars[3].Split(":".ToCharArray(0, 1), 2);
                    Relief = (Reliefs)(int.Parse(Relief_[1]));
                    if (CurMap.Map[_Z][_Y][_X] != null)
                    {
                        CurMap.Map[_Z][_Y][_X].CurrentRelief = Relief;
                    }
                    else
                        Value = false;
                    
                    break;
                case "SetM":
                    string[] Mat_ = pars[3].Split(":".ToCharArray(0, 1), 2);
                    Mat = (Materials)(int.Parse(Mat_[1]));
                    if (CurMap.Map[_Z][_Y][_X] != null)
                    {
                        CurMap.Map[_Z][_Y][_X].CurMaterial = Mat;
                    }
                    else
                        Value = false;
                    
                    break;
                case "AddO":
                    // The object description is '&'-separated "Key>Value" pairs. Type picks the
                    // class, Program is the bot's program text, and every other key becomes a
                    // property. Name must therefore come before Program so the ProgramsPlayers
                    // entry can find it.
                    string[] ParObj = CurPar[2].Split(new char[] { '&' });
                    string[] ParameterAddO;
                    string _Type="", _Program="";
                    TGameObject TempObj = null;
                    Dictionary<string,string> Properties = new Dictionary<string,string>();
                    // Carriage parsed from the program text; only types 0 to 4 receive it.
                    Carriage _Program_ = new Carriage(0);
                    foreach (string _param in ParObj)
                    {
                        ParameterAddO = _param.Split(new char[] { '>' });
                        string Name = ParameterAddO[0];
                        switch (Name)
                        {
                            case "Type":
                                _Type = ParameterAddO[1];
                                break;
                            case "Program":
                                _Program = ParameterAddO[1];
                                ProgramsPlayers.Add(Properties["Name"], _Program);
                                _Program_.Initial(_Program);
                                break;
                            default:
                                _Program = ParameterAddO[1];
                                Properties.Add(Name,_Program);
                                break;
                        }
                    }

                    // Ids come from ArrayObject.Count, so they follow the order objects are added.
                    // A type outside "0" to "9" leaves TempObj null, and the Initial call below
                    // throws.
                    switch (_Type)
                    { 
                        case "0"://Human

                            TempObj = new THuman(_Program_, new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "1"://Picker

                            TempObj = new TPicker(_Program_, new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "2"://EnergyBot

                            TempObj = new TEnergyBot(_Program_, new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "3"://Scout

                            TempObj = new TScout(_Program_, new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "4"://Turret

                            TempObj = new TTurret(_Program_, new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "5"://Resource

                            TempObj = new TResource(new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "6"://Switch

                            TempObj = new TSWitch(new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "7"://Teleport

                            TempObj = new TTeleport(new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "8"://TBarrier

                            TempObj = new TBarrier(new Position(_X, _Y, _Z),ArrayObject.Count);
                            break;
                        case "9"://Lamp

                            TempObj = new TLamp(new Position(_X, _Y, _Z), ArrayObject.Count);
                            break;

                    }


                    TempObj.Initial(ref Properties);
                    // Name is the key both in ArrayObject and in the start cell's name list, and a
                    // duplicate name makes Add throw. The object sits only in the start cell,
                    // whatever the sizes.
                    ArrayObject.Add(Properties["Name"],TempObj);
                    CurMap.Map[_Z][_Y][_X].AddObject(Properties["Name"]);

                    break;
            }

            // Extents grow to start plus size on every axis for every op, including Del, SetR and
            // SetM.
            if (_X + sX > maxX)
                maxX = _X + sX;
            if (_Y + sY > maxY)
                maxY = _Y + sY;
            if (_Z + sZ > maxZ)
                maxZ = _Z + sZ;

            return Value;
        }     

    }
    
    }
