/*
 * While a Player-tagged collider is inside the trigger, pressing Use sends ReceiveEvent(true) to
 * every receiver and turns the button green; further presses send the event again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonPress:MonoBehaviour
{
    public List<GameObject> receivers;
    public Renderer buttonRend;
    private bool inRange;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            inRange = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            inRange = false;
        }
    }

    void Update()
    {
        if (Input.GetButtonDown("Use") && inRange)
        {
            foreach (GameObject rec in receivers)
            {
                // True marks the event as permanent for receivers such as MovingPlatform.
                rec.SendMessage("ReceiveEvent",true,SendMessageOptions.DontRequireReceiver);
            }
            buttonRend.material.color = Color.green;
        }
    }
}
