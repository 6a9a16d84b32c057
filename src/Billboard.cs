/*
 * A collision from a body whose rigidbody is tagged Player cuts that body's velocity to 85%, once
 * per contact start.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.attachedRigidbody.tag.Equals("Player"))
        {
            collision.collider.GetComponentInParent<Rigidbody>().velocity *= .85f;
        }
    }
}
