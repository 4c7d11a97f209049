/*
 * Colours a teleport: the ErekiBall child's particles show CurrentColor, while the root particle
 * system is set to BasicColor. Initial records the starting colour that GResetLevel later
 * restores.
 */
using MyThreadGame;
using GalbeVia;
using UnityEngine;

public class GTeleport : GOAdapter
{
    private Color ColorResetLevel;
    private ParticleSystem erBall;

    void Start()
    {
        erBall = transform.FindChild("ErekiBall").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Looks up ErekiBall itself instead of using erBall, so it does not depend on Start having
    /// run.
    /// </summary>
    public void Initial(Color _Color)
    {
        ColorResetLevel = _Color;
        CurrentColor = _Color;
        transform.FindChild("ErekiBall").GetComponent<ParticleSystem>().startColor = CurrentColor;
        GetComponent<ParticleSystem>().startColor = BasicColor;
    }

    public void SetColor(Color _Color) 
    {
        CurrentColor = _Color;
        erBall.startColor = CurrentColor;
        GetComponent<ParticleSystem>().startColor = BasicColor;
    }

    public override void GResetLevel(Position pos = new Position(), Directions dir = Directions.dirNull)
    {
        erBall.startColor = ColorResetLevel;
        GetComponent<ParticleSystem>().startColor = BasicColor;

    }
}
