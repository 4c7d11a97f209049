/*
 * Represents a teleport that points at one of several partner teleports, listed by name in the
 * comma-separated "MasNameTeleport" property, with "Direction" holding the index of the current
 * partner. Selecting it advances that index and updates both ends' visual direction and this end's
 * colour; other actions do nothing.
 */
using System;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

public class TTeleport : TGameObject
{
    public Position GetPosition;

    public TTeleport(Position CurPos, int IndPL)
    {
        StartPosition = CurPos;
        CurPosition = new Position(StartPosition);
        IndexObject = IndPL;
        Type = TypeGameObject.tgoTeleport;

    }

    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartPosition = CurPosition;
        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);
    }

    public string GetIndexTeleport()
    {
        int Dir = int.Parse(Properties["Direction"]);
        // With MasNameTeleport "A,B,C" and Direction "1", this returns "B", which is then used as
        // a key into the object dictionary.
        return Properties["MasNameTeleport"].Split(',')[Dir];
    }

    public override void ResetObject()
    {
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        GA.GResetLevel(new Position(), Directions.dirNull);
    }

    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject,
        Actions ActionObject)
    {
        switch (ActionObject)
        {
            case Actions.actSelect:
                {
                    int Direction = int.Parse(Properties["Direction"]);
                    Direction++;
                    // Wraps the index back to the start: with three names, 2 becomes 3 and then 0.
                    if (Direction == Properties["MasNameTeleport"].Split(',').Length)
                        Direction = 0;
                    Properties["Direction"] = Direction.ToString();
                    string NameObject = GetIndexTeleport();
                    // Each end gets its partner's position with the axes reordered as (y, z, x),
                    // and this teleport then takes the partner's BasicColor.
                    GA.DirectionObject = new Vector3(ArrayObject[NameObject].CurPosition.y,
                        ArrayObject[NameObject].CurPosition.z, ArrayObject[NameObject].CurPosition.x);
                    ArrayObject[NameObject].GA.DirectionObject = new Vector3(CurPosition.y, CurPosition.z, CurPosition.x);
                    ((GTeleport)GA).SetColor(ArrayObject[GetIndexTeleport()].GA.BasicColor);
                    break;
                }
        }
        
    }
}
