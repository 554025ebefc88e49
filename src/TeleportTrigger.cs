using UnityEngine;

public class TeleportTrigger : MonoBehaviour {

	public string targetLevel;
	public float delay;

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			Level.level.effectColour = Color.black;
			// Fades to black first and loads after delay.
			Invoke("ChangeLevel", delay);
		}
	}

	void ChangeLevel() {
		Application.LoadLevel(targetLevel);
	}
}
