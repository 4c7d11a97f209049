/*
 * Drives a scout object in the scene. Each public command stores a target position or rotation,
 * sets a mode code and raises a busy flag. Update then eases the transform toward that target
 * every frame until ToIdle, run through Invoke two seconds later, snaps it there and clears the
 * flag. Mode codes 1–6 mean a position target and 7–10 a rotation target, and game Position
 * coordinates are mapped into Unity space as (y, z, x). GResetLevel cancels any pending ToIdle and
 * places the object directly. Start must run before any command, since every path uses the cached
 * transform.
 */
using MyThreadGame;
using GalbeVia;
using UnityEngine;

public class GScout : GOAdapter
{
    public float            speed;
    public float            rotSpeed;
    /// <summary>
    /// True while a move or turn is easing; while it is false, Update leaves the transform alone.
    /// </summary>
    private bool            doSmth;
    private Vector3         dest;
    private Quaternion      rot;
    /// <summary>
    /// Mode code: 0 after a reset, 1–6 for moves toward dest, 7–10 for turns toward rot; Update and
    /// ToIdle both branch on it.
    /// </summary>
    private int             typeDest;
    public Camera           scoutCamera;
    private Transform       myTransform;

    void Start()
    {
        myTransform = transform;
    }

    void Update()
    {
        if (doSmth)
            switch (typeDest)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    // Lerp by deltaTime times speed covers a fraction of the remaining distance
                    // each frame, so the approach slows and never lands exactly. For example,
                    // speed 5 at 0.02 s per frame closes 10% of what is left. ToIdle supplies the
                    // exact end point.
                    myTransform.position = Vector3.Lerp(myTransform.position, dest, Time.deltaTime * speed);
                    break;
                case 7:
                case 8:
                case 9:
                case 10:
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * rotSpeed);
                    break;
            }
    }

	/// <summary>
	/// Called by name through Invoke, so the strings passed to Invoke must match this method's
	/// name. It ends the action by snapping to the exact target for the current mode.
	/// </summary>
	void ToIdle ()
	{
        doSmth = false;
        if (typeDest == 7 || typeDest == 8 || typeDest == 9 || typeDest == 10)
            myTransform.rotation = rot;
        else
            myTransform.position = dest;
    }

    public void WalkForward(Position pos)
    {
        // Game coordinates map to Unity as x from y, y from z and z from x; for example, Position
        // x 3, y 1, z 0 becomes Vector3(1, 0, 3).
        dest = new Vector3(pos.y, pos.z, pos.x);
        typeDest = 1;
        doSmth = true;
        // Each command schedules its own ToIdle two seconds ahead, and a new command does not
        // cancel an earlier pending one. That earlier ToIdle therefore snaps to whatever target is
        // current when it fires.
        Invoke("ToIdle", 2);
    }

    public void WalkBack(Position pos)
    {
        dest = new Vector3(pos.y, pos.z, pos.x);
        typeDest = 2;
        doSmth = true;
        Invoke("ToIdle", 2);
    }

    public void WalkRight(Position pos)
    {
        dest = new Vector3(pos.y, pos.z, pos.x);
        typeDest = 3;
        doSmth = true;
        Invoke("ToIdle", 2);
    }

    public void WalkLeft(Position pos)
    {
        dest = new Vector3(pos.y, pos.z, pos.x);
        typeDest = 4;
        doSmth = true;
        Invoke("ToIdle", 2);
    }

    public void WalkUp(Position pos)
    {
        dest = new Vector3(pos.y, pos.z, pos.x);
        typeDest = 5;
        doSmth = true;
        Invoke("ToIdle", 2);
    }

    public void WalkDown(Position pos)
    {
        dest = new Vector3(pos.y, pos.z, pos.x);
        typeDest = 6;
        doSmth = true;
        Invoke("ToIdle", 2);
    }

    /// <summary>
    /// The target depends only on dir, the facing to end at: yaw is -90 for North, 0 for East, 90
    /// for South and 180 for West. Pitch is kept and roll is zeroed. Any other dir leaves rot as it
    /// was.
    /// </summary>
    public void TurnLeft(Directions dir)
    {
        doSmth = true;
        typeDest = 7;

        switch (dir)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, -90, 0);
                break;
            case Directions.dirEast:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, 180, 0);
                break;
        }
        Invoke("ToIdle", 2);
    }

    /// <summary>
    /// Uses the same facing table as TurnLeft, so both end at the facing given by dir.
    /// </summary>
    public void TurnRight(Directions dir)
    {
        doSmth = true;
        typeDest = 8;

        switch (dir)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, -90, 0);
                break;
            case Directions.dirEast:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(myTransform.rotation.eulerAngles.x, 180, 0);
                break;
        }
        Invoke("ToIdle", 2);
    }

    /// <summary>
    /// Pitch becomes 90 degrees less than the current pitch read from eulerAngles, which Unity
    /// reports in 0–360. For example, 0 gives -90 and 270 gives 180.
    /// </summary>
    public void TurnUp(Directions dir)
    {
        switch (dir)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(-90 + myTransform.rotation.eulerAngles.x, -90, 0);
                break;
            case Directions.dirEast:
                rot = Quaternion.Euler(-90 + myTransform.rotation.eulerAngles.x, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(-90 + myTransform.rotation.eulerAngles.x, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(-90 + myTransform.rotation.eulerAngles.x, 180, 0);
                break;
        }
        doSmth = true;
        typeDest = 9;
        Invoke("ToIdle", 2);
    }

    /// <summary>
    /// Pitch becomes 90 degrees more than the current value; for example, 0 gives 90.
    /// </summary>
    public void TurnDown(Directions dir)
    {
        doSmth = true;
        typeDest = 10;
        switch (dir)
        {
            case Directions.dirNorth:
                rot = Quaternion.Euler(90 + myTransform.rotation.eulerAngles.x, -90, 0);
                break;
            case Directions.dirEast:
                rot = Quaternion.Euler(90 + myTransform.rotation.eulerAngles.x, 0, 0);
                break;
            case Directions.dirSouth:
                rot = Quaternion.Euler(90 + myTransform.rotation.eulerAngles.x, 90, 0);
                break;
            case Directions.dirWest:
                rot = Quaternion.Euler(90 + myTransform.rotation.eulerAngles.x, 180, 0);
                break;
        }
        Invoke("ToIdle", 2);
    }

    /// <summary>
    /// Stops easing and cancels any pending ToIdle before placing the object, so a late ToIdle
    /// cannot move it to an old target. Rotation is applied at once with zero pitch; dirNull,
    /// dirTop and dirBottom leave it at identity, the same as East.
    /// </summary>
    public override void GResetLevel(Position pos, Directions dir)
    {
        doSmth = false;
        CancelInvoke("ToIdle");
        Vector3 _position;
        Quaternion _rotation;
        _position = new Vector3(pos.y, pos.z, pos.x);
        _rotation = Quaternion.identity;

        myTransform.position = _position;
        typeDest = 0;

        switch (dir)
        {
            case Directions.dirNorth:
                _rotation = Quaternion.Euler(0, -90, 0);
                break;
            case Directions.dirEast:
                _rotation = Quaternion.Euler(0, 0, 0);
                break;
            case Directions.dirSouth:
                _rotation = Quaternion.Euler(0, 90, 0);
                break;
            case Directions.dirWest:
                _rotation = Quaternion.Euler(0, 180, 0);
                break;
        }
        myTransform.rotation = _rotation;
    }
}
