/*
 * Relays each laser hit to every receiver as ReceiveEvent(false), a non-permanent event.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserDetector:MonoBehaviour
{
    public List<GameObject> receivers;

    void OnLaserReceive()
    {
        foreach (GameObject rec in receivers)
        {
            rec.SendMessage("ReceiveEvent",false,SendMessageOptions.DontRequireReceiver);
        }
    }
}
