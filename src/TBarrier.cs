/*
 * A barrier that blocks movement while active and is toggled with actUse. Initial copies its
 * starting properties and reads "Active", and ResetObject restores them and resets its GOAdapter.
 * Action switches the barrier off at any time but switches it on only when no TPlayer stands in
 * its cell, reporting each change through GA cast to GBarrier.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

// Класс барьера.
public class TBarrier : TGameObject
{ 
    public bool Empty;

    // Конструктор для генерации объекта.
    public TBarrier(Position CurPos, int IndPL)
    {
        CurPosition = CurPos;
        IndexObject = IndPL;
        Type = GalbeVia.TypeGameObject.tgoBarrier;

        Empty = true;
    }

    // Инициализация.
    public override void Initial(ref Dictionary<string, string> PropertiesString)
    {
        StartPosition = CurPosition;
        StartProperties = PropertiesString;
        // A separate copy, so toggling "Active" at run time leaves StartProperties intact for
        // ResetObject.
        Properties = new Dictionary<string, string>(StartProperties);

        // Если Active = 1 то булевская true, иначе false.
        int i = int.Parse(Properties["Active"]);
        // int.Parse throws if "Active" is missing or not numeric; any number but 1, such as 2,
        // leaves the barrier inactive.
        active = (i == 1) ? true : false;
    }

    // Сброс параметров.
    public override void ResetObject()
    {
        CurPosition = new Position ( StartPosition );
        Properties = new Dictionary<string, string>(StartProperties);

        // The barrier passes a default Position and dirNull to its adapter rather than its own
        // start values.
        GA.GResetLevel(new Position(), Directions.dirNull);

        if ( Properties["Active"] == "1" )
        {
            active = true;
        }
        else active = false;
    }

    // Действие объекта.
    public override void Action(ref TMap Map, ref Dictionary<string, TGameObject> ArrayObject, Actions ActionObject)
    {
        switch(ActionObject)
        {
            // Создаем глобальный актион для установления барьера.
            case Actions.actUse:
                {

                    // The flag and Properties["Active"] change together, so code reading either
                    // one sees the same state.
                    if (active)
                    {
                        active = false;
                        Properties["Active"] = "0";
                        (GA as GBarrier).Action(active);
                    }
                    else
                    {
                        // Re-enabling is refused while any TPlayer, active or not, is in the
                        // barrier's cell, so a barrier never closes on a player; each name in the
                        // cell must be a key of ArrayObject.
                        bool LocalActive = true;

                        // Котнроль всех объектов внутри ячейки.
                        foreach (string s in Map.ToPositionCube(CurPosition).MasNamebject)
                        {
                            if (ArrayObject[s] is TPlayer)
                            {
                                LocalActive = false;
                            }
                        }
                        if (LocalActive)
                        {
                            active = true;
                            Properties["Active"] = "1";
                            (GA as GBarrier).Action(active);
                        }
                    }
                    break;
                }
        }        
    }
}
