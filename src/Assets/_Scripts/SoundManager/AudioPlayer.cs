using UnityEngine;

/// <summary>
/// Plays one-shot clips (the victory sound) from its own AudioSource.
/// </summary>
public class AudioPlayer : UnitySingleton<AudioPlayer>
{
    private AudioSource _audioSource;

    public void Play(AudioClip clip)
    {
        if (!_audioSource)
        {
            _audioSource = gameObject.AddComponent<AudioSource>();
        }
        _audioSource.PlayOneShot(clip);
    }
}
