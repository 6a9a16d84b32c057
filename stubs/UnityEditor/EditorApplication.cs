// Stand-in for UnityEditor (Unity editor): the game imports this namespace under UNITY_EDITOR but calls none of its members.
namespace UnityEditor
{
    public static class EditorApplication
    {
    }
}
