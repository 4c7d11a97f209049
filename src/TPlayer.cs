/*
 * Command-driven players: each Do call takes the next command from the Carriage, drops it unless
 * AccessCommand allows it, parses the per-command energy costs from the string Properties, pays
 * charge and then updates the map, Properties and the visual adapter GA, cast with as to GScout or
 * GTurret. TScout moves relative to its facing, turns, tilts and can hack a player in the cell
 * ahead through the scene's "TGame" object. TTurret turns and fires along its facing until
 * GoPosition fails or a rlfCube cell is met. Initial must run before Do, because it fills
 * Properties, AccessCommand and the sensors.
 */
using UnityEngine;
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using GalbeVia;
// +++
// Работа с игроками ботами.
// ---


public abstract class TPlayer : TGameObject
{
    // Отвечает за транспорт (условно).
    public Carriage TransPlayer;

    // 0 - Средство закончило обработку команд.
    public int Countdown;
    /// <summary>
    /// Reload value for Countdown: SetCountDown stores it and ResetCountDown copies it into
    /// Countdown; Do deactivates the object when Countdown reads 0.
    /// </summary>
    public int RCountDown;
    
    // Затраченное заряды.
    public float SpentCharge;

    /// <summary>
    /// Constructors fill it with false for every Commands value so lookups in Do never miss a key;
    /// Initial then sets true for each code listed in "AccessCommands".
    /// </summary>
    public Dictionary<Commands, bool> AccessCommand;
    public Dictionary<TypeSensors, Sensor> ListSensors;
    

    /// <summary>
    /// Subclasses pull one command per call from TransPlayer through GetCommand and return true
    /// only when it yields cmdNone.
    /// </summary>
    public abstract bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject);
    public abstract void Damage(int _Damage);



    /// <summary>
    /// Builds a fresh dictionary on each call, so calling it again replaces the five sensors
    /// instead of throwing on duplicate keys; the two SAtribute sensors receive the property names
    /// "HP" and "Charge".
    /// </summary>
    public void InitialSensors()
    {
        ListSensors = new Dictionary<TypeSensors, Sensor>();
        ListSensors.Add(TypeSensors.SCompas, new SCompas());
        ListSensors.Add(TypeSensors.SRangeFinder, new SRangeFinder());
        ListSensors.Add(TypeSensors.SRelativelyRangeFinder, new SRelativelyRangeFinder());
        ListSensors.Add(TypeSensors.SAtributeHealth, new SAtribute("HP"));
        ListSensors.Add(TypeSensors.SAtributeEnergy, new SAtribute("Charge"));
    }
    // -- -- -- -- --
    // Задание RCD.
    // Пол-ть - RCD.

    public void SetCountDown(int RCD)
    {
        // Only stores the value; it takes effect when ResetCountDown is called.
        RCountDown = RCD;
    }

    /// <summary>
    /// Until SetCountDown has run, RCountDown is 0, so this sets Countdown to 0 and Do deactivates
    /// the object after its next handled command.
    /// </summary>
    public void ResetCountDown()
    {
        Countdown = RCountDown;
    }

    // Сброс параметров (общий).
    public override void ResetObject()
    {
        // Restores position and properties from the start copies, rewinds the carriage and zeroes
        // SpentCharge; unlike the TScout and TTurret overrides it leaves active and GA untouched.
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        TransPlayer.ResetPosition(true);
        SpentCharge = 0;
    }

    // Проверка ячейки на то, что туда можно перейти.
    public bool CheckOutObjectCube(ref TCube CurCube, ref Dictionary<string, TGameObject> ArrayObject)
    {
        // Starts true so an empty cell is enterable; any TPlayer, even an inactive one, or any
        // active TBarrier makes it false. Example: a cell holding only an inactive barrier returns
        // true.
        bool Result = true;
        foreach (string s in CurCube.MasNamebject)
        {
            if ((ArrayObject[s] is TPlayer)||(ArrayObject[s] is TBarrier && ArrayObject[s].active))
            {
                Result = false;
            }
        }
        return Result;
    }

    /// <summary>
    /// Passes the command string to the carriage's Initial; Do later reads commands from the
    /// carriage one per call.
    /// </summary>
    public void NewCommand(string Com)
    {
        TransPlayer.Initial(Com);
    }

    // Действие объекта.
    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject)
    {

    }

    /// <summary>
    /// Refreshes every sensor with the shared map and object table, identifying this player by
    /// Properties["Name"], which the property set given to Initial must contain.
    /// </summary>
    public void UpdateSenors(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
    {
        foreach(KeyValuePair<TypeSensors,Sensor> KV in ListSensors)
        {
            KV.Value.Update(ref ArrayObject, ref Map, Properties["Name"]);
        }
    }
}


