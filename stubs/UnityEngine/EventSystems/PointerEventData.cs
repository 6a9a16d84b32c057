// Stand-in for UnityEngine.EventSystems (Unity engine): EventSystem and PointerEventData that the host hands to pointer handlers.
namespace UnityEngine.EventSystems
{
    // The scene's event system; the host delivers pointer events itself, so it only has to exist.
    public class EventSystem : UIBehaviour
    {
    }

    // Carries no pointer details: no game code reads any. The host may pass null for the event system.
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
