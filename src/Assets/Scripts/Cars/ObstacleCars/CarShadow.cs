using UnityEngine;

/// <summary>
/// Shadow sprite of a car, drawn below the car view it is a child of (and below its glow)
/// </summary>
public class CarShadow : MonoBehaviour
{
    public void InitSortOrder()
    {
        SpriteRenderer carRenderer = transform.parent.GetComponent<SpriteRenderer>();
        GetComponent<SpriteRenderer>().sortingOrder = carRenderer.sortingOrder - 2;
    }

    public void SetShadowSprite(Sprite sprite)
    {
        GetComponent<SpriteRenderer>().sprite = sprite;
    }
}
