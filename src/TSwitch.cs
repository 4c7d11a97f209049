/*
 * Represents a switch that triggers another named object rather than acting itself: its own Action
 * does nothing, and ApplySwitch reads the target's name and an action word from its properties,
 * then forwards a matching command to that object.
 */
using System;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

public class TSWitch : TGameObject
{
    public TSWitch(Position CurPos, int IndPL)
    {
        CurPosition = CurPos;
        IndexObject = IndPL;
        Type = TypeGameObject.tgoSwitch;

    }

    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartPosition = CurPosition;
        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);
    }

    public override void ResetObject()
    {
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
    }

    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject,
        Actions ActionObject)
    { }

    public void ApplySwitch(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject)
    {
        string NameObject = Properties["AssociatedObjectName"];
        string ActionCommand = Properties["Action"];
        Actions GameActionCommand = Actions.actNone;
        // Matching is exact, so any other word, or the same word in different letter case, leaves
        // actNone.
        switch (ActionCommand)
        {
            case "TurnOn":
                GameActionCommand = Actions.actTurnOn;
                break;
            case "Select":
                GameActionCommand = Actions.actSelect;
                break;
            case "Use":
                GameActionCommand = Actions.actUse;
                break;
        }

        // A turret always gets a right-turn command, whatever the Action property says, while
        // every other object receives the mapped action. A name missing from the dictionary makes
        // the lookup throw KeyNotFoundException.
        if (ArrayObject[NameObject] is TTurret)
        {
            (ArrayObject[NameObject] as TTurret).ActionCommand(ref Map, ref ArrayObject, Commands.cmdTurnRight);
        }
        else
        {
            ArrayObject[NameObject].Action(ref Map, ref ArrayObject, GameActionCommand);
        }
    }
}
