/*
 * Colour view that writes the scheme manager's road lane colour into both glow properties of the
 * shared material on every fixed step.
 */
using UnityEngine;

public class ColorLaneView : BaseColorChangeView
{
    protected override void OnInit()
    {

    }

    protected override void OnFixedUpdate()
    {
        _myMaterial.SetColor("_MKGlowTexColor", _colorManager.RoadLaneColor);
        _myMaterial.SetColor("_MKGlowColor", _colorManager.RoadLaneColor);
        _renderer.sharedMaterial = _myMaterial;
    }
}
