/*
 * Empty marker component that, through RequireComponent, always comes with a SpriteRenderer.
 */
using UnityEngine;

namespace PrireRel.Decoration
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class DecorationView : MonoBehaviour
    {
    }
}
