/*
 * Turns a barrel into a one-time breakable prop. A collision starts a check one physics step
 * later. If the barrel is no longer upright, it freezes, loses its mesh collider and dissolves
 * through its materials' _SliceAmount over one second before being destroyed. The fresh flag keeps
 * only one check running at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Barrel : MonoBehaviour
{
    private Rigidbody AttachedRigidbody;
    private bool fresh = true;

    void Start()
    {
        AttachedRigidbody = GetComponent<Rigidbody>();
    }
    void OnCollisionEnter(Collision collision)
    {
        if (fresh)
        {
            StartCoroutine(CheckCollision());
        }
    }

    IEnumerator CheckCollision()
    {
        // Cleared before the wait, so collisions that arrive during the wait start no second
        // check.
        fresh = false;

        yield return new WaitForFixedUpdate();

        // A tilt over 0.1 degrees from world up counts as knocked over; otherwise fresh is
        // restored so the next hit is checked again.
        if (Vector3.Angle(transform.up, Vector3.up) > 0.1f)
        {
            StartCoroutine(DestroyRoutine());
        }
        else { fresh = true; }
    }
    IEnumerator DestroyRoutine()
    {
        List<Material> Materials = new List<Material>();

        AttachedRigidbody.isKinematic = true;

        GetComponentInChildren<MeshCollider>().enabled = false;

        foreach (MeshRenderer Current in GetComponentsInChildren<MeshRenderer>())
        {
            Materials.Add(Current.material);
        }

        float timeout = 1.0f;

        while (timeout > 0.0f)
        {
            foreach (Material Current in Materials)
            {
                // With 0.25 s left the slice amount is 0.75, so it rises from 0 toward 1 as the
                // timeout runs out.
                Current.SetFloat("_SliceAmount", 1.0f - (timeout / 1.0f));
            }

            timeout -= Time.deltaTime;

            yield return null;
        }

        Destroy(gameObject);
    }
}
