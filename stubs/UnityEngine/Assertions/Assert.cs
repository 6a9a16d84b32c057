// Stand-in for UnityEngine.Assertions (Unity engine): the game imports this namespace but calls none of its members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
