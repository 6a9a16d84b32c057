// Stand-in for UnityEngine (Unity engine): Animator and RuntimeAnimatorController; bool parameters and triggers are kept, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Triggers are bools, as in Unity: GetBool on a trigger tells whether it is set.
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        [field: SerializeField] public float speed { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        // Nothing reads float or integer parameters back, so they are not kept.
        public void SetFloat(string name, float value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }

        // There are no states to move between; the host sends animation events itself.
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }

    // Blank placeholder controller (the host names it).
    public class RuntimeAnimatorController : Object
    {
    }
}
