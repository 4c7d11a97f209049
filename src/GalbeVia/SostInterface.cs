/*
 * Builds and holds one level's per-player interface state from data TLevel.Initial assembles: free
 * cell counts, containers of command-sprite cells, the commands each player may pick, selection
 * and quantity entries, and which players carry resource or energy capacity. The constructor fills
 * everything in one pass. Lists such as PlayerQuants and SelectCommand are positional and line up
 * with PlayerNames, while most dictionaries are keyed by player name. IndexCurrentPlayer and
 * CurrentPlayer should change together through SetIndexPlayer so they stay consistent.
 * GetStaticPlayer and GetCostCommandPlayer read data they do not store from the TGame component
 * found in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Легенда:
// Name - какое-либо наименование; 
// namePlayer - наименование игрока; 
// NamePlayer - наименование игрока; 
// _NP - NamePlayer; 
// NP - NamePlayer; 
namespace GalbeVia {
    public class SostInterface {
        // Наименование уровня
        public string NameLevel;
        // Список имен рядом находящихся игроков
        public List<string> PlayerNames;
        // Индекс в массиве PlayerNames текущего игрока
        public int IndexCurrentPlayer;
        // Имя текущего игрока, т.е. PlayerNames[IndexCurrentPlayer]
        public String CurrentPlayer;
        // Словарь с отведенной ячейкой памяти для каждого игрока
        public Dictionary<String, int> MaxCell;
        // Список с текущими "Свободными ячейками памяти" для каждого игрока
        public List<int> FreeCellPlayers;
        // Словарь с содержимым ячеек памяти для каждого игрока.
        public Dictionary<string, List<List<Sprite>>> ContainerPlayers;
        // Словарь доступных игроку для игры команд
        public Dictionary<string, List<Sprite>> CommandSprites;
        /// <summary>
        /// One entry per player, in PlayerNames order, each starting at 0.
        /// </summary>
        public List<int> SelectCommand;
        // Список строковых значений количества команд
        public List<String> PlayerQuants;

        /// <summary>
        /// True only for players whose object type is tgoEnergyBot; set once in the constructor.
        /// </summary>
        public Dictionary<string, bool> ActiveEnergyCapacity;
        /// <summary>
        /// True only for players whose object type is tgoPicker; set once in the constructor.
        /// </summary>
        public Dictionary<string, bool> ActiveResCapacity;
        /// <summary>
        /// Maps a position in PlayerNames back to its name; SetIndexPlayer looks up CurrentPlayer
        /// through it.
        /// </summary>
        public Dictionary<int, string> IndexToName;
        /// <summary>
        /// Starts at 0 for every player.
        /// </summary>
        public Dictionary<String, int> CountFunction;

        // Разрешен доступ
        public Dictionary<string, List<int>> AccessControl;
        public List<int> CF;

        /// <summary>
        /// Preconditions: NumberMaxCell needs an entry for every player in _PN, AccessCommand may
        /// have no more entries than _PN, and ArrayObject must hold every player name. A duplicate
        /// name throws on the first Dictionary.Add.
        /// </summary>
        public SostInterface(String _NL, List<String> _PN,
            List<List<int>> NumberMaxCell,
            List<List<int>> AccessCommand,
            ref List<Sprite> _AllCommands,
            ref Dictionary<string, TGameObject> ArrayObject,
            Dictionary<string, int> TempMaxCell) {
            
                // AccessControl is copied only when TGame has one; otherwise it stays null. The
                // copy is shallow, so its lists are shared with TGame.
                if (GameObject.Find("TGame").GetComponent<TGame>().AC != null) {
                    AccessControl = new Dictionary<string, List<int>>(GameObject.Find("TGame").GetComponent<TGame>().AC);
                }  

                CountFunction = new Dictionary<string, int>();
                FreeCellPlayers = new List<int>();
                CF = new List<int>();

                // The first pair in TempMaxCell's enumeration order keeps its value and every
                // later one loses 1. For example, {A: 5, B: 5} gives [5, 4]. The list follows that
                // order, not PlayerNames.
                int i = 0;
                foreach (var pair in TempMaxCell) {
                    int value = pair.Value;
                    if (i != 0) {
                        value = value - 1;
                    }
                    
                    FreeCellPlayers.Add(value);
                    i++;
                }

                MaxCell = new Dictionary<String, int>(TempMaxCell);

                ActiveEnergyCapacity = new Dictionary<string, bool>();
                ActiveResCapacity = new Dictionary<string, bool>();
                PlayerQuants = new List<String>();
                SelectCommand = new List<int>();
                IndexToName = new Dictionary<int, string>();
                NameLevel = _NL;
                PlayerNames = _PN;
                // Throws if _PN is empty; the value is set again from IndexToName further down.
                CurrentPlayer = PlayerNames[0];

                ContainerPlayers = new Dictionary<string, List<List<Sprite>>>();
                // Each player gets one cell per entry of NumberMaxCell[j], sized by that entry.
                // For example, [3, 2] gives two cells with 3 and 2 sprites, each named "0".
                for (int j = 0; j < PlayerNames.Count; j++) {
                    CountFunction.Add(PlayerNames[j], 0);
                    IndexToName.Add(j, PlayerNames[j]);
                    List<List<Sprite>> temp = new List<List<Sprite>>();
                    for (int x = 0; x < NumberMaxCell[j].Count; x++) {
                        List<Sprite> Cell = new List<Sprite>(NumberMaxCell[j][x]);

                        for (int y = 0; y < NumberMaxCell[j][x]; y++) {
                            Sprite S = new Sprite();
                            S.name = "0";
                            Cell.Add(S);
                        }
                        temp.Add(Cell);
                    }
                    ContainerPlayers.Add(PlayerNames[j], temp);
                }
                CommandSprites = new Dictionary<string, List<Sprite>>();
                // Sprites are taken from _AllCommands by command number, so that list must be
                // indexable by every allowed Commands value. cmdBuild and cmdCell are never
                // offered.
                for (int i1 = 0; i1 < AccessCommand.Count; i1++) {
                    List<Sprite> CurList = new List<Sprite>();
                    for (int j = 0; j < AccessCommand[i1].Count; j++) {
                        if (AccessCommand[i1][j] != (int)Commands.cmdBuild && AccessCommand[i1][j] != (int)Commands.cmdCell) {
                            CurList.Add(_AllCommands[AccessCommand[i1][j]]);
                        }
                    }
                    CommandSprites.Add(PlayerNames[i1], CurList);
                }

                IndexCurrentPlayer = 0;
                CurrentPlayer = IndexToName[IndexCurrentPlayer];
                // Every player starts with quantity text "1" and selected command 0.
                for (int i1 = 0; i1 < PlayerNames.Count; i1++) {
                    PlayerQuants.Add("1");
                    SelectCommand.Add(0);
                }
                // Reads each player's type from ArrayObject; a missing name throws
                // KeyNotFoundException.
                foreach (string nm in PlayerNames) {
                    bool IsPicker = (ArrayObject[nm].Type == TypeGameObject.tgoPicker);
                    bool IsEnergyBot = (ArrayObject[nm].Type == TypeGameObject.tgoEnergyBot);
                    ActiveResCapacity.Add(nm, IsPicker);
                    ActiveEnergyCapacity.Add(nm, IsEnergyBot);
                }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that was not in TempMaxCell.
        /// </summary>
        public int getMaxCellPlayer(String NamePlayer) {
            return MaxCell[NamePlayer];
        }

        /// <summary>
        /// Returns one entry per player, keyed by name, each filled by TGame.GetStaticPlayer.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> GetStaticPlayer() {
            TGame AP = GameObject.Find("TGame").GetComponent<TGame>();
            Dictionary<string, Dictionary<string, string>> Table = new Dictionary<string, Dictionary<string, string>>();
            foreach (string playerName in PlayerNames) {
                Table.Add(playerName, AP.GetStaticPlayer(playerName));
            }
            return Table;
        }

        /// <summary>
        /// Index must be a key of IndexToName, that is 0 to PlayerNames.Count - 1.
        /// </summary>
        public void SetIndexPlayer(int Index) {
            IndexCurrentPlayer = Index;
            CurrentPlayer = IndexToName[IndexCurrentPlayer];
        }

        /// <summary>
        /// Parses the current player's "AccessCommands" property as comma-separated items and keeps
        /// the integer after '=' in each. For example, "a=2,b=x,c=5" gives [2, 5]. Non-numeric
        /// values are skipped, and an item without '=' throws IndexOutOfRangeException.
        /// </summary>
        public List<int> GetCostCommandPlayer() {
            TGame AP = GameObject.Find("TGame").GetComponent<TGame>();
            String BC = AP.GetCurrentLevel().ArrayObject[CurrentPlayer].Properties["AccessCommands"];
            List<int> Res = new List<int>();
            String[] MasCommand = BC.Split(',');
            foreach (String P in MasCommand) {
                // Reassigning MasCommand does not disturb the loop, because foreach already holds
                // the original split array.
                MasCommand = P.Split('=');
                int Value;
                if (Int32.TryParse(MasCommand[1], out Value)) {
                    Res.Add(Value);
                }
            }
            return Res;
        }
    }
}
