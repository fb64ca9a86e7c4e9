/// <summary>
/// Command that turns the target car's AI controller on when performed; it has no fields to copy.
/// </summary>
public class EnablePrefabAiCommand : TemplateCarCommand<EnablePrefabAiCommand>
{
    public EnablePrefabAiCommand() { }

    protected override void CopyFields(EnablePrefabAiCommand source) { }

    protected override void PerformCommand()
    {
        CarController.SetActivated(true);
    }
}
