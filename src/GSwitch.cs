/*
 * Colours a switch's spark effects. SetColor stores BasicColor and pushes it to the ErekiBall
 * particle system under each direct child, and GResetLevel reapplies that stored colour.
 */
using MyThreadGame;
using GalbeVia;
using UnityEngine;

public class GSwitch : GOAdapter
{
    public void SetColor(Color _Color)
    {
        BasicColor = _Color;
        foreach (Transform tr in transform)
            tr.transform.FindChild("ErekiBall").GetComponent<ParticleSystem>().startColor = BasicColor;
    }

    public void SetMaterial(TypeGameObject tg, Actions act)
    {
        // The texture name is the prefix followed by both enum numbers; for example, tgoSwitch
        // with actTurnOn gives StaticObjectMat11.
        GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("StaticObjectMat" + (int)tg + (int)act) as Texture2D;
    }

    public void SetActive()
    {
    }
    public override void GResetLevel(Position pos = new Position(), Directions dir = Directions.dirNull)
    {
        foreach (Transform tr in transform)
            tr.transform.FindChild("ErekiBall").GetComponent<ParticleSystem>().startColor = BasicColor;
    }
}
