/*
 * Toggles every SwitchPlatform-tagged object between solid and invisible non-solid each time the
 * player jumps from the ground. Start first hides platforms with disabled colliders and then runs
 * one switch, so the set that is solid in the scene begins non-solid and the other set becomes
 * solid.
 */
using UnityEngine;
using System.Collections;

public class JumpSwitch:MonoBehaviour
{
    public CharacterMotor charMot;
    private bool onGround;
    private GameObject[] platforms;

    void Start()
    {
        platforms = GameObject.FindGameObjectsWithTag("SwitchPlatform");

        foreach (GameObject plat in platforms)
        {
            if (!plat.collider.enabled)
            {
                plat.GetComponent<MaterialController>().ChangeAlpha(0);
            }
        }
        StartCoroutine("SwitchPlatforms");
    }

    void Update()
    {
        if (charMot.grounded)
        {
            onGround = true;
        }
        else
        {
            onGround = false;
        }
            
        if (onGround && Input.GetButtonDown("Jump"))
        {
            StartCoroutine("SwitchPlatforms");
        }
    }

    IEnumerator SwitchPlatforms()
    {
        // The flip happens at the end of the frame, after that frame's updates have read the old
        // collider states.
        yield return new WaitForEndOfFrame();

        foreach (GameObject plat in platforms)
        {
            if (plat.collider.enabled)
            {
                plat.collider.enabled = false;
                plat.GetComponent<MaterialController>().ChangeAlpha(0);
            }
            else
            {
                plat.collider.enabled = true;
                plat.GetComponent<MaterialController>().ChangeColour(plat.GetComponent<MaterialController>().defaultColour);
            }
        }
    }
}
