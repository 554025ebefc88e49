/*
 * Gives a physics object health from 0 to 200 with damage materials, and a death that lifts it,
 * spins it and shrinks it away.
 */
using UnityEngine;
using System.Collections;

public class PhysicsObject:MonoBehaviour
{
    public Material damagedVersion;
    public Material ruinedVersion;
    private int damageLevel;

    private bool dying;
    private float invincibleTime;
    public float health = 200;

    public void ChangeHealth(float healthAmount, float damageTime,bool immediateDamage)
    {
        if (Time.time > invincibleTime || immediateDamage)
        {
            if (!dying)
            {
                health += healthAmount;
                health = Mathf.Clamp(health, 0, 200);
                if (health == 0)
                {
                    StartCoroutine("Die");

                }
                else if (damageLevel < 2 && health < 50)
                {
                    damageLevel = 2;
                    renderer.material = ruinedVersion;
                }
                else if (damageLevel < 1 && health < 100)
                {
                    damageLevel = 1;
                    renderer.material = damagedVersion;
                }
                invincibleTime = Time.time + damageTime;
            }
        }
    }


    public IEnumerator Die()
    {
        if (!dying)
        {
            dying = true;
            rigidbody.useGravity = false;
            rigidbody.velocity *= 0.2f;
            rigidbody.AddForce(new Vector3(0, 5, 0), ForceMode.Impulse);
            rigidbody.AddRelativeTorque(new Vector3(2.5f,2.5f,2.5f),ForceMode.Impulse);
            Vector3 initScale = transform.localScale;

            // Scale falls by 1/45 of the starting size each rendered frame, so the shrink lasts 45
            // frames however long they take.
            for (float i = 45; i > 0; i--)
            {

                transform.localScale = initScale * (i / 45);
                yield return new WaitForEndOfFrame();
            }

            Destroy(gameObject);
        }
    }


}
