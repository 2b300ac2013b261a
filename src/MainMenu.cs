/*
 * Start restores timeScale to 1 and shows whichever sound button matches the saved setting; Escape
 * quits, Play moves to the Loading scene, and the two sound buttons swap the setting.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public GameObject soundButtonOn;
	public GameObject soundButtonOff;

	// Use this for initialization
	void Start () {
		soundButtonOn.SetActive(Sounds.SoundEnabled);
		soundButtonOff.SetActive(!Sounds.SoundEnabled);
		Time.timeScale = 1;
    }
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}

	public void OnPlayButton () {
        UISounds.PlayClick();
        Application.LoadLevel("Loading");
	}

	/// <summary>
	/// The setting is switched off before PlayClick, so this click is silent; the Off handler
	/// enables sound first, so its click is heard.
	/// </summary>
	public void OnSoundOnButton () {
		Sounds.SoundEnabled = false;
		UISounds.PlayClick();
		soundButtonOn.SetActive(false);
		soundButtonOff.SetActive(true);
	}

	public void OnSoundOffButton () {
		Sounds.SoundEnabled = true;
		UISounds.PlayClick();
		soundButtonOn.SetActive(true);
		soundButtonOff.SetActive(false);
	}
}
