/*
 * Fades a shared siren audio source in and out. Cars with sirens register and unregister
 * themselves. Each physics step, the volume modifier moves toward 1 while the player is alive and
 * the activation timer is inactive, and toward 0 otherwise.
 */
using System.Collections.Generic;
using PrireRel;
using UnityEngine;

public class SirenAudioController : UnitySingleton<SirenAudioController> {

    private ActivityTimer sirenActivationTimer = null;
    List<BaseFlyweightCar> sirenCars = new List<BaseFlyweightCar>();
    public float fadeSpeed = 1f;
    
    public AudioSourceController audioController;
    
    protected override bool OrderDontDestroyOnLoad => false;

    // Use this for initialization
    void Start () {
        
        sirenActivationTimer = SceneTimeManager.GetInstance.CreateActivityTimer(0.25f, false);
    }

    public void Register(BaseFlyweightCar carWithSiren)
    {
        sirenCars.Add(carWithSiren);
        audioController.Play();
        
    }
    public void Unregister(BaseFlyweightCar carWithSiren)
    {
        sirenCars.Remove(carWithSiren);
    }

    private void FixedUpdate()
    {
        bool shouldPlayAudio = false;
        
        // While no car is registered, the timer is restarted every step, so fading in needs
        // registered cars and a timer that no longer reports active.
        if (sirenCars.Count <= 0)
        {
            sirenActivationTimer.Restart();
        }

        shouldPlayAudio = PlayerCar.GetInstance.IsAlive && !sirenActivationTimer.IsActive;

        if (shouldPlayAudio)
        {
            audioController.volumeModif += Time.fixedDeltaTime * fadeSpeed;
        }
        else
        {
            audioController.volumeModif -= Time.fixedDeltaTime * fadeSpeed;
        }

        // With fadeSpeed 1 and a 0.02 s step, a full fade takes 50 steps.
        audioController.volumeModif = Mathf.Clamp(audioController.volumeModif, 0f, 1f);
    }

}
