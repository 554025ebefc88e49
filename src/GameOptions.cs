/*
 * Holds the display and audio settings in a static instance that is set in Start. Start loads the
 * saved values from options.dat in the persistent data path, except on web players, and then
 * applies them. Level's pause menu edits the fields directly and calls the Set methods and
 * ChangeAntialias. Save writes the fields in a fixed binary order, and Load reads them back in
 * that same order after checking a leading marker.
 */
using UnityEngine;
using System.IO;
using System;

public class GameOptions : MonoBehaviour {

	/// <summary>
	/// Load accepts a file only if its first Int32 equals this value, and Save always writes it
	/// first.
	/// </summary>
	private const int OptionsFileMarker = 0x4F505431;

	[HideInInspector] public static GameOptions options;
	public Light mainLight;
	public bool showSubtitles = true;
	public bool useVsync = true;
	public bool showShadows = true;
	public float shadowStrength = 0.5f;
	public float shadowDistance = 100f;
	public float audioLevel = 0.5f;
	[HideInInspector] public int antiAlias;
	public bool useAniso = true;

	[HideInInspector] public bool canSave = true;

	void Start() {
		options = this;

		if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {

			// On web players nothing is loaded, so the Inspector defaults stay in effect.
			canSave = false;

		} else {
			Load();
		}

		SetVsync();
		SetShadows();
		SetAnisoTextures();
		// A step of 0 only clamps the loaded or default value and pushes it to QualitySettings.
		ChangeAntialias(0);

		mainLight.shadowStrength = shadowStrength;
		QualitySettings.shadowDistance = shadowDistance;

		AudioListener.volume = audioLevel;
	}

	void Update() {
		// While a Level exists and is paused, the slider values are pushed every frame, so changes
		// made in the pause menu take effect at once.
		if (Level.level && Level.level.paused) {
			QualitySettings.shadowDistance = shadowDistance;
			mainLight.shadowStrength = shadowStrength;
			AudioListener.volume = audioLevel;
		}
	}
	
	public void SetVsync() {
		if (useVsync) {
			QualitySettings.vSyncCount = 1;
		}
		else {
			QualitySettings.vSyncCount = 0;
		}	
	}

	public void SetShadows() {
		if (showShadows) {
			mainLight.shadows = LightShadows.Hard;
		}
		else {
			mainLight.shadows = LightShadows.None;
		}
	}

	public void SetAnisoTextures() {
		if (useAniso) {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
		}
		else {
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
		}
	}

	/// <summary>
	/// Steps move through 0, 2, 4 and 8 when called with ±2, and the result is clamped to 0..8. For
	/// example, 4 + 2 gives 6 and becomes 8, and 8 - 2 gives 6 and becomes 4.
	/// </summary>
	public void ChangeAntialias(int amount) {
		antiAlias += amount;

		// 6 is no sample count, so a step onto it goes on to the next one.
		if (antiAlias == 6) {
			antiAlias = amount < 0 ? 4 : 8;
		}

		if (antiAlias > 8) {
			antiAlias = 8;
		} else if (antiAlias < 0) {
			antiAlias = 0;
		}

		QualitySettings.antiAliasing = antiAlias;
	}

	public void Save() {
	    FileStream file = File.Create(Application.persistentDataPath + "/options.dat");
	    BinaryWriter writer = new BinaryWriter(file);

	    // The write order here must match the read order in Load field for field, or the values
	    // will be read into the wrong fields.
	    writer.Write(OptionsFileMarker);
	    writer.Write(showSubtitles);
	    writer.Write(useVsync);
	    writer.Write(showShadows);
	    writer.Write(shadowStrength);
	    writer.Write(shadowDistance);
	    writer.Write(audioLevel);
	    writer.Write(antiAlias);
	    writer.Write(useAniso);
	    writer.Close();
	}

	public void Load() {
	    if (File.Exists(Application.persistentDataPath + "/options.dat")) {

	    	FileStream file = File.Open(Application.persistentDataPath + "/options.dat", FileMode.Open);
	    	BinaryReader reader = new BinaryReader(file);

	    	// Values are read into this temporary object first, so a wrong marker or a short file
	    	// leaves every field unchanged.
	    	OptionsData data = null;

	    	try {
	    		if (reader.ReadInt32() == OptionsFileMarker) {
	    			data = new OptionsData();
	    			data.showSubtitles = reader.ReadBoolean();
	    			data.useVsync = reader.ReadBoolean();
	    			data.showShadows = reader.ReadBoolean();
	    			data.shadowStrength = reader.ReadSingle();
	    			data.shadowDistance = reader.ReadSingle();
	    			data.audioLevel = reader.ReadSingle();
	    			data.antiAlias = reader.ReadInt32();
	    			data.useAniso = reader.ReadBoolean();
	    		}
	    	} catch (EndOfStreamException) {
	    		data = null;
	    	}
		    
      		reader.Close();

      		if (data != null) {
      			showSubtitles = data.showSubtitles;
      			useVsync = data.useVsync;
      			showShadows = data.showShadows;
      			shadowStrength = data.shadowStrength;
      			shadowDistance = data.shadowDistance;
      			audioLevel = data.audioLevel;
      			antiAlias = data.antiAlias;
      			useAniso = data.useAniso;
      		}
		}
	}
}

/// <summary>
/// Holds one set of values read by Load until the whole record has been read.
/// </summary>
[Serializable()]
class OptionsData {
	public bool showSubtitles;
	public bool useVsync;
	public bool showShadows;
	public float shadowStrength;
	public float shadowDistance;
	public float audioLevel;
	public int antiAlias;
	public bool useAniso;
}
