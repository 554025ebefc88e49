/*
 * Slides two door parts between their starting positions and two open marker positions. They open
 * while a Player-tagged collider is in the trigger and close when it leaves.
 */
using UnityEngine;

public class AutoDoor:MonoBehaviour
{
    
    public Transform doorOne;
    public Transform doorTwo;
    Vector3 startOne;
    Vector3 startTwo;

    public Transform openOne;
    public Transform openTwo;
    private Vector3 lerpOne;
    private Vector3 lerpTwo;

    void Start()
    {
        startOne = doorOne.position;
        startTwo = doorTwo.position;
        lerpOne = startOne;
        lerpTwo = startTwo;
    }
    
    void Update()
    {
        // Eases toward the target: at 60 fps each frame covers about a sixth of the remaining gap,
        // so the doors slow as they arrive.
        doorOne.position = Vector3.Lerp(doorOne.position,lerpOne,Time.deltaTime*10);
        doorTwo.position = Vector3.Lerp(doorTwo.position,lerpTwo,Time.deltaTime*10);

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            lerpOne = openOne.position;
            lerpTwo = openTwo.position;


        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            lerpOne = startOne;
            lerpTwo = startTwo;


        }
    }
}
