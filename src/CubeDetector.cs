/*
 * Captures the first object on layer 10 or 11 that enters the trigger and notifies the receivers.
 * It then swaps the object's rigidbody for a gravity-free, damped one on layer 0, and each physics
 * step pulls it to targetPos while shrinking it toward half size.
 */
using UnityEngine;
using System.Collections;

public class CubeDetector:MonoBehaviour
{
    public GameObject[] receivers;
    public Transform targetPos;
    private Transform controlCube;
    private Vector3 newScale;

    void OnTriggerEnter(Collider other)
    {
        if (!controlCube)
        {
            if (other.gameObject.layer == 10 || other.gameObject.layer == 11)
            {
                foreach (GameObject rec in receivers)
                {
                    rec.SendMessage("ReceiveEvent",true,SendMessageOptions.DontRequireReceiver);
                }
                controlCube = other.transform;
                Destroy(other.rigidbody);
                StartCoroutine("AddRigidbody");
            }
        }
    }

    IEnumerator AddRigidbody()
    {
        // Destroy only takes effect at the end of the frame, so waiting lets the old Rigidbody go
        // before AddComponent adds a new one.
        yield return new WaitForEndOfFrame();

        controlCube.gameObject.AddComponent<Rigidbody>();
        controlCube.rigidbody.useGravity = false;
        controlCube.gameObject.layer = 0;
        controlCube.rigidbody.drag = 2;
        controlCube.rigidbody.angularDrag = 2;
        
        newScale = controlCube.localScale/2;
    }


    void FixedUpdate()
    {
        if (controlCube)
        {
            controlCube.rigidbody.velocity = (targetPos.position - controlCube.position) * 5;
            controlCube.localScale = Vector3.Lerp(controlCube.localScale, newScale, Time.fixedDeltaTime);
        }
    }


}
