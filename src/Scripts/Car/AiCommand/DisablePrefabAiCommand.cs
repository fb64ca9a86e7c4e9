/// <summary>
/// Command that turns the target car's AI controller off when performed; it has no fields to copy.
/// </summary>
public class DisablePrefabAiCommand : TemplateCarCommand<DisablePrefabAiCommand>
{
    public DisablePrefabAiCommand() { }

    protected override void CopyFields(DisablePrefabAiCommand source) { }

    protected override void PerformCommand()
    {
        CarController.SetActivated(false);
    }
}
