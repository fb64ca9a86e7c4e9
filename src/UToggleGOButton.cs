/*
 * Button that runs its target tween's open/close animation on each click.
 */
using UnityEngine;

public class UToggleGOButton : UBaseButton {
    /// <summary>
    /// Keeps inspector references saved under the old field name settingsRoot.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("settingsRoot")]
    public EasyTween target;

    protected override void OnClickActionLogic()
    {
        target.OpenCloseObjectAnimation();
    }

    protected override void UpdateVisualsActionLogic()
    {
        return;
    }
}
