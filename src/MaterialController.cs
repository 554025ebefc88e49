/*
 * Drives one renderer's material. When useColour is set, the colour eases toward a target set
 * through ChangeColour or ChangeAlpha. The texture offset scrolls at moveX and moveY per second.
 * When useAnimation is set, a chain of Invoke calls cycles through animTextures, holding each one
 * for its duration.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimatedTexture {
	public string name;
	public Texture2D texture;
	public float duration;
}

public class MaterialController : MonoBehaviour {

	private Color targetColour;
	public Color defaultColour;

	private Renderer thisRend;

	public float moveX;
	public float moveY;

	public List<AnimatedTexture> animTextures;
	/// <summary>
	/// Starts at -1 so the first ChangeTexture shows entry 0.
	/// </summary>
	private int currTexture = -1;
	public bool useColour = true;

	public bool useAnimation;

	void Start() {
		thisRend = renderer;

		if (useColour) {
			targetColour = defaultColour;
		}
		
		if (useAnimation) {
			ChangeTexture();
		}
	}

	void Update() {
		if (useColour) {
			thisRend.material.color = Color.Lerp(thisRend.material.color, targetColour, Time.deltaTime * 10f);
		}

		thisRend.material.mainTextureOffset += new Vector2(moveX, moveY) * Time.deltaTime;
	}

	/// <summary>
	/// Needs at least one entry. With 3 entries, index 2 advances to 3, which equals Count and
	/// wraps to 0. Each call schedules the next one after the shown entry's duration.
	/// </summary>
	void ChangeTexture() {
		currTexture ++;

		if (currTexture == animTextures.Count) {
			currTexture = 0;
		}

		thisRend.material.mainTexture = animTextures[currTexture].texture;

		Invoke ("ChangeTexture", animTextures[currTexture].duration);
	}

	public void SetTexture(Texture2D texture) {
		thisRend.material.mainTexture = texture;
		// Point filtering is set on the texture itself, not just on this material.
		thisRend.material.mainTexture.filterMode = FilterMode.Point;
	}

	public void ChangeColour(Color newColour) {
		targetColour = newColour;
	}

	public void ChangeAlpha(float newAlpha) {
		// Only the alpha of the target changes, and it shows only when useColour is set.
		targetColour.a = newAlpha;
	}
}
