using UnityEngine;

public class TeleportTrigger : MonoBehaviour {

	public string targetLevel;
	public float delay;

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			Level.level.effectColour = new Color(0f, 0f, 0f, 1f);
			// Fades to black first and loads after 0.5 s; the delay field is not used.
			Invoke("ChangeLevel", 0.5f);
		}
	}

	void ChangeLevel() {
		Application.LoadLevel(targetLevel);
	}
}
