/*
 * Command that moves the car one lane left or right. It acts only in a level game, and only once
 * the player's current level reaches the configured minimum. In every other case it does nothing.
 */
using PrireRel.Account;

public class SwitchLaneCommand : TemplateCarCommand<SwitchLaneCommand>
{
    public LaneDirection laneDirection;

    public SwitchLaneCommand()
    {
    }

    protected override void PerformCommand()
    {
        if (UnitySingleton<WorldManager>.GetInstance.IsLevelGame && UnitySingleton<PlayerAccount>.GetOrCreateInstance.CurrentLevel.Value >= UnitySingleton<GameConfig>.GetInstance.MinimumLevelSwitchLanes)
        {
            // `MoveLeft` maps to -1. Any other value, `MoveRight` included, maps to +1.
            if (laneDirection == LaneDirection.MoveLeft)
            {
                CarController.SwitchLaneByDirection(-1);
            }
            else
            {
                CarController.SwitchLaneByDirection(1);
            }
        }
    }

    protected override void CopyFields(SwitchLaneCommand source)
    {
        laneDirection = source.laneDirection;
    }

    public enum LaneDirection
    {
        MoveLeft,
        MoveRight
    }
}
