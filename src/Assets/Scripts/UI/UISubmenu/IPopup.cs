/// <summary>
/// A modal popup that UIManager checks before the active submenu (pause, back key).
/// </summary>
public interface IPopup
{
    bool IsActivated { get; }
    void Deactivate(bool immediately);
    void OnLateUpdate();
}
