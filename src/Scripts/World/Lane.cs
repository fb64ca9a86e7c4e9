/*
 * Road lane linked to its neighbours. Lanes left of x = 0 count as opposite the player, and a
 * transition exists only to itself or a direct neighbour.
 */
using UnityEngine;

public class Lane : MonoBehaviour
{
    public int id;
    public Lane left;
    public Lane right;
    public bool isOppositePlayer
    {
        get { return transform.position.x < 0; }
    }
    public float xPos
    {
        get { return transform.position.x; }
    }

    public bool HasTransitionTo(Lane l)
    {
        return this == l || l == right || l == left;
    }
}
