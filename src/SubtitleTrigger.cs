/*
 * Shows its subtitle on each player entry. A positive displayCounter limits how many times, while
 * the default -1 never reaches zero.
 */
using UnityEngine;

public class SubtitleTrigger : MonoBehaviour {

	public string subtitleText;
	public float subtitleTime;

	public int displayCounter = -1;

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			Level.level.SubtitleText(subtitleText, subtitleTime);

			displayCounter--;

			if (displayCounter == 0) {
				Destroy(gameObject);
			}

		}
	}
}
