/*
 * Holds a whole level and drives it. LoadMap feeds command strings to the Parser to fill the TMap
 * and ArrayObject. Initial reads the level description, sorts objects into players, links switches
 * and teleports to their partners and builds the SostInterface. BuildDraw hands every block and
 * object to CreateMap. During play, Step advances all players by one tick and refreshes their
 * sensors, WinCheck tests the victory conditions, and ResetMap returns objects to their start
 * cubes. ArrayObject is the shared store: cubes hold only object names, and every lookup resolves
 * through it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Versions {
    public string Ver;
    public Versions() {
        Ver = "2.0.15T";
    }
}

namespace GalbeVia {
    public class TLevel {
        // Наименование уровня
        public string NameLevel;
        // Карта, содержащая информацию о каждой клетке
        public Parser Pars;
        public TMap CurMap;
        // Словарь представляющий все объекты текущей карты
        public Dictionary<string, TGameObject> ArrayObject;
        // Список содержащий имена ключевых игроков текущего уровня
        public List<string> CurrentPlayers;
        // Словарь используемый для принятия пакетов команд, которые нужно исполнить всем ключевым игрокам
        private DocStaion DStation;
        // Такт
        public int Quant;
        // CreateMap
        public CreateMap CM;
        // Состояние интерфейса
        public SostInterface InterfaceLevel;
        /// <summary>
        /// Object Name to IndexObject, filled by BuildDraw.
        /// </summary>
        public Dictionary<string, int> NameToIndexObject;

        /// <summary>
        /// Total capacity of all resources, summed by Initial and never reset here.
        /// </summary>
        private int WinResources;
        public float SpentCharge;
        private Rect3D RectWin;
        public SkyBoxs CurrentSB;

        /// <summary>
        /// Scratch total that WinCheck fills and sets back to 0 after each use.
        /// </summary>
        private int CurrentResource;
        public List<VictoryConditions> IfWin;

        private System.Random RandColorR;
        private System.Random RandColorG;
        private System.Random RandColorB;

        private List<float> MasColorR;
        private List<float> MasColorG;
        private List<float> MasColorB;
        /// <summary>
        /// Fixed palette parsed in the constructor; GetRandomColor cycles through it.
        /// </summary>
        public List<Color> Colors;
        public int IndexCurColors;

        /// <summary>
        /// IfWin starts as [vicNone]. WinCheck has no case for vicNone, so while that entry stays
        /// in the list the level can never be won.
        /// </summary>
        public TLevel(string _NM, ref CreateMap _CM) {
            NameLevel = _NM;
            CM = _CM;
            CurrentSB = SkyBoxs.skyBlueGalaxy;
            IfWin = new List<VictoryConditions>();
            IfWin.Add(VictoryConditions.vicNone);
            ArrayObject = new Dictionary<string, TGameObject>();
            CurrentPlayers = new List<string>();
            DStation = new DocStaion();
            NameToIndexObject = new Dictionary<string, int>();

            CurMap = new TMap();
            WinResources = 0;
            CurrentResource = 0;
            Quant = 1;
            SpentCharge = 0;

            RandColorR = new System.Random(43);
            RandColorG = new System.Random(3434534);
            RandColorB = new System.Random(65);

            MasColorR = new List<float>();
            MasColorG = new List<float>();
            MasColorB = new List<float>();
            Colors = new List<Color>();
            string NameColors = "110,197,126\r\n232,211,249\r\n195,87,90\r\n157,173,206\r\n81,247,235\r\n182,244,94\r\n220,112,203\r\n67,253,125\r\n117,175,242\r\n173,122,217\r\n249,149,153\r\n217,188,74\r\n231,70,177\r\n78,186,159\r\n186,246,163\r\n217,173,75\r\n74,142,173\r\n148,202,224\r\n234,142,78\r\n172,230,77\r\n238,113,107\r\n230,86,228\r\n251,211,113\r\n83,113,250\r\n234,212,186\r\n249,157,160";
            // Rows are split on '\n' only, so each row keeps a trailing '\r'. float.Parse accepts
            // trailing white space, so this still parses. Each channel is divided by 255 to fit
            // Color's 0–1 range.
            string[] MasCol = NameColors.Split('\n');
            foreach (string S in MasCol) {
                string[] T = S.Split(',');
                float res1 = float.Parse(T[0]);
                res1 = res1 / 255.0F;
                float res2 = float.Parse(T[1]);
                res2 = res2 / 255.0F;
                float res3 = float.Parse(T[2]);
                res3 = res3 / 255.0F;
                Colors.Add(new Color(res1, res2, res3));
            }
            IndexCurColors = 0;
            Pars = new Parser();
        }

        /// <summary>
        /// Returns palette entries in order rather than at random. The index advances before it is
        /// read, so the first call returns Colors[1]. With 26 colours the sequence is 1, 2, … 25,
        /// 0, 1, and so on.
        /// </summary>
        public Color GetRandomColor() {
            if (IndexCurColors >= Colors.Count - 1) {
                IndexCurColors = 0;
            } else {
                IndexCurColors++;
            }
            return Colors[IndexCurColors];
        }

        /// <summary>
        /// Runs two passes over ArrayObject and then builds InterfaceLevel. The first pass must
        /// finish before the second, because switches and teleports in the second pass copy the
        /// BasicColor that the first pass gives barriers and teleports.
        /// </summary>
        public void Initial(string _NameLevel, string LevelDiscription) {
            NameLevel = _NameLevel;
            Color CurColor;
            string CurNameObjectSB = string.Empty;
            Actions CurActionSW = Actions.actNone;

            Pars.LevelDescription(ref CurrentSB, ref IfWin, ref RectWin, ref ArrayObject, LevelDiscription);

            foreach (var pair in ArrayObject) {
                // Turrets are added in this pass and other players in the next, so CurrentPlayers
                // lists turrets first. Step and UpdateSensors run players in that order.
                if (pair.Value is TTurret) AddPlayer(pair.Key);
                if (pair.Value is TResource) {
                    string Res = string.Empty;
                    // Reads the capacity under "Capacity" or, failing that, under the alternately
                    // spelled key; WinCheck uses the same fallback.
                    if (!pair.Value.Properties.TryGetValue("Capacity", out Res)) {
                        Res = pair.Value.Properties["Сapacity"];
                    }
                    WinResources += int.Parse(Res);
                    int CurRes = int.Parse(Res);
                    ((pair.Value.GA) as GResource).Initial(CurRes);
                }
                if (pair.Value is TBarrier) {
                    ((pair.Value.GA) as GBarrier).Initial(pair.Value.active);
                }
                if (pair.Value is TTeleport || pair.Value is TBarrier) {
                    CurColor = GetRandomColor();
                    pair.Value.GA.SetBasicColor(CurColor);
                }
            }

            foreach (var pair in ArrayObject) {
                if (pair.Value is TPlayer && !(pair.Value is TTurret)) AddPlayer(pair.Key);
                if (pair.Value is TLamp) {
                    ((pair.Value.GA) as GLamp).SetColor(Color.blue);
                }
                if (pair.Value is TSWitch) {
                    CurNameObjectSB = pair.Value.Properties["AssociatedObjectName"];
                    string globalCurActionSW = pair.Value.Properties["Action"];
                    // An unrecognised Action leaves CurActionSW as set by the previous switch, or
                    // actNone for the first.
                    switch (globalCurActionSW) {
                        case "TurnOn": CurActionSW = Actions.actTurnOn;
                            break;
                        case "Select": CurActionSW = Actions.actSelect;
                            break;
                        case "Use": CurActionSW = Actions.actUse;
                            break;
                    }
                    ((pair.Value.GA) as GSwitch).SetMaterial(ArrayObject[CurNameObjectSB].Type, CurActionSW);
                    // The switch and its associated object each get a DirectionObject built from
                    // the other's position, with components in y, z, x order.
                    pair.Value.GA.DirectionObject = new Vector3(ArrayObject[CurNameObjectSB].CurPosition.y, ArrayObject[CurNameObjectSB].CurPosition.z, ArrayObject[CurNameObjectSB].CurPosition.x);
                    ArrayObject[CurNameObjectSB].GA.DirectionObject = new Vector3(pair.Value.CurPosition.y, pair.Value.CurPosition.z, pair.Value.CurPosition.x);
                    // A switch targeting a turret keeps its own colour.
                    if (!(ArrayObject[CurNameObjectSB] is TTurret)) ((pair.Value.GA) as GSwitch).SetColor(ArrayObject[CurNameObjectSB].GA.BasicColor);
                }
                if (pair.Value is TTeleport) {
                    // The partner teleport must be in ArrayObject and must already have its
                    // BasicColor from the first pass.
                    string Index = ((pair.Value) as TTeleport).GetIndexTeleport();
                    ((pair.Value.GA) as GTeleport).Initial(ArrayObject[Index].GA.BasicColor);
                    pair.Value.GA.DirectionObject = new Vector3(ArrayObject[Index].CurPosition.y, ArrayObject[Index].CurPosition.z, ArrayObject[Index].CurPosition.x);
                    ArrayObject[Index].GA.DirectionObject = new Vector3(pair.Value.CurPosition.y, pair.Value.CurPosition.z, pair.Value.CurPosition.x);
                }
            }
            // Turrets are excluded, so SostInterface sees only the other players, in
            // CurrentPlayers order.
            List<string> NamePlayers = new List<string>();
            foreach (string NP in CurrentPlayers) {
                if (!(ArrayObject[NP] is TTurret)) NamePlayers.Add(NP);
            }
            // One list per non-turret player, since SostInterface indexes NumberMaxCell by player
            // position.
            List<List<int>> NumberMaxCell = new List<List<int>>();
            for (int i = 0; i < NamePlayers.Count; i++) {
                NumberMaxCell.Add(new List<int>());
            }
            List<List<int>> AccessCommand = new List<List<int>>();
            // For each player, collects the command numbers whose AccessCommand flag is true. For
            // example, flags [T,F,T,T,F] give [0,2,3]. Every value from 0 to Count - 1 must be a
            // key in that dictionary.
            for (int i = 0; i < NamePlayers.Count; i++) {
                TPlayer CurTP = ArrayObject[NamePlayers[i]] as TPlayer;
                int LC = CurTP.AccessCommand.Count;
                List<int> CurA = new List<int>();
                for (int j = 0; j < LC; j++) {
                    if (CurTP.AccessCommand[(Commands)j] == true) {
                        CurA.Add(j);
                    }
                }
                AccessCommand.Add(CurA);
            }
            List<Sprite> AllCommands = GameObject.Find("TGame").GetComponent<Interface>().AllCommands;
            Dictionary<string, int> TempMaxCell = Pars.TempMaxCell;
            InterfaceLevel = new SostInterface(NameLevel, NamePlayers, NumberMaxCell, AccessCommand, ref AllCommands, ref ArrayObject, TempMaxCell);
        }

        /// <summary>
        /// Replaces any previous DocStaion, so earlier queued entries are discarded.
        /// </summary>
        public void LoadCountDown(Dictionary<string, int[]> ListKeyDownPlayer) {
            DStation = new DocStaion();
            foreach (KeyValuePair<string, int[]> pair in ListKeyDownPlayer) {
                DStation.AddPlayer(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Each string is handed to the Parser, which adds to CurMap and ArrayObject. The map sizes
        /// are then taken from the parser, with one more layer in z.
        /// </summary>
        public void LoadMap(string[] MasCommand) {
            foreach (string S in MasCommand) {
                Pars.AddObject(ref CurMap, ref ArrayObject, S);
            }

            CurMap.maxX = Pars.maxX;
            CurMap.maxY = Pars.maxY;
            CurMap.maxZ = Pars.maxZ + 1;
        }

        public void AddPlayer(string NameObject) {
            CurrentPlayers.Add(NameObject);
        }

        /// <summary>
        /// Returns true only when every active player's Do succeeded and DStation is empty after
        /// the tick.
        /// </summary>
        public bool Step() { // Такт по всем игрокам
            bool _CheckResult = true;
            SpentCharge = 0;
            // DStation.Pop receives the current Quant before any player acts.
            DStation.Pop(Quant, ref ArrayObject);

            TPlayer CurP;
            foreach (string CurToken in CurrentPlayers) {
                CurP = ((TPlayer)ArrayObject[CurToken]);
                if (CurP.active) {
                    if (!CurP.Do(ref CurMap, ref ArrayObject)) _CheckResult = false;
                }
                // Charge from all non-turret players counts, inactive ones included.
                if (!(CurP is TTurret)) {
                    SpentCharge += CurP.SpentCharge;
                }
            }
            Quant++;
            if (_CheckResult && DStation.Empty()) _CheckResult = true;
            else _CheckResult = false;
            // Sensors refresh only after every player has moved, so each one reads the tick's
            // final state.
            UpdateSensors();
            return _CheckResult;
        }

        public void UpdateSensors() {
            foreach (string CurToken in CurrentPlayers) ((TPlayer)ArrayObject[CurToken]).UpdateSenors(ref CurMap, ref ArrayObject);
        }

        /// <summary>
        /// Evaluates each condition in IfWin on its own and returns true only if all are true. An
        /// empty IfWin, or any condition without a case, yields false.
        /// </summary>
        public bool WinCheck() {    // Проверка на победу на уровне
            bool _CheckResult = false;
            List<bool> Results = new List<bool>();
            foreach (VictoryConditions CurVC in IfWin) {

                _CheckResult = false;
                switch (CurVC) {
                    case VictoryConditions.vicCollectAllResources:
                        foreach (KeyValuePair<string, TGameObject> pair in ArrayObject) {
                            if (pair.Value is TResource) {
                                // Res ends up holding the key name, not the value, so the lookup
                                // below uses whichever key the resource has.
                                string Res = "Capacity";

                                if (!pair.Value.Properties.TryGetValue("Capacity", out Res)) {
                                    Res = "Сapacity";
                                } else Res = "Capacity";

                                CurrentResource += int.Parse(pair.Value.Properties[Res]);
                            }
                        }
                        // Won only when the remaining capacity of all resources sums to 0.
                        if (CurrentResource == 0) _CheckResult = true;
                        CurrentResource = 0;
                        break;
                    case VictoryConditions.vicInPresence:
                        // Counts the non-turret players, then subtracts one for every player
                        // inside RectWin, turrets excluded. For example, with two bots in the zone
                        // and a turret outside, 2 - 2 = 0 passes.
                        int Count = 0;
                        foreach (string CurToken in CurrentPlayers) {
                            if (!(ArrayObject[CurToken] is TTurret)) Count++;
                        }
                        foreach (string CurToken in CurrentPlayers) {
                            if (!(ArrayObject[CurToken] is TTurret) && WinRectCheck(ArrayObject[CurToken].CurPosition)) Count--;
                        }
                        if (Count == 0) _CheckResult = true;
                        break;
                    case VictoryConditions.vicActiveLamp:
                        // Holds only if no lamp is active.
                        _CheckResult = true;
                        foreach (KeyValuePair<string, TGameObject> pair in ArrayObject) {
                            if ((pair.Value is TLamp) && (pair.Value.active)) _CheckResult = false;
                        }
                        break;
                }

                Results.Add(_CheckResult);
            }

            // Results is checked again because _CheckResult still holds only the last condition's
            // result.
            foreach (bool temp in Results) {
                if (temp == false) _CheckResult = false;
            }

            return _CheckResult;
        }

        /// <summary>
        /// Each axis is half-open. With RectWin.x = 3 and xh = 2, only x = 3 and x = 4 pass.
        /// </summary>
        public bool WinRectCheck(Position CurPosition) {
            bool _CheckResult = false;
            if (CurPosition.x >= RectWin.x && CurPosition.x < RectWin.x + RectWin.xh &&
                CurPosition.y >= RectWin.y && CurPosition.y < RectWin.y + RectWin.yh &&
                CurPosition.z >= RectWin.z && CurPosition.z < RectWin.z + RectWin.zh) _CheckResult = true;
            return _CheckResult;
        }

        /// <summary>
        /// Walks the map as Map[z][y][x] up to the current max sizes and skips cubes with rlfNone
        /// relief, then creates every object.
        /// </summary>
        public void BuildDraw() {
            for (int i = 0; i < CurMap.maxZ; i++) {
                for (int j = 0; j < CurMap.maxY; j++) {
                    for (int k = 0; k < CurMap.maxX; k++) {
                        if (CurMap.Map[i][j][k].CurrentRelief != Reliefs.rlfNone) {
                            CM.CreateBlock(NameLevel, CurMap.Map[i][j][k].CurPosition,
                                CurMap.Map[i][j][k].CurrentRelief,
                                CurMap.Map[i][j][k].CurMaterial, CurMap.Map[i][j][k].CurDir);
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, TGameObject> pair in ArrayObject) {
                CM.CreateObject(NameLevel, pair.Value);
                // Dictionary.Add throws on a repeated Name, so calling BuildDraw twice on the same
                // level fails here.
                NameToIndexObject.Add(pair.Value.Properties["Name"], pair.Value.IndexObject);
            }
        }

        /// <summary>
        /// Moves each object's name from the cube at its CurPosition to the cube at its
        /// StartPosition before ResetObject runs, so the removal uses the position the object had
        /// during play. WinResources and DStation are left as they are.
        /// </summary>
        public void ResetMap() {
            Quant = 1;
            SpentCharge = 0;
            foreach (KeyValuePair<string, TGameObject> pair in ArrayObject) {
                CurMap.Map[pair.Value.CurPosition.z][pair.Value.CurPosition.y][pair.Value.CurPosition.x].
                    DelObject(pair.Value.Properties["Name"]);
                CurMap.Map[pair.Value.StartPosition.z][pair.Value.StartPosition.y][pair.Value.StartPosition.x].
                    AddObject(pair.Value.Properties["Name"]);
                pair.Value.ResetObject();
            }
            CurrentResource = 0;
        }
        /// <summary>
        /// Returns null for SNone. NamePlayer must name a TPlayer whose ListSensors contains
        /// TypeSensor.
        /// </summary>
        public Dictionary<string, string> GetValueSensorsPlayer(string NamePlayer, TypeSensors TypeSensor) {
            Dictionary<string, string> Result = null;
            TPlayer CurPlayer = (ArrayObject[NamePlayer] as TPlayer);
            if (TypeSensor != TypeSensors.SNone) {
                Result = CurPlayer.ListSensors[TypeSensor].ShowResult();
            }
            return Result;
        }
    }
}
