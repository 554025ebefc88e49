/*
 * Toggles the player's climbing on entry and again on exit, so the state stays right only while
 * enters and exits alternate.
 */
using UnityEngine;

public class LadderTrigger:MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<PlayerControl>().ToggleClimbing();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<PlayerControl>().ToggleClimbing();
        }
    }
}
