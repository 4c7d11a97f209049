/*
 * Animates a turret. Turn commands set a target rotation for the RotObj child, Update eases toward
 * it at a fixed rate, and ToIdle, invoked two seconds later, snaps to it and clears the busy
 * state. Attack shows the AttackRay line from AttackPoint to the target for a tenth of a second.
 * Start caches these children by name, so it must run before any command.
 */
using MyThreadGame;
using GalbeVia;
using UnityEngine;

public class GTurret : GOAdapter
{
    public LineRenderer     lineRend;
    private bool            doSmth;
    /// <summary>
    /// Update only acts on code 1, which both turns set; ToIdle resets it to 0.
    /// </summary>
    private int             typeDest;
    private Quaternion      rot;
    private Transform       rotObj;
    private Transform       myTransform;

    void Start()
    {
        myTransform = transform;
        lineRend = myTransform.FindChild("AttackRay").GetComponent<LineRenderer>();
        rotObj = myTransform.FindChild("TurretModel").FindChild("RotObj");
    }

    void ToIdle()
    {
        rotObj.rotation = rot;
        doSmth = false;
        typeDest = 0;
    }
    void Update ()
    {
        if (doSmth)
            switch (typeDest)
            {
                case 1:
                    // Fixed rate 5: at 0.02 s per frame, each step closes 10% of the remaining
                    // angle.
                    rotObj.rotation = Quaternion.Lerp(rotObj.rotation, rot, Time.deltaTime * 5f);
                    break;
            }
	}

    /// <summary>
    /// Every facing keeps pitch 270 and sets yaw to -90 for North, 0 for East, 90 for South and 180
    /// for West. Here dirNull counts as East, while in TurnLeft it leaves identity.
    /// </summary>
    public void TurnRight(Directions dr)
    {
        doSmth = true;
        typeDest = 1;
        rot = Quaternion.identity;
        switch (dr)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(270, -90, 0);
                break;
            case Directions.dirNull:
            case Directions.dirEast:
                rot = Quaternion.Euler(270, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(270, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(270, 180, 0);
                break;
        }
        Invoke("ToIdle", 2);
    }

    public void TurnLeft(Directions dr)
    {
        doSmth = true;
        typeDest = 1;
        rot = Quaternion.identity;
        switch (dr)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(270, -90, 0);
                break;
            case Directions.dirEast:
                rot = Quaternion.Euler(270, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(270, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(270, 180, 0);
                break;
        }
        Invoke("ToIdle", 2);
    }

    public void Attack(Position PosBegin, Position PosEnd)
    {
        lineRend.gameObject.SetActive(true);
        // Endpoint 0 is the muzzle's current world position; endpoint 1 is PosEnd mapped as (y, z,
        // x).
        lineRend.SetPosition(0, rotObj.FindChild("AttackPoint").position);
        lineRend.SetPosition(1, new Vector3(PosEnd.y, PosEnd.z, PosEnd.x));
        // HidenRay is called by name and turns the ray off after 0.1 s.
        Invoke("HidenRay", 0.1f);
    }
    void HidenRay()
    {
        lineRend.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets RotObj's rotation at once using the same facing table; dirNull leaves it at identity.
    /// </summary>
    public override void GResetLevel(Position pos, Directions dir = Directions.dirNull)
    {
        rot = Quaternion.identity;
        switch (dir)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(270, -90, 0);
                break;
            case Directions.dirEast:
                rot = Quaternion.Euler(270, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(270, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(270, 180, 0);
                break;
        }
        rotObj.rotation = rot;
    }
}
