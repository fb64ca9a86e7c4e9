// Stand-in for UnityEngine's AudioSource (plays nothing; settings and play state are stored).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        float _volume = 1f;
        [SerializeField]
        float _pitch = 1f;
        [SerializeField]
        bool _mute;
        bool _playing;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool mute
        {
            get { return _mute; }
            set { _mute = value; }
        }

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            // Stays true until Stop; in Unity, isPlaying turns false once a non-looping clip ends.
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
