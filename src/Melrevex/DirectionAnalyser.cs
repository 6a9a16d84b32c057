/*
 * Shows a wrong-way warning. At fixed real-time intervals it casts a ray from this object toward
 * the RaycastDirection transform and turns the warning on when the ray hits something on
 * detectLayer within RaycastRange, or off when it doesn't.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using LANRAREX.Unity;

namespace Melrevex
{
    public class DirectionAnalyser : MonoBehaviour
    {
        [SerializeField]
        private GameObject WrongWayUIObject;
        [SerializeField]
        private Transform RaycastDirection;
        [SerializeField]
        private float TimeSpan;
        [SerializeField]
        private float RaycastRange;
        public LayerMask detectLayer;

        private bool calculate = true;
        void Start()
        {
            StartCoroutine(AnalyseDirectionRoutine(TimeSpan));
        }

        IEnumerator AnalyseDirectionRoutine(float timespan)
        {
            // Real time is used, so the checks keep their pace regardless of Time.timeScale; the
            // first check comes only after one full interval.
            float timeout = Time.realtimeSinceStartup + timespan;
            while (calculate)
            {
                while (Time.realtimeSinceStartup < timeout)
                    yield return null;

                // The next deadline is measured from the moment this check runs, so each interval
                // starts fresh after a frame that ran late.
                timeout = Time.realtimeSinceStartup + timespan;

                if (Physics.Raycast(transform.position, RaycastDirection.position - transform.position, out RaycastHit hit_info, RaycastRange, detectLayer))
                {
                    WrongWayUIObject.SetActive(true);
                }
                else
                {
                    WrongWayUIObject.SetActive(false);
                }
            }
        }
    }
}
