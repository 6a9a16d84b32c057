// Stand-in for UnityEngine.UI (Unity UI): Slider; the game only holds a reference to one.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
    }
}
