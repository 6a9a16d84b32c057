// Stand-in for UnityEngine.Networking (Unity engine): the game imports this namespace but calls none of its members.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
