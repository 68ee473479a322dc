// Stands in for Unity's engine: UnityEngine.EventSystems event data handed to UI controls (no event system runs).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}
