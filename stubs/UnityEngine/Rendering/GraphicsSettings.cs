// Stand-in for UnityEngine.Rendering (Unity engine): the game imports this namespace but calls none of its members.
namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
    }
}
