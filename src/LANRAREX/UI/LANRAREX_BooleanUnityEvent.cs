/*
 * A one-bool UnityEvent, serializable so the Inspector can wire its listeners.
 */
using UnityEngine.Events;

namespace LANRAREX.UI
{
    [System.Serializable]
    public class LANRAREX_BooleanUnityEvent : UnityEvent<bool>
    {
    }
}
