/*
 * Central player for the game's one-shot sounds and background music, fed by world and road
 * events. Start subscribes to car switching and game end on the world manager, then asks the road
 * manager to start the music when the road starts. When the game ends the music is muted. The
 * other methods play one configured AudioSource each, or a random one from an array.
 */
using PrireRel;
using PrireRel.Account;
using UnityEngine;
using UnityEngine.Assertions;

public class SoundManager : UnitySingleton<SoundManager>
{
	#region Fields
	public AudioSourceController gameMusicController;
	public AudioSource[] hornSounds;
	public AudioSource buttonSound;
	public AudioSource buyCarAudio;
	public AudioSource selectCarAudio;
	public AudioSource slideAudio;
	public AudioSource coinSound;
    public AudioSource[] crashSounds;
    public AudioSource[] carSwitchLaneSounds;

    public AudioSource gameLaunchSound;
    public AudioSource carSwitchSound;
    public AudioSource buttonChangeSound;
    public AudioSource letterSound;
    public AudioSource fullWordSound;
    public AudioSource nitroSound;
    public AudioSource popupActivateSound;
    private AdsManager _adsManager;
    private PrireRel.Account.PlayerAccount _playerAccount;
    #endregion

    #region MonoBehaviour

    private void Start()
    {
        var wm = WorldManager.GetInstance;

        // Subscribed here and also called directly in Start, so the current car is applied once
        // even before any switch happens.
        wm.onPlayerCarSwitched += SetupByPlayerCar;
        wm.onGameEnded.AddListener(OnGameEnded);
        _playerAccount = PlayerAccount.GetOrCreateInstance;
        SetupAdsManager();
		SetupByPlayerCar ();

        RoadManager.GetInstance.FireOnGameRoadStarted(OnRoadStarted);
    }

    private void OnRoadStarted()
    {
        SetGameMusicPlaying(true);
    }

    private void OnGameEnded()
    {
        SetGameMusicPlaying(false);
    }

    private void SetupAdsManager()
    {
        return;
    }

    private void OnDestroy()
    {
        return;
    }


    #endregion

    #region UnitySingleton

    protected override bool OrderDontDestroyOnLoad
    {
        get
        {
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Playing true restarts the controller and unmutes it. Playing false only mutes it, so the
    /// track is not stopped.
    /// </summary>
    public void SetGameMusicPlaying(bool playing)
    {
        if (playing)
        { 
            gameMusicController.Play();
        }
        gameMusicController.Mute = !playing;
    }

    internal void PlaySelectCarSound()
    {
        selectCarAudio.Play();
    }

    private void SetupByPlayerCar()
    {
    }

    public void PlayCoinSound()
	{
		coinSound.Play();
    }

    internal void PlayPopupShowSound()
    {
        popupActivateSound.Play();
    }

    public void PlayHornSound()
    {
        GetAudioSource(hornSounds).Play();
    }

    internal void PlayButtonSound()
    {
        buttonSound.Play();
    }

    internal void PlaySlideSound()
    {
        slideAudio.Play();
    }

    internal void PlayBuyCarSound()
    {
        buyCarAudio.Play();
    }

    public void PlayCarSwitchLaneSound()
    {
        GetAudioSource(carSwitchLaneSounds).Play();
    }

    public void PlayCrashSound(bool playVibrate)
    {
        GetAudioSource(crashSounds).Play();
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so with 3 sources the index is 0,
    /// 1 or 2. An empty array gives index 0 and throws IndexOutOfRangeException.
    /// </summary>
    public static AudioSource GetAudioSource(AudioSource[] sounds)
    {
        return sounds[Random.Range(0, sounds.Length)];
    }

    internal void PlayGameLaunchSound()
    {
        gameLaunchSound.Play();
    }

    internal void PlayCarSwitchSound()
    {
        carSwitchSound.Play();
    }

    internal void PlayButtonChangeSound()
    {
        buttonChangeSound.Play();
    }

    /// <summary>
    /// Pitch rises by 0.1 per letter. Letter 0 plays at 1.0 and letter 3 at 1.3.
    /// </summary>
    internal void PlayLetterSound(int letterNum)
    {
        letterSound.Play();
        letterSound.pitch = 1 + letterNum * 0.1f;
    }

    internal void PlayWord()
    {
        fullWordSound.Play();
    }

    public void PlayNitroSound()
    {
        nitroSound.Play();
    }
}
