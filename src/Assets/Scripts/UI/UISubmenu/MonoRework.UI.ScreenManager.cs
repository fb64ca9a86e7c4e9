namespace MonoRework.UI.ScreenManager
{
}
