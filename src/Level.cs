/*
 * Runs one level: the pause menu, the HUD, player health, death and respawn, and subtitles. Its
 * static instance lets trigger scripts reach it to move the spawn point, apply damage, show
 * subtitles or hide the HUD. The pause menu edits GameOptions directly and saves it on resume and
 * on quit. A full-screen quad eases toward effectColour each frame to give the death tint and
 * fades.
 */
using UnityEngine;

public class Level : MonoBehaviour {

	/// <summary>
	/// Null until a Level's Start has run, and every caller dereferences it without a check.
	/// </summary>
	public static Level level;

	public string levelName;

	public bool showGUI = true;

	public Transform player;
	public MouseLook mouseX;
	public MouseLook mouseY;
	public float health = 100f;
	public Camera secCam;
	/// <summary>
	/// Starts as a new empty object holding the player's starting pose, so it does not follow the
	/// player. A Checkpoint can later replace it with its own transform.
	/// </summary>
	[HideInInspector] public Transform currentSpawn;
	[HideInInspector] public bool dying;
	[HideInInspector] public float experience;

	/// <summary>
	/// Time.time before which ChangeHealth ignores calls that are not immediate.
	/// </summary>
	private float invincibleTime;

	public Renderer effectQuad;
	public Color effectColour;

	[HideInInspector] public bool paused;
	private bool showName = true;
	private bool showControls;
	public Texture2D controlImage;

	private string subtitleText;
	private float subtitleTime;

	public Texture2D crosshairs;

	void Start() {
		level = this;

		Screen.showCursor = false;
		Screen.lockCursor = true;

		// The quad starts black and fades toward effectColour through Update.
		effectQuad.material.color = Color.black;
		currentSpawn = new GameObject().transform;
		currentSpawn.position = player.position;
		currentSpawn.rotation = player.rotation;

		// The pause menu leaves the time scale near zero, and it carries over when Restart Level
		// reloads the scene, so it is reset here.
		Time.timeScale = 1f;

		Invoke("RemoveName", 10f);
	}

	void Update() {
		if (Input.GetButtonDown("Pause")) {
			if (paused) {
				ResumeGame();
			}
			else {
				PauseGame();
			}
		}

		if (Input.GetButtonDown("ToggleHUD")) {
			ToggleHUD(!showGUI);
		}

		// The quad covers 10 * deltaTime of the remaining colour gap each frame, so at 60 fps that
		// is about a sixth per frame. PlayerDie, PlayerRespawn and TeleportTrigger drive it by
		// setting effectColour.
		effectQuad.material.color = Color.Lerp(effectQuad.material.color, effectColour, Time.deltaTime * 10f);

		if (!paused && Input.GetMouseButtonDown(0)) {
			Screen.lockCursor = true;
			Screen.showCursor = false;
		}
	}

