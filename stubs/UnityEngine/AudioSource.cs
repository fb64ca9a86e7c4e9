// Stand-in for UnityEngine's AudioSource (plays nothing; settings and play state are stored).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        AudioClip _clip;
        [SerializeField]
        float _volume = 1f;
        [SerializeField]
        float _pitch = 1f;
        [SerializeField]
        bool _mute;
        [SerializeField]
        bool _loop;
        bool _playing;

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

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

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
