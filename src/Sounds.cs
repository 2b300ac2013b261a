/*
 * The first read or write of either static property creates the single instance, which loads both
 * switches from PlayerPrefs and treats a missing key as on. Every write saves at once, storing 1
 * for on and -1 for off, which the > 0 test reads back.
 */
using UnityEngine;

public class Sounds {
	private static Sounds Instance;

	private bool soundEnabled;
	private bool musicEnabled;

	public Sounds() {
		this.soundEnabled = (PlayerPrefs.GetInt("SoundEnabled", 1) > 0) ? true : false;
		this.musicEnabled = (PlayerPrefs.GetInt("MusicEnabled", 1) > 0) ? true : false;
	}

	public static bool SoundEnabled {
		get {
			if (Instance == null) {
				Instance = new Sounds();
			}
			return Instance.soundEnabled;
		}
		set {
			if (Instance == null) {
				Instance = new Sounds();
			}
			PlayerPrefs.SetInt("SoundEnabled", (value) ? 1 : -1);
			Instance.soundEnabled = value;
		}
	}

	public static bool MusicEnabled {
		get {
			if (Instance == null) {
				Instance = new Sounds();
			}
			return Instance.musicEnabled;
		}
		set {
			if (Instance == null) {
				Instance = new Sounds();
			}
			PlayerPrefs.SetInt("MusicEnabled", (value) ? 1 : -1);
			Instance.musicEnabled = value;
		}
	}
}
