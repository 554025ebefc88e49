/*
 * Makes this transform the player's respawn point when the player enters the trigger.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			if (Level.level.currentSpawn != transform) {
				Level.level.currentSpawn = transform;
			}
		}
	}
}
