/*
 * Hurts whatever stays in the trigger, depending on playerHarm and physicsHarm. The player loses
 * damageAmount through Level, objects on layers 10 or 11 run PhysicsObject.Die, and those on 13 or
 * 14 get Die sent up their hierarchy. It also pulses the width of the listed laser lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarmField:MonoBehaviour
{
    
    public float damageAmount = 5f;
    public float invincibleTime = 0.1f;
    public bool playerHarm;
    public bool physicsHarm;
    public bool instantDamage;
    public List<LineRenderer> lasers;
    private float laserWidth;

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && playerHarm)
        {
            Level.level.ChangeHealth(-damageAmount, invincibleTime,instantDamage);
            
        }

        else if (physicsHarm)
        {
            if (other.gameObject.layer == 10 || other.gameObject.layer == 11)
            {
                other.GetComponent<PhysicsObject>().StartCoroutine("Die");
            }
            else if (other.gameObject.layer == 13 || other.gameObject.layer == 14)
            {
                other.SendMessageUpwards("Die", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Update()
    {
        // Width swings between about 0.092 and 0.118 over a 2π-second cycle.
        laserWidth = Mathf.Sin(Time.time) / 75 + 0.105f;

        foreach (LineRenderer line in lasers)
        {
            line.SetWidth(laserWidth, laserWidth);
        }
    }



}
