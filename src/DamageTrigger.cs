/*
 * Applies healthAmount, with its damage time and immediate flag, to what enters the trigger. That
 * is the player's health in Level, the PhysicsObject on layers 10 or 11, or each LaserCannon on
 * the grandparent of a collider on layers 13 or 14.
 */
using UnityEngine;

public class DamageTrigger : MonoBehaviour {

	public float healthAmount;
	public float damageTime;
	public bool instantDamage;

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			Level.level.ChangeHealth(healthAmount, damageTime, instantDamage);
		}
		else if (other.gameObject.layer == 10 || other.gameObject.layer == 11) {
			other.GetComponent<PhysicsObject>().ChangeHealth(healthAmount, damageTime, instantDamage);

		} else if (other.gameObject.layer == 13 || other.gameObject.layer == 14) {
			LaserCannon[] lasers = other.transform.parent.parent.GetComponents<LaserCannon>();

			foreach (LaserCannon laser in lasers) {
				laser.ChangeHealth(healthAmount, damageTime, instantDamage);
			}
		}
	}
}
