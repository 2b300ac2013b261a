/*
 * Plays UI and game sounds through one object that survives scene loads. The first static call
 * made while sound is enabled creates it from the UISounds prefab in Resources, unless a scene
 * copy has already claimed the slot in Awake. Init maps short names to clips from
 * Resources/Sounds, and every static entry point does nothing when Sounds.SoundEnabled is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISounds : MonoBehaviour {
	private static UISounds Instance;
    public AudioSource audioSource;

	private Dictionary<string, AudioClip> dictionary;

    static void LoadInstance() {
        GameObject g = Instantiate(Resources.Load<GameObject>("UISounds")) as GameObject;
        Instance = g.GetComponent<UISounds>();
        Instance.Init();
        DontDestroyOnLoad(g);
    }

    void Init() {
        dictionary = new Dictionary<string, AudioClip>();
        dictionary.Add("click", Resources.Load<AudioClip>("Sounds/click"));
        dictionary.Add("attack", Resources.Load<AudioClip>("Sounds/attack"));
        dictionary.Add("hit_0", Resources.Load<AudioClip>("Sounds/hit_0"));
        dictionary.Add("hit_1", Resources.Load<AudioClip>("Sounds/hit_1"));
        dictionary.Add("hit_2", Resources.Load<AudioClip>("Sounds/hit_2"));
        dictionary.Add("food", Resources.Load<AudioClip>("Sounds/food"));
        dictionary.Add("death", Resources.Load<AudioClip>("Sounds/death"));
        dictionary.Add("bag", Resources.Load<AudioClip>("Sounds/bag"));
    }

    /// <summary>
    /// PlayOneShot lets clips overlap, while PlayWithAudioSource swaps the source's clip and
    /// restarts it, cutting off whatever was playing. A name missing from the dictionary throws
    /// KeyNotFoundException.
    /// </summary>
    public void Play(string clipName) {
        audioSource.PlayOneShot(dictionary[clipName]);
    }

    void PlayWithAudioSource(string clipName) {
        Instance.audioSource.clip = dictionary[clipName];
        audioSource.Play();
    }

	public static void PlayClick() {
		if (Sounds.SoundEnabled) {
			if (Instance == null) {
				LoadInstance();
			}
            Instance.PlayWithAudioSource("click");
		}
	}

    public static void PlaySound(string clipName) {
        if (Sounds.SoundEnabled) {
            if (UISounds.Instance == null) {
                LoadInstance();
            }
            UISounds.Instance.Play(clipName);
        }
    }

    public static void PlaySoundWithAudioSource(string clipName) {
        if (Sounds.SoundEnabled) {
            if (UISounds.Instance == null) {
                LoadInstance();
            }
            UISounds.Instance.PlayWithAudioSource(clipName);
        }
    }

    void Awake() {
        if (Instance == null) {
            Instance = this;
            Init();
            DontDestroyOnLoad(gameObject);
        }
    }
}