/// <summary>
/// Mobile player that moves, turns, tilts up and down and hacks, paying charge for each command and
/// adding it to SpentCharge; it starts inactive.
/// </summary>
public class TScout : TPlayer
{
    public TScout(Carriage _Trans, Position _CurPostion, int _Index) : base()
    {
        Type = TypeGameObject.tgoScout;
        // Without a carriage it gets a new Carriage(0), so Do can always call GetCommand.
        if (_Trans == null)
        {
            TransPlayer = new Carriage(0);
        }
        else TransPlayer = _Trans;

        StartPosition = _CurPostion;

        CurPosition = StartPosition;

        IndexObject = _Index;

        // The scout stays inactive until SetActive is called; ResetObject makes it inactive again.
        active = false;

        // Empty until Initial replaces it; Do and ResetObject need Initial to have run.
        Properties = new Dictionary<string, string>();
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int n in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)n, false);
        }

        // Large starting value, so the Countdown == 0 check in Do does not fire until something
        // lowers it.
        Countdown = 1000000;
    }

    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        string s;
        // A missing HP defaults to "100" and a missing MaxHP to the HP value, e.g. {"HP":"60"}
        // gains MaxHP "60"; the keys go into the caller's dictionary itself, which then also
        // becomes StartProperties.
        if (!PropertiesString.TryGetValue("HP", out s)) PropertiesString.Add("HP", "100");
        if (!PropertiesString.TryGetValue("MaxHP", out s)) PropertiesString.Add("MaxHP", PropertiesString["HP"]);

        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);

        // "AccessCommands" must exist and hold comma-separated Commands codes such as "1,4"; an
        // empty entry or a non-number makes int.Parse throw, and a code outside the enum is added
        // as a new key.
        foreach(string s1 in Properties["AccessCommands"].Split(','))
        {
            AccessCommand[(Commands)int.Parse(s1)] = true;
        }

        InitialSensors();
    }

    /// <summary>
    /// Subtracts from the parsed "HP" and stores the result back as text; at 0 or below HP is
    /// clamped to 0 and the scout deactivated. Example: HP "30" and damage 50 give "0" and active
    /// false; no MaxHP cap is applied.
    /// </summary>
    public override void Damage(int _Damage)
    {
        int CurrentHP = int.Parse(Properties["HP"]);
        CurrentHP -= _Damage;
        if (CurrentHP <= 0)
        {
            CurrentHP = 0;
            active = false;
        }

        Properties["HP"] = CurrentHP.ToString();
    }

    // Сброс параметров.
    public override void ResetObject()
    {
        // Properties must be restored before GA.GResetLevel reads "Direction", so the adapter gets
        // the starting facing rather than the current one.
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
        TransPlayer.ResetPosition(true);
        GA.GResetLevel(StartPosition, (Directions)int.Parse(Properties["Direction"]));
        active = false;
        SpentCharge = 0;
    }

    /// <summary>
    /// Turns a move relative to the scout's facing into the absolute move command used by
    /// TMap.GoPosition. Example: facing dirEast, cmdMoveLeft becomes cmdMoveForward; any other
    /// command, or a facing outside the four cases, yields cmdMoveForward.
    /// </summary>
    public Commands ToMoveForward(Commands ComLocal)
    {
        string s1 = Properties["Direction"];
        Directions Direct = (Directions)(int.Parse(s1));

        Commands RC = Commands.cmdMoveForward;

        switch (Direct)
        {
            case Directions.dirNorth:
                {
                    switch (ComLocal)
                    {
                        case Commands.cmdMoveForward: RC = Commands.cmdMoveForward; break;
                        case Commands.cmdMoveBackward: RC = Commands.cmdMoveBackward; break;
                        case Commands.cmdMoveLeft: RC = Commands.cmdMoveLeft; break;
                        case Commands.cmdMoveRight: RC = Commands.cmdMoveRight; break;
                    }
                    break;
                }
            case Directions.dirEast:
                {
                    switch (ComLocal)
                    {
                        case Commands.cmdMoveForward: RC = Commands.cmdMoveRight; break;
                        case Commands.cmdMoveBackward: RC = Commands.cmdMoveLeft; break;
                        case Commands.cmdMoveLeft: RC = Commands.cmdMoveForward; break;
                        case Commands.cmdMoveRight: RC = Commands.cmdMoveBackward; break;
                    }
                    break;
                }
            case Directions.dirSouth:
                {
                    switch (ComLocal)
                    {
                        case Commands.cmdMoveForward: RC = Commands.cmdMoveBackward; break;
                        case Commands.cmdMoveBackward: RC = Commands.cmdMoveForward; break;
                        case Commands.cmdMoveLeft: RC = Commands.cmdMoveRight; break;
                        case Commands.cmdMoveRight: RC = Commands.cmdMoveLeft; break;
                    }
                    break;
                }
            case Directions.dirWest:
                {
                    switch (ComLocal)
                    {
                        case Commands.cmdMoveForward: RC = Commands.cmdMoveLeft; break;
                        case Commands.cmdMoveBackward: RC = Commands.cmdMoveRight; break;
                        case Commands.cmdMoveLeft: RC = Commands.cmdMoveBackward; break;
                        case Commands.cmdMoveRight: RC = Commands.cmdMoveForward; break;
                    }
                    break;
                }
        }

        return RC;
    }

    /// <summary>
    /// Runs one command: returns true only when the carriage yields cmdNone and false otherwise,
    /// including for disallowed commands, which are dropped without spending charge.
    /// </summary>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
    {
        Commands LocalCommand = TransPlayer.GetCommand();
        if (LocalCommand == Commands.cmdNone) return true;

        if (!AccessCommand[LocalCommand]) return false;

        TCube ReturnCube;

        // State is parsed from the string properties on every call, so "Charge", "MaxCharge",
        // "CommandEnergyCosts" and "Direction" must all exist and be numeric.
        int CurrentCharge = int.Parse(Properties["Charge"]);
        int MaxCharge = int.Parse(Properties["MaxCharge"]);
        string[] CommandEnergyCosts = Properties["CommandEnergyCosts"].Split(',');
        Directions Direct = (Directions)( int.Parse (Properties["Direction"]));

        // Cost table built from comma-separated pairs of the form code=cost, e.g. "3=2"; a
        // repeated code makes Add throw, and an allowed command with no pair throws when its cost
        // is looked up below.
        Dictionary<Commands, int> LocalCC = new Dictionary<Commands, int>();
        string[] s2 = null;
        foreach(string s1 in CommandEnergyCosts)
        {
            s2 = s1.Split('=');
            LocalCC.Add((Commands)int.Parse (s2[0]), int.Parse(s2[1]));
        }

        string s;
        int CurDirv = 0;
        // A missing "DirVertical" is treated as 0 and written back, so later calls find it.
        if (Properties.TryGetValue("DirVertical", out s)) CurDirv = int.Parse(s);
        else Properties["DirVertical"] = "0";

        Interface LInterface;
        GeneratorWord Gener;

        switch (LocalCommand)
        {
            case Commands.cmdMoveForward:
                {
                     // Charge and SpentCharge are paid before the move is tried, so a move blocked
                     // by the map, a relief or an occupant still costs energy. Example: charge 10
                     // and cost 3 leave 7 even if the target cell is occupied.
                     if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // ToMoveForward converts the relative command into an absolute direction
                        // for GoPosition, which returns the neighbour cell through ReturnCube.
                        if (Map.GoPosition(CurPosition, ToMoveForward(LocalCommand), out ReturnCube))
                        {
                            // Only cells with no relief can be entered.
                            if(ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Проверка на возможность перехода в данную ячейку.
                                if (CheckOutObjectCube(ref ReturnCube, ref ArrayObject))
                                {
                                    // The name leaves the old cell before CurPosition is
                                    // overwritten, since ToPositionCube(CurPosition) must still
                                    // find the old cell; the new cell then lists the name for
                                    // CheckOutObjectCube and the sensors.
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(ReturnCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = ReturnCube.CurPosition;
                                    (GA as GScout).WalkForward(CurPosition);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Не хватает энергии.
                    }
                    break;
                }
            case Commands.cmdMoveLeft:
                {                   
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // Same pay-then-try flow as the forward move; only the relative command
                        // and the GScout animation differ.
                        if (Map.GoPosition(CurPosition, ToMoveForward(LocalCommand), out ReturnCube))
                        {
                            if (ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Проверка на возможность перехода в данную ячейку.
                                if(CheckOutObjectCube(ref ReturnCube, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(ReturnCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = ReturnCube.CurPosition;
                                    (GA as GScout).WalkLeft(CurPosition);
                                }                 
                            }
                        }
                    }
                    else
                    {
                        // Не хватает энергии.
                    }
                    break;
                }
            case Commands.cmdMoveRight:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        if (Map.GoPosition(CurPosition, ToMoveForward(LocalCommand), out ReturnCube))
                        {
                            if (ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Проверка на возможность перехода в данную ячейку.
                                if (CheckOutObjectCube(ref ReturnCube, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(ReturnCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = ReturnCube.CurPosition;
                                    (GA as GScout).WalkRight(CurPosition);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Не хватает энергии.
                    }
                    break;
                }
            case Commands.cmdMoveBackward:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // Backward also goes through the facing translation, e.g. facing dirSouth
                        // it becomes the absolute forward move.
                        if (Map.GoPosition(CurPosition, ToMoveForward(LocalCommand), out ReturnCube))
                        {
                            if (ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Проверка на возможность перехода в данную ячейку.
                                if (CheckOutObjectCube(ref ReturnCube, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(ReturnCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = ReturnCube.CurPosition;
                                    (GA as GScout).WalkBack(CurPosition);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Не хватает энергии.
                    }
                    break;
                }
            case Commands.cmdMoveTop:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // Vertical moves bypass ToMoveForward, so the facing has no effect on
                        // them.
                        if (Map.GoPosition(CurPosition, Commands.cmdMoveTop, out ReturnCube))
                        {
                            if (ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Проверка на возможность перехода в данную ячейку.
                                if (CheckOutObjectCube(ref ReturnCube, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(ReturnCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = ReturnCube.CurPosition;
                                    (GA as GScout).WalkUp(CurPosition);
                                }
                            }
                        }

                    }
                    else
                    {
                        // Не хватает энергии.
                    }
                    break;
                }

            case Commands.cmdMoveBottom:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        if (Map.GoPosition(CurPosition, Commands.cmdMoveBottom, out ReturnCube))
                        {
                            if (ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                // Проверка на возможность перехода в данную ячейку.
                                if (CheckOutObjectCube(ref ReturnCube, ref ArrayObject))
                                {
                                    Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                    Map.ToPositionCube(ReturnCube.CurPosition).AddObject(Properties["Name"]);
                                    CurPosition = ReturnCube.CurPosition;
                                    (GA as GScout).WalkDown(CurPosition);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Не хватает энергии.
                    }
                    break;
                }
            case Commands.cmdTurnLeft:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // Relies on the four directions being consecutive enum values from
                        // dirNorth to dirWest; turning left from dirNorth wraps to dirWest,
                        // otherwise the value drops by one.
                        if (Direct == Directions.dirNorth)
                        {
                            Direct = Directions.dirWest;
                        }
                        else Direct -= 1;

                        Properties["Direction"] = ((int)Direct).ToString();

                        (GA as GScout).TurnLeft(Direct);
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnRight:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // Mirror of the left turn: dirWest wraps to dirNorth, otherwise the value
                        // rises by one.
                        if (Direct == Directions.dirWest)
                        {
                            Direct = Directions.dirNorth;
                        }
                        else Direct += 1;

                        Properties["Direction"] = ((int)Direct).ToString();

                        (GA as GScout).TurnRight(Direct);
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnTop:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // DirVertical stays within -1..1; at 1 the charge is still spent but
                        // nothing changes. Example: 0 becomes 1 and the up animation runs, and a
                        // second call leaves it at 1.
                        if (CurDirv != 1)
                        {
                            CurDirv += 1;
                            Properties["DirVertical"] = CurDirv.ToString();
                            (GA as GScout).TurnUp(Direct);
                        }
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnBottom:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();

                        // The lower bound -1 mirrors the top limit; charge is spent even when the
                        // tilt is already at -1.
                        if (CurDirv != -1)
                        {
                            CurDirv -= 1;
                            Properties["DirVertical"] = CurDirv.ToString();
                            (GA as GScout).TurnDown(Direct);
                        }
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdHack:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];
                        SpentCharge += LocalCC[LocalCommand];
                        Properties["Charge"] = CurrentCharge.ToString();
                        // Targets the cell ahead by the absolute facing; the parameterless
                        // ToMoveForward gives the same result as passing cmdMoveForward.
                        if (Map.GoPosition(CurPosition, ToMoveForward(), out ReturnCube))
                        {
                            if (ReturnCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                foreach (string ObjName in ReturnCube.MasNamebject)
                                {
                                    // Any TPlayer in that cell, active or not, starts a hack: game
                                    // time and the level step stop, the scout console opens with a
                                    // new word puzzle, and the player becomes TGame.TargetObject;
                                    // with several players the last one stays the target.
                                    if (ArrayObject[ObjName] is TPlayer)
                                    {
                                        LInterface = GameObject.Find("TGame").GetComponent<Interface>();
                                        LInterface.StopTime();
                                        GameObject.Find("TGame").GetComponent<TGame>().StopStepCurrentLevel();
                                        LInterface.ShowScoutConsol();
                                        // The chained assignment stores the new generator on TGame
                                        // and keeps a local reference for filling the console
                                        // text, overlap count and attempts.
                                        Gener = GameObject.Find("TGame").GetComponent<TGame>().gener = new GeneratorWord("Sort_word_rus.txt");
                                        Gener.Generic();
                                        LInterface.SetScoutConsolText(Gener.GetString);
                                        LInterface.SetScoutAllOverlapCountText(Gener.NumberOver);
                                        LInterface.SetScoutTryCount(Gener.NumberAttempts.ToString());
                                        GameObject.Find("TGame").GetComponent<TGame>().TargetObject = ArrayObject[ObjName] as TPlayer;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
        }

        // Проверка разряжен ли аккум.

        if (CurrentCharge <= 0)
        {
            // Checked after any handled command, so a charge that lands exactly on 0 also
            // deactivates the scout, and a command it could not pay for leaves the charge
            // unchanged before this test.
            DeActive();
        }

        // Do itself never changes Countdown; it only reacts to a 0 set from outside.
        if (Countdown == 0) active = false;

        // False means a command was taken from the carriage, whether or not it had any effect.
        return false;
    }


    /// <summary>
    /// Absolute move command for straight ahead: dirNorth gives cmdMoveForward, dirEast
    /// cmdMoveRight, dirSouth cmdMoveBackward, dirWest cmdMoveLeft, and any other value
    /// cmdMoveForward.
    /// </summary>
    public Commands ToMoveForward()
    {
        string s1 = Properties["Direction"];
        Directions Direct = (Directions)(int.Parse(s1));

        Commands RC = Commands.cmdMoveForward;

        switch (Direct)
        {
            case Directions.dirNorth: {  RC = Commands.cmdMoveForward;  break;   }
            case Directions.dirEast: { RC = Commands.cmdMoveRight;break; }
            case Directions.dirSouth: {  RC = Commands.cmdMoveBackward; break;  }
            case Directions.dirWest: { RC = Commands.cmdMoveLeft; break; }
        }

        return RC;
    }
}

/// <summary>
/// Stationary player that only turns and fires along its facing; it starts active, ignores damage
/// and does not add to SpentCharge.
/// </summary>
public class TTurret : TPlayer
{
    public TTurret(Carriage _Trans, Position _CurPostion, int _Index) : base()
    {
        Type = TypeGameObject.tgoTurret;
        if (_Trans == null)
        {
            TransPlayer = new Carriage(0);
        }
        else TransPlayer = _Trans;

        StartPosition = _CurPostion;

        CurPosition = StartPosition;

        IndexObject = _Index;

        // Unlike TScout, a turret is active from construction and again after every ResetObject.
        active = true;

        AccessCommand = new Dictionary<Commands,bool>();
        foreach(int n in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)n, false);
        }

        Countdown = 1000000;
    }

    /// <summary>
    /// Hits change nothing: a turret has no HP handling, so a shot reaching it only plays the
    /// attack animation.
    /// </summary>
    public override void Damage(int _Damage)
    {
        
    }

    /// <summary>
    /// No HP defaults are added, unlike TScout; "AccessCommands" must exist in the property set.
    /// </summary>
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);

        foreach (string s1 in Properties["AccessCommands"].Split(','))
        {
            AccessCommand[(Commands)int.Parse(s1)] = true;
        }

        InitialSensors();
    }

    // Сброс параметров.
    public override void ResetObject()
    {
        // Charge returns to its start value along with Properties, GA receives the starting
        // "Direction" from the restored copy, and SpentCharge is left as it is.
        active = true;
        TransPlayer.ResetPosition(true);
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
        
        GA.GResetLevel(StartPosition, (Directions)int.Parse(Properties["Direction"]));
        
    }

    /// <summary>
    /// Turret step: like TScout.Do it returns true only for cmdNone, drops disallowed commands, and
    /// handles cmdAttack, cmdTurnLeft and cmdTurnRight.
    /// </summary>
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
    {
        Commands LocalCommand = TransPlayer.GetCommand();
        if (LocalCommand == Commands.cmdNone) return true;

        if (!AccessCommand[LocalCommand]) return false;

        TCube ReturnCube;
        TCube CubeAttackFailure = null;

        // The charge is held locally and written back once after the switch, so an unhandled
        // command stores it unchanged.
        int CurrentCharge = int.Parse(Properties["Charge"]);
        string[] CommandEnergyCosts = Properties["CommandEnergyCosts"].Split(',');
        Directions Direct = (Directions)(int.Parse(Properties["Direction"]));

        Dictionary<Commands, int> LocalCC = new Dictionary<Commands, int>();
        string[] s2 = null;
        foreach (string s1 in CommandEnergyCosts)
        {
            s2 = s1.Split('=');
            LocalCC.Add((Commands)int.Parse(s2[0]), int.Parse(s2[1]));
        }


        switch (LocalCommand)
        {
            case Commands.cmdAttack:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];

                        // Absolute step for the firing ray, the same mapping as
                        // TScout.ToMoveForward().
                        Commands ComPos = Commands.cmdNone;

                        switch (Direct)
                        {
                            case Directions.dirNorth: { ComPos = Commands.cmdMoveForward; break;}
                            case Directions.dirEast: { ComPos = Commands.cmdMoveRight; break; }
                            case Directions.dirSouth: { ComPos = Commands.cmdMoveBackward; break; }
                            case Directions.dirWest: { ComPos = Commands.cmdMoveLeft; break; }
                        }

                        // The ray starts at the turret's own cell, which is not scanned.
                        ReturnCube = Map.ToPositionCube(CurPosition);

                        // Мощность атаки.
                        int LocalPowerAttack = int.Parse(Properties["PowerAttack"]);

                        // The loop advances one cell per pass while GoPosition succeeds and stops
                        // at the first rlfCube cell without scanning it; NothingHit records a hit
                        // and LineChecked whether any cell was scanned.
                        bool NothingHit = true;
                        bool LineChecked = false;

                        // Осматриваем линию до купола!
                        while ( Map.GoPosition(ReturnCube.CurPosition, ComPos, out ReturnCube) && ReturnCube.CurrentRelief != Reliefs.rlfCube)
                        {
                            LineChecked = true;
                            foreach (string s in ReturnCube.MasNamebject)
                            {
                                // Tested before the TPlayer check because TTurret is itself a
                                // TPlayer: an active barrier or turret stops the shot with only
                                // the animation and no Damage call.
                                if ((ArrayObject[s] is TBarrier || ArrayObject[s] is TTurret) && ArrayObject[s].active)
                                {
                                    (GA as GTurret).Attack(CurPosition, ArrayObject[s].CurPosition);
                                    NothingHit = false;
                                    break;
                                }

                                // An active player takes PowerAttack damage and stops the ray;
                                // inactive objects are passed through.
                                if (ArrayObject[s] is TPlayer && ArrayObject[s].active)
                                {                                    
                                    (ArrayObject[s] as TPlayer).Damage(LocalPowerAttack);
                                    (GA as GTurret).Attack(CurPosition, ArrayObject[s].CurPosition);
                                    NothingHit = false;
                                    break;
                                    // Игрок.
                                }

                                
                            }
                            // Если атака неуспешна, то устанавливаем потенциально неуспешную клетку.
                            CubeAttackFailure = ReturnCube;

                            // CubeAttackFailure already holds this cell, so after a miss it points
                            // at the last cell scanned.
                            if (!NothingHit) break;
                        }

                        // LineChecked stays false when the first step fails or lands on rlfCube,
                        // and then no miss animation plays. Example: a turret facing the map edge
                        // spends charge but shows nothing.
                        if (NothingHit && LineChecked)
                        {
                            (GA as GTurret).Attack(CurPosition, CubeAttackFailure.CurPosition);
                        }

                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnLeft:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];

                        if (Direct == Directions.dirNorth)
                        {
                            Direct = Directions.dirWest;
                        }
                        else Direct -= 1;

                        Properties["Direction"] = ((int)Direct).ToString();

                        (GA as GTurret).TurnLeft(Direct);
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnRight:
                {
                    if (CurrentCharge >= LocalCC[LocalCommand])
                    {
                        CurrentCharge -= LocalCC[LocalCommand];

                        if (Direct == Directions.dirWest)
                        {
                            Direct = Directions.dirNorth;
                        }
                        else Direct += 1;

                        Properties["Direction"] = ((int)Direct).ToString();

                        (GA as GTurret).TurnRight(Direct);
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
        }
        // Saved after every handled command; ResetObject restores the start value.
        Properties["Charge"] = CurrentCharge.ToString();
        if (Countdown == 0) active = false;
        return false;
    }

    /// <summary>
    /// Runs a given command at once, bypassing the carriage, AccessCommand, the Countdown check and
    /// any return value, with the same costs and turns as Do.
    /// </summary>
    public void ActionCommand(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Commands CurrentCommand)
    {
        TCube ReturnCube;
        TCube CubeAttackFailure = null;

        int CurrentCharge = int.Parse(Properties["Charge"]);
        string[] CommandEnergyCosts = Properties["CommandEnergyCosts"].Split(',');
        Directions Direct = (Directions)(int.Parse(Properties["Direction"]));

        Dictionary<Commands, int> LocalCC = new Dictionary<Commands, int>();
        string[] s2 = null;
        foreach (string s1 in CommandEnergyCosts)
        {
            s2 = s1.Split('=');
            LocalCC.Add((Commands)int.Parse(s2[0]), int.Parse(s2[1]));
        }

        switch (CurrentCommand)
        {
            case Commands.cmdAttack:
                {
                    if (CurrentCharge >= LocalCC[CurrentCommand])
                    {
                        CurrentCharge -= LocalCC[CurrentCommand];

                        Commands ComPos = Commands.cmdNone;

                        switch (Direct)
                        {
                            case Directions.dirNorth: { ComPos = Commands.cmdMoveForward; break; }
                            case Directions.dirEast: { ComPos = Commands.cmdMoveRight; break; }
                            case Directions.dirSouth: { ComPos = Commands.cmdMoveBackward; break; }
                            case Directions.dirWest: { ComPos = Commands.cmdMoveLeft; break; }
                        }

                        ReturnCube = Map.ToPositionCube(CurPosition);

                        // Мощность атаки.
                        int LocalPowerAttack = int.Parse(Properties["PowerAttack"]);

                        bool NothingHit = true;

                        // Осматриваем линию до купола!
                        while (Map.GoPosition(ReturnCube.CurPosition, ComPos, out ReturnCube) && ReturnCube.CurrentRelief != Reliefs.rlfCube)
                        {
                            foreach (string s in ReturnCube.MasNamebject)
                            {
                                // Here the player test comes first, so an active turret in the
                                // line counts as a TPlayer: its empty Damage is called, the
                                // animation plays and the ray stops there.
                                if ((ArrayObject[s] is TPlayer) && ArrayObject[s].active)
                                {
                                    (ArrayObject[s] as TPlayer).Damage(LocalPowerAttack);
                                    (GA as GTurret).Attack(CurPosition, ArrayObject[s].CurPosition);
                                    NothingHit = false;
                                    break;
                                    // Игрок.
                                }

                                // An active barrier stops the shot with only the animation.
                                if((ArrayObject[s] is TBarrier) && ArrayObject[s].active)
                                {
                                    (GA as GTurret).Attack(CurPosition, ArrayObject[s].CurPosition);
                                    NothingHit = false;
                                    break;
                                }
                            }
                            // Если атака неуспешна, то устанавливаем потенциально неуспешную клетку.
                            CubeAttackFailure = ReturnCube;

                            if (!NothingHit) break;
                        }

                        // CubeAttackFailure stays null when no cell was scanned, which plays the
                        // role of LineChecked in Do.
                        if (NothingHit && CubeAttackFailure != null)
                        {
                            (GA as GTurret).Attack(CurPosition, CubeAttackFailure.CurPosition);
                        }
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnLeft:
                {
                    if (CurrentCharge >= LocalCC[CurrentCommand])
                    {
                        CurrentCharge -= LocalCC[CurrentCommand];

                        if (Direct == Directions.dirNorth)
                        {
                            Direct = Directions.dirWest;
                        }
                        else Direct -= 1;

                        Properties["Direction"] = ((int)Direct).ToString();

                        (GA as GTurret).TurnLeft(Direct);
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
            case Commands.cmdTurnRight:
                {
                    if (CurrentCharge >= LocalCC[CurrentCommand])
                    {
                        CurrentCharge -= LocalCC[CurrentCommand];

                        if (Direct == Directions.dirWest)
                        {
                            Direct = Directions.dirNorth;
                        }
                        else Direct += 1;

                        Properties["Direction"] = ((int)Direct).ToString();

                        (GA as GTurret).TurnRight(Direct);
                    }
                    else
                    {
                        // Не хватает енергии.
                    }
                    break;
                }
        }
        // Charge is saved as in Do; SpentCharge is not touched.
        Properties["Charge"] = CurrentCharge.ToString();
    }
}
