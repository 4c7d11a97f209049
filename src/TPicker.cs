/*
 * Runs one carriage command on each Do call for a carrier. It moves in four absolute directions,
 * picks resource amounts from its own cube into a carried store, and uses teleports. Every command
 * costs its base cost plus CostOneResorce for each carried unit, so a loaded picker pays more to
 * act. Initial works out which spelling of the capacity keys the property set uses and stores the
 * chosen names in fields that Do reads. The constructor leaves the object inactive with all
 * commands disabled; ResetObject restores the starting properties and position.
 */
using GalbeVia;
using System;
using System.Collections.Generic;
using UnityEngine;

    public class TPicker : TPlayer
    {
        /********************Конструктор*********************/
        public TPicker(Carriage _Trans, Position _CurPostion, int _Index)
        {
            active = false;
            Type = TypeGameObject.tgoPicker;
            if (_Trans == null)
            { TransPlayer = new Carriage(0); }
            else
            { TransPlayer = _Trans; }
            StartPosition = _CurPostion;
            CurPosition = StartPosition;
            IndexObject = _Index;
            active = false;

            AccessCommand = new Dictionary<Commands, bool>();
            foreach (int loop_enum in Enum.GetValues(typeof(Commands)))
            {
                AccessCommand.Add((Commands)loop_enum, false);
            }
            // Countdown starts at 1000000; this class's Do reads it but never lowers it.
            Countdown = 1000000;
        }

        /*********Частные или скрытые функции класса*********/
        public string CurrentCapacityRealSTR;
        /// <summary>
        /// These hold the key names chosen by Initial for the current and maximum carried amount,
        /// so Do works with either spelling of the keys.
        /// </summary>
        public string MaxCurrentCapacityRealSTR;
        /// <summary>
        /// cmdPick resets this for each resource to the key that resource uses.
        /// </summary>
        public string CapacityReal;
        /// <summary>
        /// Receives the unused TryGetValue output in the key-spelling checks.
        /// </summary>
        private string empty;
        
    public override void Initial(ref Dictionary<string, string>PropertiesString)
        {
            string Empty;
            // HP defaults to 100 and MaxHP to HP, both added to the caller's dictionary, which
            // becomes StartProperties while Properties gets a copy.
            if (!PropertiesString.TryGetValue("HP", out Empty))
            {
                PropertiesString.Add("HP", "100");
            }
            if (!PropertiesString.TryGetValue("MaxHP", out Empty))
            {
                PropertiesString.Add("MaxHP", PropertiesString["HP"]);
            }

            StartProperties = PropertiesString;
            Properties = new Dictionary<string, string>(StartProperties);

            string[] masCommandAccess = Properties["AccessCommands"].Split(',');
            for (int loop_command = 0; loop_command < masCommandAccess.Length; loop_command++)
            {
                AccessCommand[(Commands)int.Parse(masCommandAccess[loop_command])] = true;
            }
            InitialSensors();
            CurrentCapacityRealSTR = "CurrentCapacity";
            // If "CurrentCapacity" is absent, the other spelling is chosen without checking that
            // it exists, so a property set with neither key makes Do's lookup throw.
            if (!Properties.TryGetValue("CurrentCapacity", out empty))
            {
                CurrentCapacityRealSTR = "CurrentСapacity";
            }
            else
            {
                CurrentCapacityRealSTR = "CurrentCapacity";
            }

            MaxCurrentCapacityRealSTR = "MaxCurrentCapacity";
            // The maximum carried amount is resolved the same way; only cmdPick reads it.
            if (!Properties.TryGetValue("MaxCurrentCapacity", out empty))
            {
                MaxCurrentCapacityRealSTR = "MaxCurrentСapacity";
            }
            else
            {
                MaxCurrentCapacityRealSTR = "MaxCurrentCapacity";
            }
            // The sensor is built with the resolved key, so it watches the same property that Do
            // updates.
            ListSensors.Add(TypeSensors.SAtributePick, new SAtribute(CurrentCapacityRealSTR));
        }

        public override void Damage(int _Damage)
        {
            // HP is floored at 0; at zero the picker is deactivated and Dying is called on GA.
            int HP = int.Parse(Properties["HP"]);
            HP -= _Damage;
            if (HP <= 0)
            {
                HP = 0;
                active = false;
                (GA as GPiker).Dying();
            }
            Properties["HP"] = HP.ToString();
        }
        public override void ResetObject()
        {
            TransPlayer.ResetPosition(true);
            Properties = new Dictionary<string, string>(StartProperties);
            CurPosition = new Position(StartPosition);
            // Properties is rebuilt before this line, so the Direction passed to GResetLevel is
            // the starting one.
            GA.GResetLevel(StartPosition, (Directions)(int.Parse(Properties["Direction"])));
            active = false;
            SpentCharge = 0;
        }

        /********************Публичные функции класса*********************/
        public override bool Do(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
        {
            // Returns true only when the carriage yields cmdNone; every other path returns false.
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
            int CurCurrentCapacity = int.Parse(Properties[CurrentCapacityRealSTR]);
            // Cost pairs such as "1=5,3=2" are parsed on every call; a repeated number makes Add
            // throw, and an enabled command with no pair throws at Cost[Command].
            string[] CommandCost = Properties["CommandEnergyCosts"].Split(',');
            Dictionary<Commands, int> Cost = new Dictionary<Commands, int>();
            string[] ss = null;
            foreach (string s in CommandCost)
            {
                ss = s.Split('=');
                Cost.Add((Commands)(int.Parse(ss[0])), int.Parse(ss[1]));
            }
            // The load surcharge applies to every command: base cost 2, carrying 3 and
            // CostOneResorce 4 cost 2 + 3*4 = 14 charge.
            int costOneResorce = int.Parse(Properties["CostOneResorce"]);
            switch (Command)
            {
                case Commands.cmdMoveForward:
                    {
                        // Charge must cover the base cost plus the surcharge, and the total is
                        // spent before the map check, so a blocked step still costs it.
                        if (cur_Charge >= Cost[Command]+(CurCurrentCapacity*costOneResorce))
                        {
                            cur_Charge -= (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            SpentCharge += (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            Properties["Charge"] = cur_Charge.ToString();
                            // Moves pass absolute commands straight to GoPosition with no facing.
                            // The target must exist, have rlfCube relief below, pass
                            // CheckOutObjectCube and have rlfNone relief; the Bottom() test runs
                            // only after GoPosition has succeeded.
                            if (Map.GoPosition(CurPosition, Commands.cmdMoveForward, out curCube)
                                && (Map.ToPositionCube(curCube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
                                && CheckOutObjectCube(ref curCube, ref ArrayObject) && curCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = curCube.CurPosition;
                                (GA as GPiker).WalkForward(CurPosition);
                            }
                        }
                        else
                        { }
                        break;
                    }
                case Commands.cmdMoveLeft:
                    {
                        if (cur_Charge >= Cost[Command] + (CurCurrentCapacity * costOneResorce))
                        {
                            cur_Charge -= (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            SpentCharge += (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            Properties["Charge"] = cur_Charge.ToString();
                            // Left, right and back use the same checks as forward, differing only
                            // in the command given to GoPosition and the call made on GA.
                            if (Map.GoPosition(CurPosition, Commands.cmdMoveLeft, out curCube) 
                                && (Map.ToPositionCube(curCube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
                                && CheckOutObjectCube(ref curCube, ref ArrayObject) && curCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = curCube.CurPosition;
                                (GA as GPiker).WalkLeft(CurPosition);
                            }
                        }
                        else
                        { }
                        break;
                    }
                case Commands.cmdMoveRight:
                    {
                        if (cur_Charge >= Cost[Command] + (CurCurrentCapacity * costOneResorce))
                        {
                            cur_Charge -= (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            SpentCharge += (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            Properties["Charge"] = cur_Charge.ToString();
                            if (Map.GoPosition(CurPosition, Commands.cmdMoveRight, out curCube)
                                && (Map.ToPositionCube(curCube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
                                && CheckOutObjectCube(ref curCube, ref ArrayObject) && curCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = curCube.CurPosition;
                                (GA as GPiker).WalkRight(CurPosition);
                            }
                        }
                        else
                        { }
                        break;
                    }
                case Commands.cmdMoveBackward:
                    {
                        if (cur_Charge >= Cost[Command] + (CurCurrentCapacity * costOneResorce))
                        {
                            cur_Charge -= (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            SpentCharge += (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            Properties["Charge"] = cur_Charge.ToString();
                            if (Map.GoPosition(CurPosition, Commands.cmdMoveBackward, out curCube) 
                                && (Map.ToPositionCube(curCube.CurPosition.Bottom()).CurrentRelief == Reliefs.rlfCube)
                                && CheckOutObjectCube(ref curCube, ref ArrayObject) && curCube.CurrentRelief == Reliefs.rlfNone)
                            {
                                Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                Map.ToPositionCube(curCube.CurPosition).AddObject(Properties["Name"]);
                                CurPosition = curCube.CurPosition;
                                (GA as GPiker).WalkBack(CurPosition);
                            }
                        }
                        else
                        { }
                        break;
                    }
                case Commands.cmdPick:
                    {
                        if (cur_Charge >= Cost[Command] + (CurCurrentCapacity * costOneResorce))
                        {
                            cur_Charge -= (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            SpentCharge += (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            Properties["Charge"] = cur_Charge.ToString();
                            // cmdNone selects the picker's own cube, so only resources sharing
                            // that cube can be picked.
                            if (Map.GoPosition(CurPosition, Commands.cmdNone, out curCube))
                            {
                                // Resources on the cube are handled one after another, each seeing
                                // the carried amount left by the one before.
                                for (int loop_Name = 0; loop_Name < curCube.MasNamebject.Count; loop_Name++)
                                {
                                    if (ArrayObject[curCube.MasNamebject[loop_Name]].Type == TypeGameObject.tgoResource)
                                    {
                                        TResource cur_Resource = ArrayObject[curCube.MasNamebject[loop_Name]] as TResource;
                                        // The resource's amount key is chosen between the two
                                        // spellings in the same way as the picker's keys.
                                        CapacityReal = "Capacity";
                                        if (!cur_Resource.Properties.TryGetValue("Capacity",out empty))
                                        {
                                            CapacityReal = "Сapacity";
                                        }
                                        else
                                        {
                                            CapacityReal = "Capacity";
                                        }
                                        int curCurrentResource = int.Parse(cur_Resource.Properties[CapacityReal]);
                                        int maxCurrentCapacity = int.Parse(Properties[MaxCurrentCapacityRealSTR]);
                                        int takeStep = int.Parse(Properties["TakeStep"]);
                                        // The take is TakeStep capped by the resource's amount and
                                        // by free room: with TakeStep 5, resource 3 and 8 of 10
                                        // carried, free room is 2, so 2 is taken, the resource
                                        // keeps 1 and the picker is full.
                                        int free_Capacity = maxCurrentCapacity - CurCurrentCapacity;
                                        // With no free room nothing is taken, though the command's
                                        // charge was already spent.
                                        if (free_Capacity > 0)
                                        {
                                            int take_Resurse = takeStep;
                                            if (curCurrentResource < takeStep)
                                            {
                                                take_Resurse = curCurrentResource;
                                            }
                                            if (free_Capacity < take_Resurse)
                                            {
                                                take_Resurse = free_Capacity;
                                            }
                                            CurCurrentCapacity += take_Resurse;
                                            curCurrentResource -= take_Resurse;
                                            (GA as GPiker).Pick();
                                            // Action runs before the new amount is written to the
                                            // resource, so at that moment its property still holds
                                            // the amount from before the pick.
                                            cur_Resource.Action(ref Map, ref ArrayObject, Actions.actNone);
                                            // An emptied resource is deactivated and its name
                                            // removed from the picker's cube.
                                            if (curCurrentResource <= 0)
                                            {
                                                cur_Resource.DeActive();
                                                Map.ToPositionCube(CurPosition).DelObject(cur_Resource.Properties["Name"]);
                                            }
                                            // Both amounts are written back as strings only after
                                            // the pick is worked out.
                                            cur_Resource.Properties[CapacityReal] = curCurrentResource.ToString();
                                            Properties[CurrentCapacityRealSTR] = CurCurrentCapacity.ToString();
                                        }
                                        else
                                        { }
                                    }
                                }
                            }
                        }
                        else
                        { }
                        break;
                    }
                case Commands.cmdActivate:
                    {
                        if (cur_Charge >= Cost[Command] + (CurCurrentCapacity * costOneResorce))
                        {
                            cur_Charge -= (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            SpentCharge += (Cost[Command] + (CurCurrentCapacity * costOneResorce));
                            Properties["Charge"] = cur_Charge.ToString();
                            // Activation here only looks for teleports; other objects on the cube
                            // are ignored.
                            if (Map.GoPosition(CurPosition, Commands.cmdNone, out curCube))
                            {
                                foreach (string s in curCube.MasNamebject)
                                {
                                    if (ArrayObject[s].Type == TypeGameObject.tgoTeleport)
                                    {
                                        TTeleport cur_Teleport = ArrayObject[s] as TTeleport;
                                        // The target is the position of the object keyed by
                                        // GetIndexTeleport; the picker moves only if
                                        // CheckOutObjectCube accepts that cube.
                                        newPosition = ArrayObject[cur_Teleport.GetIndexTeleport()].CurPosition;
                                        curCube = Map.ToPositionCube(newPosition);
                                        if (CheckOutObjectCube(ref curCube, ref ArrayObject))// Проверка занятости телепорта
                                        {
                                            Map.ToPositionCube(CurPosition).DelObject(Properties["Name"]);
                                            curCube.AddObject(Properties["Name"]);
                                            CurPosition = newPosition;
                                            (GA as GPiker).Teleport(CurPosition);
                                        }
                                        // The first teleport ends the scan, whether or not the
                                        // move happened.
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        { }
                        break;
                    }
            }
            // Charge at or below zero after the command calls DeActive.
            if (cur_Charge <= 0)
            {
                DeActive();
            }
            if (Countdown == 0)
            {
                active = false;
            }

            return false;
        }
    }
