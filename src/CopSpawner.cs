/*
 * Rolls once at Start to either spawn a cop car here or remove this spawner; the spawned car is
 * throttled when the MainCamera-tagged collider reaches this trigger.
 */
using UnityEngine;

public class CopSpawner : MonoBehaviour
{
    [SerializeField] private GameObject CopCar;
    private Cops AssignedCar;

    [SerializeField, Range(0, 100)]private float SpawnChance = 50.0f;

    private void Start()
    {
        // With SpawnChance 50, rolls below 50 spawn, so about half the spawners keep a car.
        if (Random.Range(0.0f, 100.0f) < SpawnChance)
        {
            AssignedCar = Instantiate(CopCar, transform.position, transform.rotation).GetComponent<Cops>();
            AssignedCar.transform.localScale = Vector3.one;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("MainCamera"))
        {
           // Passes the speed of the camera's parent rigidbody and the sign of this spawner's
           // local x, so a spawner at x = -3 gives side -1.
           AssignedCar.Throttle(collider.transform.parent.GetComponent<Rigidbody>().velocity.magnitude, Mathf.Sign(transform.localPosition.x));
        }
    }
}
