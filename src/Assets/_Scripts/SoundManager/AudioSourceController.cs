using UnityEngine;

/// <summary>
/// Wraps the AudioSource on the same GameObject with a mute switch and a volume multiplier.
/// </summary>
public class AudioSourceController : MonoBehaviour
{
    private AudioSource _audioSource;
    private float _baseVolume;
    private float _volumeModif = 1f;

    /// <summary>
    /// Lazily found. The volume seen on first access becomes the base that volumeModif scales.
    /// </summary>
    private AudioSource Source
    {
        get
        {
            if (!_audioSource)
            {
                _audioSource = GetComponent<AudioSource>();
                _baseVolume = _audioSource.volume;
            }
            return _audioSource;
        }
    }

    public bool Mute
    {
        get { return Source.mute; }
        set { Source.mute = value; }
    }

    public float volumeModif
    {
        get { return _volumeModif; }
        set
        {
            _volumeModif = value;
            // The multiplier is relative to the base, not cumulative. For example, a base of 0.8
            // with a modifier of 0.5 gives 0.4.
            Source.volume = _baseVolume * value;
        }
    }

    public void Play()
    {
        Source.Play();
    }

    public void Stop()
    {
        Source.Stop();
    }
}
