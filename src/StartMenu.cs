/*
 * Draws the start menu with a randomly chosen splash line, the title image, and buttons that load
 * firstLevel or quit.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour {

	public string[] splashText;
	private string drawSplash;

	public string firstLevel;

	public Texture2D spikesTitle;

	void Start() {
		// Random.value can be 1, which would give an index equal to Length, so that one wraps to 0;
		// splashText must be non-empty.
		int choice = (int)(Random.value * splashText.Length) % splashText.Length;

		drawSplash = splashText[choice];

		// Leaving a level through Quit Game in its pause menu leaves the time scale near zero and
		// the cursor locked, so both are reset here.
		Time.timeScale = 1f;
		Screen.lockCursor = false;
		Screen.showCursor = true;
	}

	void OnGUI() {
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 275, 115, 400, 200));
		GUILayout.BeginHorizontal();

		GUILayout.Box(drawSplash);

		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// The title image and the splash box share the same left offset of 275 from the screen
		// centre.
		GUI.Label(new Rect(Screen.width / 2 - 275, 48, 1024, 64), spikesTitle);

		GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 125, 400, 400));
		GUILayout.BeginVertical("box");

		if (GUILayout.Button("Start Game")) {
			Application.LoadLevel(firstLevel);
		}

		GUILayout.Space(20f);

		if (GUILayout.Button("Exit Game")) {
			Application.Quit();
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();

	}
}
