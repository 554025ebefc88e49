/*
 * Draws a laser from laserTip, and also from attackTip on attack turrets, rebuilding it every
 * physics step. CastRay follows the beam through objects tagged Reflection, using one pooled
 * LineRenderer and hit particle per bounce. It pushes rigidbodies it touches, signals
 * LaserDetector objects and, depending on the turret kind, damages the player, physics objects or
 * other cannons. ChangeHealth counts down to Die, which burns for 2.5 s before Explode blasts
 * nearby bodies and removes the cannon with all its pooled objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaserCannon:MonoBehaviour
{
    public Transform laserTip;
    public LineRenderer rayLine;
    public Transform jointParticle;
    /// <summary>
    /// Pools indexed by bounce number: entry n draws segment n of the main beam and marks its hit
    /// point.
    /// </summary>
    List<LineRenderer> lasers;
    List<Transform> particles;

    public bool attackTurret;
    public bool wallTurret;
    public Transform attackTip;
    List<LineRenderer> attackLasers;
    List<Transform> attackParticles;
    public float damageAmount;

    private float laserWidth;
    private List<LineRenderer> laserArray;
    private List<Transform> particleArray;

    private bool undamaged = true;
    private bool dying;
    private float invincibleTime;

    public List<ParticleSystem> fires;
    public Material damagedVersion;
    public GameObject deadVersion;

    private Ray ray;
    private RaycastHit hitObject;
    public List<GameObject> colliders;
    public float health = 200;
    public LayerMask mask;

    void Start()
    {
        lasers = new List<LineRenderer>();
        particles = new List<Transform>();

        if (attackTurret)
        {
            attackLasers = new List<LineRenderer>();
            attackParticles = new List<Transform>();
        }
    }

    void FixedUpdate()
    {
        // Everything is hidden first; CastRay re-enables only the segments used this step, so
        // shorter beams leave no stale lines.
        foreach (LineRenderer line in lasers)
        {
            line.enabled = false;
        }
        foreach (Transform part in particles)
        {
            // Parks particles far away instead of disabling them; a segment that hits nothing
            // leaves its particle there.
            part.position = new Vector3(5000, 5000, 5000);
        }

        if (attackTurret)
        {
            foreach (LineRenderer line in attackLasers)
            {
                line.enabled = false;
            }
            foreach (Transform part in attackParticles)
            {
                part.position = new Vector3(5000, 5000, 5000);
            }
        }

        laserWidth = Mathf.Sin(Time.time) / 75 + 0.105f;

        CastRay(0, laserTip.position, laserTip.forward,false);

        if (attackTurret)
        {
            CastRay(0, attackTip.position, attackTip.forward,true);
        }
    }


    /// <summary>
    /// Recursive: laserArray and particleArray are fields pointed at the main or attack pools, and
    /// each call uses index rayIndex, creating that entry when the pool is exactly that long.
    /// </summary>
    private void CastRay(int rayIndex, Vector3 startPos, Vector3 rayDirection,bool attack)
    {
        if (attack)
        {
            laserArray = attackLasers;
            particleArray = attackParticles;
        }
        else
        {
            laserArray = lasers;
            particleArray = particles;
        }
        

        if (laserArray.Count == rayIndex)
        {
            laserArray.Add(Instantiate(rayLine) as LineRenderer);
        }
        else
        {
            laserArray[rayIndex].enabled = true;
        }


        ray = new Ray(startPos, rayDirection);
        laserArray[rayIndex].SetPosition(0, startPos);
        laserArray[rayIndex].SetWidth(laserWidth, laserWidth);

        if (Physics.Raycast(ray, out hitObject, 250, mask))
        {
            laserArray[rayIndex].SetPosition(1, hitObject.point);



            if (particleArray.Count == rayIndex)
            {
                particleArray.Add(Instantiate(jointParticle) as Transform);
            }
            particleArray[rayIndex].position = hitObject.point;
            particleArray[rayIndex].forward = hitObject.normal;

            if (hitObject.rigidbody)
            {
                // Pushes along the beam with 25 units of default-mode force on each step the beam
                // stays on the body.
                hitObject.rigidbody.AddForceAtPosition(rayDirection * 25, hitObject.point);
            }


            // Reflection recursion stops at index 250, so one beam draws at most 251 segments.
            if (hitObject.transform.tag == "Reflection" && rayIndex < 250)
            {
                CastRay(rayIndex + 1, hitObject.point, Vector3.Reflect(ray.direction, hitObject.normal),attack);

            }
            else if (hitObject.transform.tag == "LaserDetector")
            {
                hitObject.transform.SendMessage("OnLaserReceive", SendMessageOptions.DontRequireReceiver);
            }
            else if (attack && hitObject.transform.tag == "Player")
            {
                Level.level.ChangeHealth(-damageAmount, 0.05f,false);
            }
            else if (attack && (hitObject.transform.gameObject.layer == 10 || hitObject.transform.gameObject.layer == 11))
            {
                hitObject.transform.GetComponent<PhysicsObject>().ChangeHealth(-damageAmount, 0.05f,false);
            }
            else if ((attack || wallTurret) && (hitObject.transform.gameObject.layer == 13 || hitObject.transform.gameObject.layer == 14))
            {
                hitObject.transform.GetComponent<LaserCannon>().ChangeHealth(-damageAmount, 0.05f, false);
            }

        }
        else
        {
            // A miss draws the full 250 m length.
            laserArray[rayIndex].SetPosition(1, ray.GetPoint(250));
        }


        
    }

    public void ChangeHealth(float healthAmount, float damageTime,bool immediateDamage)
    {
        // Each hit opens a window of damageTime seconds: at 0.05 s, further non-immediate damage
        // is ignored until Time.time passes that point, while immediateDamage skips the wait.
        if (Time.time > invincibleTime || immediateDamage)
        {
            if (!dying)
            {
                health += healthAmount;
                // Health is held in 0 to 200, and death starts only at exactly 0.
                health = Mathf.Clamp(health, 0, 200);
                    if (health == 0)
                    {
                            StartCoroutine("Die");
                    }
                    invincibleTime = Time.time + damageTime;
                }
            }
        }


    /// <summary>
    /// Runs once: the dying flag blocks repeat calls and any further health change during the 2.5 s
    /// burn.
    /// </summary>
    public IEnumerator Die()
    {
        if (!dying)
        {
            dying = true;
            
            
            foreach (ParticleSystem fire in fires)
            {
                fire.Play();
            }

            yield return new WaitForSeconds(2.5f);

            Explode();
        }
    }

    void Explode()
    {
        Instantiate(deadVersion, transform.position, transform.rotation);

        Vector3 explodePos = transform.position;
        Collider[] nearColliders = Physics.OverlapSphere(explodePos, 10); // Radius of explosion 10m

        foreach (Collider hit in nearColliders)
        {
            if (hit.rigidbody)
            {
                // Bodies hit directly get impulse 10; colliders without one push their parent's
                // rigidbody with 5 and a larger upward lift of 2.
                hit.rigidbody.AddExplosionForce(10f, explodePos, 10f, 0.1f, ForceMode.Impulse);
            }
            else if(hit.transform.parent && hit.transform.parent.rigidbody)
            {
                hit.transform.parent.rigidbody.AddExplosionForce(5f, explodePos, 10f, 2, ForceMode.Impulse);
            }

        }

        // Pooled lines and particles were instantiated without a parent, so they are destroyed
        // here or they would outlive the cannon.
        foreach (LineRenderer line in lasers)
        {
            Destroy(line.gameObject);
        }
        foreach (Transform particle in particles)
        {
            Destroy(particle.gameObject);
        }

        if (attackTurret)
        {

            foreach (LineRenderer line in attackLasers)
            {
                Destroy(line.gameObject);
            }
            foreach (Transform particle in attackParticles)
            {
                Destroy(particle.gameObject);
            }
        }


        Destroy(gameObject);
    }

    /// <summary>
    /// Held cannons use layer 14 and free ones layer 13, set on this object and on each listed
    /// collider object; HarmField and CastRay treat both layers alike.
    /// </summary>
    public void Pickup()
    {
        gameObject.layer = 14;
        
        foreach (GameObject obj in colliders)
        {
            obj.layer = 14;
        }
    }

    public void Drop()
    {
        gameObject.layer = 13;

        foreach (GameObject obj in colliders)
        {
            obj.layer = 13;
        }
    }

}
