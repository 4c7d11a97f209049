/*
 * Models a lamp whose on/off state is kept both in the active flag and in the "Active" property
 * string, and is mirrored onto its GLamp visual through ToggleActive. Initial records the start
 * position and properties, ResetObject restores them, and each Action flips the state whatever
 * action is passed.
 */
using System;
using System.Collections.Generic;
using GalbeVia;
using UnityEngine;

public class TLamp : TGameObject
{
    public TLamp(Position CurPos, int IndPL)
    {
        CurPosition = CurPos;
        IndexObject = IndPL;
        Type = TypeGameObject.tgoLamp;

    }

    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartPosition = CurPosition;
        StartProperties = PropertiesString;
        Properties = new Dictionary<string, string>(StartProperties);
        string Active;
        // A missing key, or any value other than "0", counts as on, so a lamp is on unless it is
        // explicitly set to "0".
        active = !Properties.TryGetValue("Active", out Active) || Active != "0";
    }

    public override void ResetObject()
    {
        CurPosition = new Position(StartPosition);
        Properties = new Dictionary<string, string>(StartProperties);
        GA.GResetLevel(new Position(), Directions.dirNull);
        string Active;
        active = !Properties.TryGetValue("Active", out Active) || Active != "0";
        // After the visual reset, the visual is toggled once when the restored state is off.
        if (!active) (GA as GLamp).ToggleActive();
    }

    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject,
        Actions ActionObject)
    {
        if (active)
        {
            active = false;
            Properties["Active"] = "0";
            (GA as GLamp).ToggleActive();
        }
        else
        {
            active = true;
            Properties["Active"] = "1";
            (GA as GLamp).ToggleActive();
        }
    }
}