	void OnGUI() {
		if (paused) {

			if (showControls) {
				GUI.Label(new Rect(Screen.width / 2 - 256, Screen.height/2 - 256, 512, 512), controlImage);

				if (GUI.Button(new Rect(Screen.width / 2 - 256, Screen.height/2 + 200, 512, 25), "Back to Pause Menu")) {
					showControls = false;
				}

			} else {

				GUI.Box(new Rect(Screen.width/4, 25, Screen.width / 2, 25), levelName);

				GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, Screen.height/2 - 200, 400, 325));
				GUILayout.BeginVertical("box");

				if (GUILayout.Button("Return to Game")) {
					ResumeGame();
				}

				GameOptions.options.showSubtitles = GUILayout.Toggle(
					GameOptions.options.showSubtitles, "Show Subtitles? - display text at bottom of screen");

				GameOptions.options.useVsync = GUILayout.Toggle(
					GameOptions.options.useVsync,"Use Vsync? - wait until monitor refresh rate to draw a frame");
				// OnGUI runs several times per frame, so these Set calls push the toggle states
				// every pass while the menu is open.
				GameOptions.options.SetVsync();

				GameOptions.options.showShadows = GUILayout.Toggle(
					GameOptions.options.showShadows, "Shadows? - draw hard shadows onto level geometry");
				GameOptions.options.SetShadows();

				GameOptions.options.useAniso = GUILayout.Toggle(
					GameOptions.options.useAniso, "Anisotropic Filtering? - textures look smoother over distance");
				GameOptions.options.SetAnisoTextures();

				GUILayout.BeginHorizontal();
				if (GUILayout.Button(" - ")) {
					// GameOptions.ChangeAntialias skips 6, so these buttons step through 0, 2, 4
					// and 8.
					GameOptions.options.ChangeAntialias(-2);
				}

				GUILayout.Label("Antialiasing Level - smoothing of model edges");

				if (GUILayout.Button(" + ")) {
					GameOptions.options.ChangeAntialias(2);
				}
				GUILayout.EndHorizontal();	

				GUILayout.BeginHorizontal();
				GUILayout.Label("Shadow Strength");
				// The sliders only store values, and GameOptions.Update applies them while the
				// game is paused.
				GameOptions.options.shadowStrength = GUILayout.HorizontalSlider(
					GameOptions.options.shadowStrength, 0f, 1f);
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				GUILayout.Label("Shadow Distance");
				GameOptions.options.shadowDistance = GUILayout.HorizontalSlider(
					GameOptions.options.shadowDistance, 0f, 200f);
				GUILayout.EndHorizontal();

				GUILayout.Label("[Hint: turn down shadow distance to increase shadow quality]");

				GUILayout.BeginHorizontal();
				GUILayout.Label("Audio Level");
				GameOptions.options.audioLevel = GUILayout.HorizontalSlider(
					GameOptions.options.audioLevel, 0f, 1f );
				GUILayout.EndHorizontal();

				if (GUILayout.Button("Show Controls")) {
					showControls = true;
				}

				if (GUILayout.Button("Restart Level")) {
					Application.LoadLevel(Application.loadedLevel);
				}

				if (GUILayout.Button("Quit Game")) {
					QuitGame();
				}

				GUILayout.EndVertical();
				GUILayout.EndArea();

			}

		} else if (showGUI) {

			// A subtitle shows until the time set by SubtitleText, and only if subtitles are
			// turned on.
			if (Time.time < subtitleTime && GameOptions.options.showSubtitles) {
				GUI.Box(new Rect(10, Screen.height / 2 + 100, Screen.width - 20, 25), subtitleText);	
			}

			GUI.Label(new Rect(Screen.width / 2 - 32, Screen.height/2 - 32, 64, 64), crosshairs);

			GUI.Box(new Rect(25, 25, 100, 25), "Health: " + health);

			if (showName) {
				GUI.Box(new Rect(Screen.width/4, 25, Screen.width / 2, 25), levelName);
			}
		}
	}

	void RemoveName() {
		showName = false;
	}

	void PauseGame() {
		showControls = false;

		paused = true;
		// Game time slows to a ten-thousandth, so pending Invoke calls and the Time.time-based
		// timers here almost stop while paused.
		Time.timeScale = 0.0001f;

		mouseX.enabled = false;
		mouseY.enabled = false;

		Screen.showCursor = true;
		Screen.lockCursor = false;
	}

	void ResumeGame() {
		paused = false;
		Time.timeScale = 1f;

		mouseX.enabled = true;
		mouseY.enabled = true;

		Screen.lockCursor = true;
		Screen.showCursor = false;
		
		GameOptions.options.Save();
	}

	void QuitGame() {
		GameOptions.options.Save();
		Application.LoadLevel("StartMenu");
	}

	/// <summary>
	/// A positive amount heals and a negative one damages, and the result is clamped to 0..100. For
	/// example, health 30 with -50 becomes 0 and calls PlayerDie. Each accepted call, heals
	/// included, blocks further non-immediate calls for damageTime seconds. Immediate calls skip
	/// that window, but nothing is applied while dying.
	/// </summary>
	public void ChangeHealth(float healthAmount, float damageTime, bool immediateDamage) {
		if (Time.time > invincibleTime || immediateDamage) {
			if (!dying) {
				health += healthAmount;
				health = Mathf.Clamp(health, 0f, 100f);

				if (health == 0f) {
					PlayerDie();
				}

				invincibleTime = Time.time + damageTime;
			}
		}
	}

	/// <summary>
	/// The dying flag blocks health changes until PlayerRespawn runs 1.5 s later. Any object held
	/// by the ForceGun is dropped first.
	/// </summary>
	void PlayerDie () {
		dying = true;
		effectColour = new Color(0.25f, 0.2f, 0.2f, 1f);

		if (ForceGun.forceGun.target) {
			ForceGun.forceGun.DropTarget();
			ForceGun.forceGun.target = null;
		}

		Invoke("PlayerRespawn", 1.5f);
	}

	void PlayerRespawn () {
		player.position = currentSpawn.position;
		player.rotation = currentSpawn.rotation;
		// Resets the vertical look angle so the player faces level after respawning.
		mouseY.rotationY = 0f;

		dying = false;
		health = 100f;
		effectColour = Color.clear;
	}

	public void SubtitleText(string text, float time) {
		subtitleText = text;
		subtitleTime = Time.time + time;
	}

	/// <summary>
	/// The secondary camera is switched on and off with the HUD, which is how CutsceneTrigger hides
	/// it.
	/// </summary>
	public void ToggleHUD(bool isEnabled) {
		showGUI = isEnabled;
		secCam.enabled = showGUI;
	}
}
