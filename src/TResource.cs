/*
 * Represents a pickable resource: Initial snapshots position and properties, ResetObject restores
 * them and resets the visual, and any Action, whatever its arguments, calls Pick on the GResource
 * visual.
 */
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

public class TResource : TGameObject
{
    public TResource(Position CurPos, int IndPL)
    {
        CurPosition = CurPos;
        IndexObject = IndPL;
        Type = TypeGameObject.tgoResource;
    }

    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartPosition = CurPosition;
        StartProperties = PropertiesString;
        // Working copy, so property edits leave StartProperties unchanged for later resets.
        Properties = new Dictionary<string, string>(StartProperties);
    }

    public override void ResetObject()
    {
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        GA.GResetLevel(new Position(), Directions.dirNull);
    }
    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject,
        Actions ActionObject = Actions.actNone)
    {
        ((GResource)GA).Pick();
    }
}
