/*
 * Drops a rock on a coin flip when the MainCamera-tagged collider enters its trigger, by firing
 * the Animator's falling trigger with a random fall value. The other private methods freeze the
 * Animator, enable child colliders, or dissolve the skinned material over two seconds before
 * destroying the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class RockAnimatorController : MonoBehaviour
{
    private bool uncollided = true;

    private void OnTriggerEnter(Collider collider)
    {
        // Integer Range(0, 2) yields 0 or 1, so half the entries trigger a fall.
        if (collider.tag.Equals("MainCamera") && Random.Range(0, 2).Equals(0))
        {
            // Range(0, 3) yields 0, 1 or 2, so fall is 0, 0.5 or 1.
            GetComponent<Animator>().SetFloat("fall", Random.Range(0, 3) * .5f);
            GetComponent<Animator>().SetTrigger("falling");
        }
    }

    private void ProcessCollision(Collision collision)
    {
        GetComponent<Animator>().speed = 0.0f;
        GetComponent<Animator>().enabled = false;
    }
    private void TriggerCollider()
    {
        foreach (CapsuleCollider Current in transform.GetComponentsInChildren<CapsuleCollider>())
        {
            Current.enabled = true;
        }
        foreach (BoxCollider Current in transform.GetComponentsInChildren<BoxCollider>())
        {
            Current.enabled = true;
        }
    }

    IEnumerator DestroyRoutine()
    {
        Material SkinnedMaterial = GetComponentInChildren<SkinnedMeshRenderer>().material;

        float timeout = 2.0f;

        while (timeout > 0.0f)
        {
            // With 0.5 s left, the slice amount is 0.75.
            SkinnedMaterial.SetFloat("_SliceAmount", 1.0f - (timeout/2.0f));

            timeout -= Time.deltaTime;

            yield return null;
        }

        Destroy(gameObject);
    }
}
