/*
 * Shop entry for one car. Awake copies the car's sprite into the UI image, sizes the background
 * from the layout element and hides the child particle systems. OnSelected turns them on and plays
 * them, while OnDeselected only disables emission, so particles already emitted finish instead of
 * vanishing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UCarShopView : UBaseButton
{
    public PlayerCar target;
    public Image carImage;
    public Image backgroundImage;
    public LayoutElement layoutElement;

    private ParticleSystem[]  carParticleSystems;

    protected override void Awake()
    {
        base.Awake();

        //setup image
        var carView = target.GetComponentInChildren<PlayerCarView>();
        carImage.sprite = carView.GetComponent<SpriteRenderer>().sprite;

        if(layoutElement && backgroundImage)
        {
            // Width and height scale the layout minimums; minWidth 2 and minHeight 100 give 201 by
            // 300.
            backgroundImage.rectTransform.sizeDelta = new Vector2(layoutElement.minWidth * 100.5f, layoutElement.minHeight * 3);
        }

        // Collected once here; every later select and deselect call reuses this array.
        carParticleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach(var ps in carParticleSystems)
        {
            ps.gameObject.SetActive(false);
        }
    }

    private void OnDisable() 
    {
    }

    protected override void OnClickActionLogic()
    {
    }

    protected override void UpdateVisualsActionLogic()
    {
    }

    internal void OnSelected()
    {
        //Activate particle system
        foreach(var ps in carParticleSystems)
        {
            ps.gameObject.SetActive(true);
            ps.Play();
            var emission = ps.emission;
            emission.enabled = true;
        }
    }

    internal void OnDeselected()
    {
        //Stop particle emission
        foreach(var ps in carParticleSystems)
        {
            var emission = ps.emission;
            emission.enabled = false;
        }
    }
}
