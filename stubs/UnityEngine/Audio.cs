// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): keeps state, plays nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        bool played;
        float startedAt;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        // playing from Play() until the clip's length has passed on game time, or for ever when looping
        public bool isPlaying { get { return played && (loop || Time.time < startedAt + (clip != null ? clip.length : 0f)); } }
        public void Play() { played = true; startedAt = Time.time; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioListener : Behaviour { }
}
