/*
 * Gives access to a car's Transform; a MonoBehaviour meets it through its own transform property.
 */
using UnityEngine;

namespace PrireRel
{
    public interface ICar
    {
        Transform transform { get; }
    }
}
