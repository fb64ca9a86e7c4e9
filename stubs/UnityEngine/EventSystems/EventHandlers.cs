// Stand-in for UnityEngine.EventSystems' pointer handler interfaces (nothing sends pointer events headless).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
    }
}
