/*
 * Letter pickup. On activation it shows the next letter from the LetterManager; when taken, it
 * spawns an optional effect and notifies the manager.
 */
using UnityEngine;
using PrireRel.Loot;

public class Letter : LootItem
{
    public GameObject LetterTakenEffect;
    public UnityEngine.UI.Text letterText;

    public override void Activate()
    {
        base.Activate();
        var lm = UnitySingleton<LetterManager>.GetInstance;
        letterText.text = lm.GetNextLetter().ToString();
    }

    protected override void OnTakenByPlayer(PlayerCar playerCar)
    {
        if(LetterTakenEffect)
        {
            SpawnEffect(this);
        }

        var lm = UnitySingleton<LetterManager>.GetInstance;
        lm.OnLetterTaken();
    }

    public void SpawnEffect(Letter letterTarget) {
         GameObject particleObject = Instantiate(LetterTakenEffect);
         Vector3 effectPosition = letterTarget.MyCarView.transform.position;

         // Keeps the letter's x and y but puts the effect 0.1 past the player car's depth; the
         // clone is destroyed after 10 seconds.
         effectPosition.z = PlayerCar.GetInstance.MyCarView.transform.position.z + 0.1f;
         particleObject.transform.position = effectPosition;
    
        Destroy(particleObject, 10f); 
    }

    protected override bool IgnoreTrigger
    {
        get { return false; }
    }
}
