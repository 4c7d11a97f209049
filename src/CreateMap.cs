/*
 * Builds a level's Unity scene from game data. CreateBlock places one cube per terrain cell, and
 * CreateObject spawns a prefab for each game object. Both put the new instance under a parent
 * GameObject that is found or created by level name. Game coordinates are passed to Unity in the
 * order (y, z, x), so the game's z becomes Unity's height. Per-kind counters kept across calls
 * give each spawned object a numbered name, and the prefab's component is stored on the game
 * object through its GA member.
 */
using GalbeVia;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CreateMap : MonoBehaviour
{
    /// <summary>
    /// Running totals of instances created so far. For most kinds the counter gives the numeric
    /// suffix of the instance name, so the first human is "Human_1"; blocks are named by
    /// coordinates instead.
    /// </summary>
    public int countBlock;
    public int countHuman;
    public int countPicker;
    public int countTeleporter;
    public int countSwitch;
    public int countLamp;
    public int countResources;
    public int countBarrier;
    public int countTurret;
    public int countScout;
    public int countEnergyBot;

    /// <summary>
    /// Unity calls this once before the first frame update. It zeroes the counters listed here, so
    /// numbering for those kinds restarts at 1.
    /// </summary>
    void Start()
    {
        countBlock = 0;
        countHuman = 0;
        countPicker = 0;
        countTeleporter = 0;
        countSwitch = 0;
        countResources = 0;
        countBarrier = 0;
        countTurret = 0;
        countScout = 0;
        countEnergyBot = 0;
    }

    /// <summary>
    /// Loads the "GameCube" prefab from a Resources folder and places it at the cell with its axes
    /// swapped. The material is the resource named by the material enum's integer value, so a value
    /// of 3 loads the resource "3".
    /// </summary>
    public void CreateBlock(string NameLevel, Position pos, Reliefs type, Materials mat, Directions rot = Directions.dirNull)
    {
        // Objects that share a level name end up under one root: the first call for a new name
        // creates an empty GameObject, and later calls find it. GameObject.Find only sees active
        // objects, so an inactive root is not reused.
        GameObject Level = GameObject.Find(NameLevel);

        if (Level == null)
        {
            Level = new GameObject();
            Level.name = NameLevel;
        }

        // For a cell with x=3, y=5, z=1, the cube sits at Unity (5, 1, 3).
        GameObject prin = Instantiate(Resources.Load("GameCube"), new Vector3(pos.y, pos.z, pos.x), Quaternion.identity) as GameObject;
        prin.GetComponent<Renderer>().material = Resources.Load(((int)mat).ToString()) as Material;
        countBlock++;
        //add name
        prin.name = pos.y + "_" + pos.z + "_" + pos.x;

        prin.transform.parent = Level.transform;
    }

    /// <summary>
    /// Picks a prefab, rotation and name from CurObject.Type, instantiates the prefab at the
    /// object's current position, stores the prefab's matching component on the object, and parents
    /// the result under the level root.
    /// </summary>
    public void CreateObject(string NameLevel, GalbeVia.TGameObject CurObject)
    {
        GameObject Level = GameObject.Find(NameLevel);

        if (Level == null)
        {
            Level = new GameObject();
            Level.name = NameLevel;
        }

        // rot stays 0 unless a direction case sets it, so dirNull or an unlisted direction gives
        // the same yaw as east.
        GameObject prin = null;
        Directions dir = Directions.dirNull;
        int rot = 0;

        switch (CurObject.Type)
        {
            case TypeGameObject.tgoHuman:
                // The facing is stored as an integer string under "Direction". int.Parse throws
                // FormatException for text that is not an integer, and the cast accepts any
                // integer even if it matches no Directions member.
                dir = (Directions)int.Parse((CurObject as TPlayer).Properties["Direction"]);

                // Yaw around Unity's vertical axis is east 0, south 90, west 180 and north -90.
                // Positive yaw in Unity turns clockwise when seen from above. The picker, energy
                // bot, scout and turret cases below use the same mapping.
                switch (dir)
                {
                    case Directions.dirNorth:
                        rot = -90;
                        break;
                    case Directions.dirEast:
                        rot = 0;
                        break;
                    case Directions.dirSouth:
                        rot = 90;
                        break;
                    case Directions.dirWest:
                        rot = 180;
                        break;
                }

                // The height is lowered by 0.5, so a unit at game z=2 stands at Unity y=1.5. Every
                // kind here gets this offset except Scout and Barrier.
                prin = Instantiate(Resources.Load("HumanPrefub"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rot, 0)) as GameObject;
                countHuman++;
                prin.name = "Human_" + countHuman;
                (CurObject as TPlayer).GA = prin.GetComponent<GHuman>();
                break;

            case TypeGameObject.tgoPicker:
                dir = (Directions)int.Parse((CurObject as TPlayer).Properties["Direction"]);

                switch (dir)
                {
                    case Directions.dirNorth:
                        rot = -90;
                        break;
                    case Directions.dirEast:
                        rot = 0;
                        break;
                    case Directions.dirSouth:
                        rot = 90;
                        break;
                    case Directions.dirWest:
                        rot = 180;
                        break;
                }

                prin = Instantiate(Resources.Load("CollectorBotPrefab"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rot, 0)) as GameObject;
                countPicker++;
                prin.name = "Picker_" + countPicker;
                (CurObject as TPlayer).GA = prin.GetComponent<GPiker>();
                break;

            case TypeGameObject.tgoEnergyBot:
                // The direction is read through the TPlayer view of the object, while the
                // component is stored through the TEnergyBot view.
                dir = (Directions)int.Parse((CurObject as TPlayer).Properties["Direction"]);

                switch (dir)
                {
                    case Directions.dirNorth:
                        rot = -90;
                        break;
                    case Directions.dirEast:
                        rot = 0;
                        break;
                    case Directions.dirSouth:
                        rot = 90;
                        break;
                    case Directions.dirWest:
                        rot = 180;
                        break;
                }

                prin = Instantiate(Resources.Load("EnergyBot"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rot, 0)) as GameObject;
                countEnergyBot++;
                (CurObject as TEnergyBot).GA = prin.GetComponent<GEnergyBot>();
                // Names for kinds other than human and picker have no underscore, for example
                // "EnergyBot1".
                prin.name ="EnergyBot" + countEnergyBot;
                break;

            case TypeGameObject.tgoScout:
                dir = (Directions)int.Parse((CurObject as TPlayer).Properties["Direction"]);

                switch (dir)
                {
                    case Directions.dirNorth:
                        rot = -90;
                        break;
                    case Directions.dirEast:
                        rot = 0;
                        break;
                    case Directions.dirSouth:
                        rot = 90;
                        break;
                    case Directions.dirWest:
                        rot = 180;
                        break;
                }

                // Scouts keep the unlowered height, so a scout at game z=2 stands at Unity y=2.
                prin = Instantiate(Resources.Load("Scout"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z, CurObject.CurPosition.x), Quaternion.Euler(0, rot, 0)) as GameObject;
                countScout++;
                (CurObject as TScout).GA = prin.GetComponent<GScout>();
                prin.name = "Scout" + countScout;
                break;

            case TypeGameObject.tgoSwitch:
                // Switches, resources, barriers and lamps ignore direction and spawn with no
                // rotation.
                prin = Instantiate(Resources.Load("Switch"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as GameObject;
                countSwitch++;
                (CurObject as TSWitch).GA = prin.GetComponent<GSwitch>();
                prin.name = "Switch" + countSwitch;
                break;

            case TypeGameObject.tgoResource:
                prin = Instantiate(Resources.Load("Crystals"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as GameObject;
                countResources++;
                (CurObject as TResource).GA = prin.GetComponent<GResource>();
                prin.name = "Resources" + countResources;
                break;

            case TypeGameObject.tgoBarrier:
                // Barriers are not lowered, like scouts.
                prin = Instantiate(Resources.Load("Barrier"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as GameObject;
                countBarrier++;
                (CurObject as TBarrier).GA = prin.GetComponent<GBarrier>();
                prin.name = "Barrier" + countBarrier;
                break;

            case TypeGameObject.tgoTeleport:
                // The teleporter ignores direction and is instead tilted -90 degrees about the x
                // axis.
                prin = Instantiate(Resources.Load("Teleporter"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(-90, 0, 0)) as GameObject;
                countTeleporter++;
                (CurObject as TTeleport).GA = prin.GetComponent<GTeleport>();
                prin.name = "Teleport" + countTeleporter;
                break;

            case TypeGameObject.tgoTurret:
                dir = (Directions)int.Parse((CurObject as TPlayer).Properties["Direction"]);

                switch (dir)
                {
                    case Directions.dirNorth:
                        rot = -90;
                        break;
                    case Directions.dirEast:
                        rot = 0;
                        break;
                    case Directions.dirSouth:
                        rot = 90;
                        break;
                    case Directions.dirWest:
                        rot = 180;
                        break;
                }

                prin = Instantiate(Resources.Load("Turret"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, rot, 0)) as GameObject;
                countTurret++;
                (CurObject as TTurret).GA = prin.GetComponent<GTurret>();
                prin.name = "Turret" + countTurret;
                break;

            case TypeGameObject.tgoLamp:
                prin = Instantiate(Resources.Load("Lamp"), new Vector3(CurObject.CurPosition.y, CurObject.CurPosition.z - 0.5f, CurObject.CurPosition.x), Quaternion.Euler(0, 0, 0)) as GameObject;
                countLamp++;
                (CurObject as TLamp).GA = prin.GetComponent<GLamp>();
                prin.name = "Lamp" + countLamp;
                break;

        }

        // This places the object in the same hierarchy as that level's blocks.
        prin.transform.parent = Level.transform;
    }
}
