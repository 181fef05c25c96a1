// Stand-in for Unity's audio (UnityEngine): sources keep their clip and settings and whether they were told to play; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool m_playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
    }
}
