/*
 * While a Player-tagged collider is in the trigger, each Use press launches a fresh copy of the
 * cube prefab from spawnPos. With oneTimeSpawn set, the previous copy is sent Die before the next
 * launch.
 */
using UnityEngine;

public class CubeSpawner:MonoBehaviour
{
    public Rigidbody cube;
    public Transform spawnPos;
    private Rigidbody spawnedCube;
    private bool inRange;

    public bool oneTimeSpawn = true;
    
    
    void Update()
    {
        if (Input.GetButtonDown("Use") && inRange)
        {
        if (spawnedCube && oneTimeSpawn)
        {
            spawnedCube.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
        }
        spawnedCube = Instantiate(cube) as Rigidbody;
        spawnedCube.transform.position = spawnPos.position;
        spawnedCube.rotation = spawnPos.rotation;
        // Force and torque are relative, so the launch arc follows the spawnPos rotation set just
        // above.
        spawnedCube.AddRelativeForce(new Vector3(-2.5f, 8.25f, 0), ForceMode.Impulse);
        spawnedCube.AddRelativeTorque(new Vector3(0, 0, 50), ForceMode.Impulse);
        

        
        }
    
    }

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



}
