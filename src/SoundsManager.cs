/*
 * Keeps the soundtrack source and a list of sound-effect sources at shared volume levels, capped
 * at 0.7 for effects and 0.4 for music. Awake sets the defaults, finds the OST object, copies the
 * on/off flags from TempPlayerManager.tPM when it exists, and registers its own click source.
 * Muting saves the current level in a backup field and sets it to zero. Unmuting restores the
 * saved level, and each toggle writes its flag back to tPM.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundsManager : MonoBehaviour {
	public List<AudioSource> towerSounds;
	public AudioSource OST;
	public float SFXVolume;
	public float OSTVolume;
	public float bckpSFX;
	public float bckpOST;

	public AudioSource buttonClick;

	public bool musicOn;
	public bool sfxOn;

	// Use this for initialization
	void Awake () {
		SFXVolume = bckpSFX = 0.7f;
		OSTVolume = bckpOST =0.4f;
		towerSounds = new List<AudioSource> ();
		OST = GameObject.Find ("OST").GetComponent<AudioSource> ();
		OST.volume = OSTVolume;

		if (TempPlayerManager.tPM != null) {
			musicOn = TempPlayerManager.tPM.musicOn;
			sfxOn = TempPlayerManager.tPM.sfxOn;
			SetInitialMusicAndSFX ();
		} else {
			musicOn = sfxOn = true;
		}

		// Registering after SetInitialMusicAndSFX still gives a muted click when effects are off,
		// because AddSFXTrack copies the already-zeroed SFXVolume.
		buttonClick = gameObject.AddComponent<AudioSource> ();
		buttonClick.clip = Resources.Load<AudioClip> ("Sounds/Click");
		AddSFXTrack (buttonClick);
	}

	// For tower shooting noises
	public void AddSFXTrack(AudioSource newSource) {
		newSource.volume = SFXVolume;
		towerSounds.Add (newSource);
	}

	/// <summary>
	/// TrimExcess then shrinks the list's spare capacity.
	/// </summary>
	public void RemoveSFXTrack(AudioSource oldSource) {
		towerSounds.Remove (oldSource);
		towerSounds.TrimExcess ();
	}

	/// <summary>
	/// Ignored while effects are muted, so the zero level stays put. A step that would pass 0.7 or
	/// go below 0 is dropped, not clamped: at 0.6, a +0.2 does nothing.
	/// </summary>
	public void ChangeSFXVolume(float mod) {
		if (sfxOn) {
			if (mod > 0) {
				if (SFXVolume + mod <= 0.7f) {
					SFXVolume += mod;
					foreach (AudioSource track in towerSounds) {
						track.volume = SFXVolume;
					}
				}
			} else if (SFXVolume + mod >= 0) {
				SFXVolume += mod;
				foreach (AudioSource track in towerSounds) {
					track.volume = SFXVolume;
				}
			}
		}
	}

	/// <summary>
	/// Same rules as the effects control, with a 0.4 cap.
	/// </summary>
	public void ChangeOSTVolume(float mod) {
		if (musicOn) {
			if (mod > 0) {
				if (OSTVolume + mod <= 0.4f) {
					OSTVolume += mod;
					OST.volume = OSTVolume;
				}
			} else if (OSTVolume + mod >= 0) {
				OSTVolume += mod;
				OST.volume = OSTVolume;
			}
		}
	}

	public void SetInitialMusicAndSFX() {
		// The backup is overwritten with the current level, so a later unmute restores the
		// default.
		if (!musicOn) {
			bckpOST = OSTVolume;
			OSTVolume = 0;
			OST.volume = OSTVolume;
		}

		if (!sfxOn) {
			bckpSFX = SFXVolume;
			SFXVolume = 0;
			foreach (AudioSource track in towerSounds) {
				track.volume = SFXVolume;
			}
		}
	}

	public void ToggleMusic() {
		if (musicOn) {
			musicOn = false;
			bckpOST = OSTVolume;
			OSTVolume = 0;
			OST.volume = OSTVolume;
			if (TempPlayerManager.tPM != null) {
				TempPlayerManager.tPM.musicOn = false;
			}
		} else {
			musicOn = true;
			OSTVolume = bckpOST;
			OST.volume = OSTVolume;
			if (TempPlayerManager.tPM != null) {
				TempPlayerManager.tPM.musicOn = true;
			}
		}
	}

	public void ToggleSFX() {
		if (sfxOn) {
			sfxOn = false;
			bckpSFX = SFXVolume;
			SFXVolume = 0;
			foreach (AudioSource track in towerSounds) {
				track.volume = SFXVolume;
			}
			if (TempPlayerManager.tPM != null) {
				TempPlayerManager.tPM.sfxOn = false;
			}
		} else {
			sfxOn = true;
			SFXVolume = bckpSFX;
			foreach (AudioSource track in towerSounds) {
				track.volume = SFXVolume;
			}
			if (TempPlayerManager.tPM != null) {
				TempPlayerManager.tPM.sfxOn = true;
			}
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
