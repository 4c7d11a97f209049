/*
 * Passes a UI text to the game interface as the distance-sensor condition.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceSensorInfo : MonoBehaviour
{
    
    public void SetSensorText(Text text)
    {
        GameObject.Find("TGame").GetComponent<Interface>().SetConditionInDistanceSensor(text);
    }

}
