/*
 * Sends ReceiveEvent(true) to every receiver and turns the head green whenever something hits it
 * with a relative collision speed above thresholdSpeed; each such hit sends again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionButton:MonoBehaviour
{

    public float thresholdSpeed;
    public Renderer buttonHead;
    public List<GameObject> receivers;


    void OnCollisionEnter(Collision collision)
    {
        if (collision.relativeVelocity.magnitude > thresholdSpeed)
        {
            foreach (GameObject rec in receivers)
            {
                rec.SendMessage("ReceiveEvent",true,SendMessageOptions.DontRequireReceiver);
            }
            buttonHead.material.color = Color.green;
        }
    }
}
