// Stand-in for Unity's audio (UnityEngine): sources keep their clip and settings; no sound is made.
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
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play() { }
        public void Stop() { }
    }
}
