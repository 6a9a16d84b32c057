// Stand-in for UnityEngine.Serialization (Unity engine): the game imports this namespace but uses none of its members.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
