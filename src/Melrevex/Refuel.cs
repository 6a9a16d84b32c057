/*
 * Component holding one fuel amount for other scripts to read.
 */
using UnityEngine;

namespace Melrevex
{
    public class Refuel : MonoBehaviour
    {
        public float Fuel;
    }
}
