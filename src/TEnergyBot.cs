/*
 * Runs one command from its carriage on each Do call, paying charge from its own Charge property.
 * The commands move it over the TMap cubes, turn it, activate teleports and switches on its own
 * cube, and turn stored capacity into charge for itself or for players on the cube ahead. The
 * constructor disables every command. Initial must run before Do: it fills defaults, copies the
 * property set and enables the commands listed in AccessCommands. Numbers live as strings in
 * Properties and are parsed and written back on every call, and StartProperties keeps the values
 * that ResetObject restores.
 */
using GalbeVia;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TEnergyBot : TPlayer
{
    /********************Конструктор*********************/
    public TEnergyBot(Carriage _Trans, Position _CurPostion, int _Index)
    {
        active = false;
        Type = TypeGameObject.tgoEnergyBot;
        // A null carriage is replaced with a new Carriage(0), so TransPlayer is never null when Do
        // asks it for a command.
        if (_Trans == null)
        { TransPlayer = new Carriage(0); }
        else
        { TransPlayer = _Trans; }
        StartPosition = _CurPostion;
        CurPosition = StartPosition;
        IndexObject = _Index;
        // The bot leaves its constructor active, while ResetObject leaves it inactive.
        active = true;

        Properties = new Dictionary<string, string>();

        // Every Commands value starts disabled; Initial enables only those listed in
        // AccessCommands, and Do rejects any other command before spending charge.
        AccessCommand = new Dictionary<Commands, bool>();
        foreach (int loop_enum in Enum.GetValues(typeof(Commands)))
        {
            AccessCommand.Add((Commands)loop_enum, false);
        }
    }

    /*********Частные или скрытые функции класса*********/
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        // Defaults are added to the caller's own dictionary, because it is passed by ref and is
        // then kept as StartProperties.
        string Empty;
        if (!PropertiesString.TryGetValue("HP", out Empty))
        {
            PropertiesString.Add("HP", "100");
        }
        if (!PropertiesString.TryGetValue("MaxHP", out Empty))
        {
            // MaxHP defaults to the HP value: a set with only HP 80 gets MaxHP 80, and a set with
            // neither key gets 100 for both.
            PropertiesString.Add("MaxHP", PropertiesString["HP"]);
        }
        if(!PropertiesString.TryGetValue("MaxCurrentСapacity", out Empty))
        {
            // The capacity maximum defaults to the starting capacity; if the capacity key itself
            // is absent, this lookup throws KeyNotFoundException.
            PropertiesString.Add("MaxCurrentСapacity", PropertiesString["CurrentСapacity"]);
        }

        // StartProperties refers to the dictionary the caller passed, while Properties is a
        // separate copy, so play only changes Properties and ResetObject can rebuild it.
        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);

        // AccessCommands is a comma-separated list of Commands integers; "2,5" enables (Commands)2
        // and (Commands)5, and a non-numeric entry makes int.Parse throw.
        string[] masCommandAccess = Properties["AccessCommands"].Split(',');
        for (int loop_command = 0; loop_command < masCommandAccess.Length; loop_command++)
        {
            AccessCommand[(Commands)int.Parse(masCommandAccess[loop_command])] = true;
        }
        // InitialSensors runs before the capacity sensor is added; Add throws if a SAtributePick
        // sensor is already present.
        InitialSensors();
        ListSensors.Add(TypeSensors.SAtributePick, new SAtribute("CurrentСapacity"));
        
    }

    public override void Damage(int _Damage)
    {
        // HP is clamped at 0 and the bot is deactivated: HP 30 with damage 45 gives -15, which is
        // stored as 0.
        int HP = int.Parse(Properties["HP"]);
        HP -= _Damage;
        if (HP <= 0)
        {
            HP = 0;
            active = false;
        }
        Properties["HP"] = HP.ToString();
    }
    /// <summary>
    /// Turns the facing into the absolute move command that GoPosition takes: North gives
    /// cmdMoveForward, East cmdMoveRight, South cmdMoveBackward, West cmdMoveLeft, and any other
    /// value keeps cmdMoveForward.
    /// </summary>
    public Commands ToMoveForward()
    {
        string cur_Direction = Properties["Direction"];
        Directions cur_Dir = (Directions)(int.Parse(cur_Direction));
        Commands cur_Move = Commands.cmdMoveForward;
        switch (cur_Dir)
        {
            case Directions.dirNorth:
                 cur_Move = Commands.cmdMoveForward;
                break;
            case Directions.dirEast:
                   cur_Move = Commands.cmdMoveRight;
                break;
            case Directions.dirSouth:
                  cur_Move = Commands.cmdMoveBackward;
                break;
            case Directions.dirWest:
                  cur_Move = Commands.cmdMoveLeft;
                break;
        }
        return cur_Move;
    }
    public override void ResetObject()
    {
        // Direction for GResetLevel is read from the rebuilt copy, so it is the starting direction
        // and not the last one; swapping these lines would change that.
        Properties = new Dictionary<string, string>(StartProperties);
        CurPosition = new Position(StartPosition);
        TransPlayer.ResetPosition(true);
        GA.GResetLevel(StartPosition, (Directions)(int.Parse(Properties["Direction"])));
        active = false;
        SpentCharge = 0;
    }

    /********************Публичные функции класса*********************/
    public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject>ArrayObject)
    {
        // Only cmdNone returns true; a disabled, unaffordable, blocked or executed command returns
        // false.
        Commands Command = TransPlayer.GetCommand();
        if (Command == Commands.cmdNone)
        {
            return true;
        }
        if (!AccessCommand[Command])
        { return false; }

        Position newPosition;
        TCube curCube;
        int cur_Charge = int.Parse(Properties["Charge"]);
        int maxCharge = int.Parse(Properties["MaxCharge"]);
        // Costs are parsed on every call from pairs such as "1=5,3=2", giving Cost[(Commands)1] =
        // 5; a repeated number makes Add throw, and an enabled command with no pair throws at
        // Cost[Command].
        string[] CommandCost = Properties["CommandEnergyCosts"].Split(',');
        Directions cur_Dir = (Directions)(int.Parse(Properties["Direction"]));
        Dictionary<Commands, int> Cost = new Dictionary<Commands, int>();
        string[] ss = null;
        foreach (string s in CommandCost)
        {
            ss = s.Split('=');
            Cost.Add((Commands)(int.Parse(ss[0])), int.Parse(ss[1]));
        }
        
        int oCharge = 0;
        int oMaxCharge = 0;
        TPlayer oPlayer=null;
        // The stored capacity is the reserve that cmdRecharge and cmdSelfRecharge turn into
        // charge.
        int CurCurrentCapacity = int.Parse(Properties["CurrentСapacity"]);
        int countCharge = 0;

        switch (Command)
        {
            case Commands.cmdMoveForward:
                {
                    // Charge is taken and SpentCharge raised before the map checks, so a blocked
                    // step still costs its energy.
                    if (cur_Charge >= Cost[Command])
                    {
                        cur_Charge -= Cost[Command];
                        SpentCharge += Cost[Command];
                        Properties["Charge"] = cur_Charge.ToString();
                        // A step needs the target inside the map with rlfNone relief,
                        // CheckOutObjectCube passing and rlfCube relief below; short-circuit &&
                        // keeps curCube unread when GoPosition fails.
                        if (Map.GoPosition(CurPosition, ToMoveForward(), out curCube)&&curCube.CurrentRelief==Reliefs.rlfNone&&CheckOutObjectCube(ref curCube, ref ArrayObject)
                            &&(Map.ToPositionCube(curCube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube))
                        {
                            // The name moves from the old cube's list to the new cube's list
                            // before CurPosition changes, keeping the map lists and the bot's
                            // position in step.
                            Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                            Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                            CurPosition = curCube.CurPosition;
                            (GA as GEnergyBot).Walk(CurPosition);
                        }
                    }
                    else
                    { }
                    break;
                }
            case Commands.cmdTurnLeft:
                {
                    if (cur_Charge >= Cost[Command])
                    {
                        cur_Charge -= Cost[Command];
                        SpentCharge += Cost[Command];
                        Properties["Charge"] = cur_Charge.ToString();
                        // A left turn wraps North to West and otherwise lowers the value by one,
                        // so East becomes North; this relies on the four directions being
                        // consecutive values from North to West.
                        if (cur_Dir == Directions.dirNorth)
                        {
                            cur_Dir = Directions.dirWest;
                        }
                        else
                        {
                            cur_Dir = (Directions)((int)cur_Dir - 1);
                        }
                        Properties["Direction"] = ((int)cur_Dir).ToString();
                        (GA as GEnergyBot).TurnLeft(cur_Dir);
                    }
                    else
                    {}
                    break;

                }
            case Commands.cmdTurnRight:
                {
                    if (cur_Charge >= Cost[Command])
                    {
                        cur_Charge -= Cost[Command];
                        SpentCharge += Cost[Command];
                        Properties["Charge"] = cur_Charge.ToString();
                        // A right turn wraps West to North and otherwise raises the value by one,
                        // so North becomes East.
                        if (cur_Dir == Directions.dirWest)
                        {
                            cur_Dir = Directions.dirNorth;
                        }
                        else
                        {
                            cur_Dir = (Directions)((int)cur_Dir + 1);
                        }
                        Properties["Direction"] = ((int)cur_Dir).ToString();
                        (GA as GEnergyBot).TurnRight(cur_Dir);
                    }
                    else
                    { }
                    break;
                }
            case Commands.cmdActivate:
                {
                    if (cur_Charge >= Cost[Command])
                    {
                        cur_Charge -= Cost[Command];
                        SpentCharge += Cost[Command];
                        Properties["Charge"] = cur_Charge.ToString();
                        // Passing cmdNone asks GoPosition for the cube the bot stands on, not a
                        // neighbour.
                        if (Map.GoPosition(CurPosition, Commands.cmdNone, out curCube))
                        {
                            foreach (string s in curCube.MasNamebject)
                            {
                                if (ArrayObject[s].Type == TypeGameObject.tgoTeleport)
                                {
                                    TTeleport cur_Teleport = ArrayObject[s] as TTeleport;
                                    // The destination is the position of the object whose key
                                    // GetIndexTeleport returns.
                                    newPosition = ArrayObject[cur_Teleport.GetIndexTeleport()].CurPosition;
                                    curCube = Map.ToPositionCube(newPosition);
                                    if (CheckOutObjectCube(ref curCube, ref ArrayObject))// Проверка занятости телепорта
                                    {
                                        Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                        curCube.AddObject(Properties["Name"]);
                                        CurPosition = newPosition;
                                        (GA as GEnergyBot).Teleport(CurPosition);
                                    }
                                    // The scan stops at the first teleport, whether or not the bot
                                    // moved, so objects listed after it are not activated;
                                    // switches listed before it have already been applied.
                                    break;
                                }
                                if (ArrayObject[s].Type == TypeGameObject.tgoSwitch)
                                {
                                    TSWitch cur_SWitch = (ArrayObject[s] as TSWitch);
                                    cur_SWitch.ApplySwitch(ref Map, ref ArrayObject);
                                }
                            }
                        }
                    }
                    else
                    { }
                    break;
                }
            case Commands.cmdRecharge:
                {
                    if (cur_Charge >= Cost[Command])
                    {
                        cur_Charge -= Cost[Command];
                        SpentCharge += Cost[Command];
                        Properties["Charge"] = cur_Charge.ToString();
                        // Recharge uses the cube ahead and needs only rlfNone relief there, with
                        // no floor or CheckOutObjectCube test.
                        if (Map.GoPosition(CurPosition, ToMoveForward(), out curCube)&&curCube.CurrentRelief==Reliefs.rlfNone)
                        {
                            foreach (string s in curCube.MasNamebject)
                            {
                                // Every active player on that cube is served in turn from the same
                                // shrinking capacity.
                                if (ArrayObject[s] is TPlayer && ArrayObject[s].active)
                                {
                                    oPlayer = ArrayObject[s] as TPlayer;
                                    oCharge = int.Parse(oPlayer.Properties["Charge"]);
                                    oMaxCharge = int.Parse(oPlayer.Properties["MaxCharge"]);
                                    // If only one side is zero, for example no capacity left or
                                    // the other player already full, the block still runs and
                                    // moves zero charge.
                                    if (CurCurrentCapacity != 0 || oCharge != oMaxCharge)
                                    {
                                        // The transfer is the other player's missing charge,
                                        // capped by stored capacity: with capacity 30 and the
                                        // other at 40 of 100, the need is 60, capped to 30, so the
                                        // other reaches 70 and capacity drops to 0.
                                        countCharge = oMaxCharge - oCharge;
                                        if (countCharge > CurCurrentCapacity)
                                        {
                                            countCharge = CurCurrentCapacity;
                                        }
                                        oCharge += countCharge;
                                        oPlayer.Properties["Charge"] = oCharge.ToString();
                                        CurCurrentCapacity -= countCharge;
                                        Properties["CurrentСapacity"] = CurCurrentCapacity.ToString();
                                        (GA as GEnergyBot).Charge();
                                    }
                                }
                            }
                        }
                    }
                    else
                    { }
                    break;
                }
            case Commands.cmdSelfRecharge:
                {
                    if (cur_Charge >= Cost[Command])
                    {
                        cur_Charge -= Cost[Command];
                        SpentCharge += Cost[Command];
                        Properties["Charge"] = cur_Charge.ToString();
                        // The cost is paid first, so the refill starts from the reduced charge:
                        // charge 50, cost 5, max 100 and capacity 20 give 45, a need of 55 capped
                        // to 20, and a result of 65 with capacity 0.
                        if (CurCurrentCapacity != 0||cur_Charge!=maxCharge)
                        {
                            countCharge = maxCharge - cur_Charge;
                            if (countCharge > CurCurrentCapacity)
                            {
                                countCharge = CurCurrentCapacity;
                            }
                            cur_Charge += countCharge;
                            Properties["Charge"] = cur_Charge.ToString();
                            CurCurrentCapacity -= countCharge;
                            Properties["CurrentСapacity"] = CurCurrentCapacity.ToString();
                            (GA as GEnergyBot).ChargeSelf();
                        }
                        else
                        { }
                    }
                    else
                    { }
                    break;
                }
            default:
                { break; }
        }
        // Charge at or below zero after any command calls DeActive; cmdRecharge only takes the
        // command cost from this bot's own charge.
        if (cur_Charge <= 0)
        {
            DeActive();
        }
        // Countdown drops once for every command that gets past the cmdNone and access checks, and
        // the bot goes inactive when it reaches exactly zero.
        Countdown--;
        if(Countdown == 0)
        {
            active = false;
        }

        return false;
    }
}
