/*
 * Lets the player push or carry rigidbodies in front of the camera. Fire1 gives a held object, or
 * else the one under the screen centre, an impulse of 32.5 along the view; Fire2 toggles carrying.
 * A carried object has gravity off, is steered by velocity toward firePos every physics step, and
 * is dropped when it gets more than 7.5 m from the gun. Pickup changes the layer of some objects
 * and DropTarget restores it, but DropTarget leaves target set, so callers clear it afterwards.
 */
using UnityEngine;

public class ForceGun:MonoBehaviour
{
    /// <summary>
    /// Refers to the instance whose Start ran last.
    /// </summary>
    public static ForceGun forceGun;

    public Transform firePos;
    private Ray ray;
    private RaycastHit hitObject;
    public LayerMask mask;

    public Rigidbody target;

    private bool forwardObj;
    private bool debrisObj;
    private float distanceTimer;


    void Start()
    {
        forceGun = this;
    }

    void Update()
    {
        if (!Level.level.paused)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                ShootTarget();
            }
            else if (Input.GetButtonDown("Fire2"))
            {
                if (!target && !Level.level.dying)
                {
                    PickupTarget();
                }
                else if (target)
                {
                    DropTarget();
                    target = null;
                }
            }
        }
    }


    void FixedUpdate()
    {
        if (target)
        {
            // Velocity proportional to the gap acts as a spring: 0.5 m away gives 5 m/s toward
            // firePos.
            target.velocity = (firePos.position - target.transform.position) * 10;

            if (forwardObj)
            {
                target.transform.forward = Vector3.Lerp(target.transform.forward,Camera.main.transform.forward,Time.deltaTime*10);
            }

            // distanceTimer gives one second after pickup before this distance check applies.
            if (Vector3.Distance(transform.position, target.transform.position) > 7.5f && Time.time > distanceTimer)
            {
                DropTarget();
                target = null;
            }
        }

    }


    void ShootTarget()
    {
            if (target)
            {
            target.AddForce(Camera.main.transform.forward * 32.5f, ForceMode.Impulse);
            DropTarget();
            target = null;
            }
            else
            {
            ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
            Physics.Raycast(ray, out hitObject, 7.5f, mask);
            
            Rigidbody newTarget = hitObject.rigidbody;

            if (newTarget)
            {
                newTarget.AddForceAtPosition(Camera.main.transform.forward * 32.5f, hitObject.point, ForceMode.Impulse);
            }
        }
    }

    void PickupTarget()
    {
        ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        Physics.Raycast(ray, out hitObject, 7.5f, mask);

        Rigidbody newTarget = hitObject.rigidbody;

        if (newTarget)
        {
            // Layer 10 objects move to layer 11 while held, layer 13 cannons switch through
            // LaserCannon.Pickup, and layer 8 objects keep their layer; any other layer is not
            // picked up.
            if (newTarget.gameObject.layer == 10)
            {
                newTarget.gameObject.layer = 11;
                forwardObj = false;
                debrisObj = false;
                target = newTarget;
                target.useGravity = false;
                target.angularDrag = 2;
                distanceTimer = Time.time + 1;
            }
            else if (newTarget.gameObject.layer == 13)
            {
                newTarget.GetComponent<LaserCannon>().Pickup();
                forwardObj = true;
                debrisObj = false;
                target = newTarget;
                target.useGravity = false;
                target.angularDrag = 2;
                distanceTimer = Time.time + 1;
            }
            else if(newTarget.gameObject.layer == 8)
            {
                forwardObj = false;
                debrisObj = true;
                target = newTarget;
                target.useGravity = false;
                target.angularDrag = 2;
                distanceTimer = Time.time + 1;
            }
        }
    }

    /// <summary>
    /// Needs a non-null target; the layer goes back to 10, or to 13 through LaserCannon.Drop, while
    /// layer 8 objects are left as they are.
    /// </summary>
    public void DropTarget()
    {
        if (forwardObj)
        {
            target.GetComponent<LaserCannon>().Drop();
        }
        else if (!debrisObj)
        {
            target.gameObject.layer = 10;
        }
        target.useGravity = true;
        target.angularDrag = 0.05f;
    }

    private void DestroyTarget()
    {
        target.gameObject.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
        DropTarget();
    }
}
