/*
 * Activates one child chosen at random at Start; the integer Range excludes childCount, so every
 * child index is possible.
 */
using UnityEngine;

namespace Melrevex
{
    public class TrackBlockRandomizer : MonoBehaviour
    {

        private void Start()
        {
            transform.GetChild(Random.Range(0, transform.childCount)).gameObject.SetActive(true);
        }
    }
}
