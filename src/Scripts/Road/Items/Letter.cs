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
         GameObject particleObject = Instantiate(LetterTakenEffect)as GameObject;
         Vector3 temp = letterTarget.MyCarView.transform.position;

         temp.z = PlayerCar.GetInstance.MyCarView.transform.position.z + 0.1f;
         particleObject.transform.position = temp;
    
        Destroy(particleObject, 10f); 
    }

    protected override bool IgnoreTrigger
    {
        get { return false; }
    }
}
