// Stand-in for the SpriteGlow asset's settings as the game names them: a plain data class, not a namespace.
using System;
using UnityEngine;

[Serializable]
public class SpriteGlow
{
    public Sprite sprite;
}
