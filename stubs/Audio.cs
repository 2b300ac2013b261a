// Stand-in for the Unity engine's audio (AudioSource, AudioClip): there is no speaker, so each clip
// played is printed as a line "sound: NAME".
using System;

namespace UnityEngine {
    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;

        public void Play() {
            Speak(clip);
        }

        public void PlayOneShot(AudioClip clip) {
            Speak(clip);
        }

        static void Speak(AudioClip clip) {
            if (clip != null) {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }
}
