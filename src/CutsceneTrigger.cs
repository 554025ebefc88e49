/*
 * Takes over the view for a short scripted camera move. When the player enters the trigger (only
 * if triggerActivated is set) or a ReceiveEvent message arrives, StealCamera turns off the main
 * and secondary cameras, player control, mouse look and the HUD, and places the cutscene camera at
 * startPos. After startDelay, StartCutscene lets Update ease the camera toward endPos. After
 * endDelay more, EndCutscene restores everything and destroys the camera, both markers and this
 * component.
 */
using UnityEngine;

public class CutsceneTrigger : MonoBehaviour {

	public Transform cutsceneCam;
	public Camera mainCam;
	public Camera secCam;

	public bool movingPlat;

	public bool triggerActivated;

	public Transform startPos;
	public Transform endPos;

	public float moveSpeed;
	public float startDelay;
	public float endDelay;

	public MouseLook mouseX;
	public MouseLook mouseY;	
	public CharacterMotor charMot;


	private bool doCutscene;

	void OnTriggerEnter(Collider other) {
		if (triggerActivated && other.tag == "Player") {
			StealCamera();
		}
	}

	void ReceiveEvent() {
		StealCamera();
	}

	void StealCamera() {
		if (!doCutscene) {	
			mainCam.enabled = false;
			secCam.enabled = false;

			charMot.canControl = false; 
			mouseX.enabled = false;
			mouseY.enabled = false;

			cutsceneCam.camera.enabled = true;

			cutsceneCam.position = startPos.position;
			cutsceneCam.rotation = startPos.rotation;

			Level.level.ToggleHUD(false);
			
			Invoke("StartCutscene", startDelay);
		}
	}

	void StartCutscene() {
		doCutscene = true;

		if (movingPlat) {
			// With movingPlat set, the cutscene camera's object also gets a ReceiveEvent message
			// with true, and no error is raised if nothing there handles it.
			cutsceneCam.SendMessage("ReceiveEvent", true, SendMessageOptions.DontRequireReceiver);
		}

		Invoke("EndCutscene", endDelay);
	}

	void Update() {
		if (doCutscene) {
			// Each frame the camera covers the fraction moveSpeed * deltaTime of the remaining
			// gap, so it slows as it nears endPos. For example, moveSpeed 1 at 60 fps covers about
			// 1.7% per frame.
			cutsceneCam.position = Vector3.Lerp(cutsceneCam.position, endPos.position, moveSpeed * Time.deltaTime);
			cutsceneCam.rotation = Quaternion.Lerp(cutsceneCam.rotation, endPos.rotation, moveSpeed * Time.deltaTime);
		}
	}

	void EndCutscene() {
		mainCam.enabled = true;
		secCam.enabled = true;

		charMot.canControl = true; 
		mouseX.enabled = true;
		mouseY.enabled = true;

		Level.level.ToggleHUD(true);

		Destroy(cutsceneCam.gameObject);
		Destroy(startPos.gameObject);
		Destroy(endPos.gameObject);
		// Removes only this component, so the trigger's GameObject and collider stay in the scene.
		Destroy(this);
	}
}
