// Stand-in for the Rain Maker asset's rain scripts (no particles: the intensity is stored).
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        public float RainIntensity;
    }
}
