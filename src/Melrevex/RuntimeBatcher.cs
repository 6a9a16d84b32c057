/*
 * At startup merges the listed objects into static batches rooted at this GameObject, so
 * afterwards they can only move together with that root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melrevex
{
    public class RuntimeBatcher : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> Batchables;

        void Start()
        {
            StaticBatchingUtility.Combine(Batchables.ToArray(), gameObject);
        }
    }
}
