/*
 * On mouse release, if a camera ray through the cursor hits a collider within 10000 units, spawns
 * the fragment prefab here and pushes each child away from the hit point; this object is destroyed
 * either way.
 */
using UnityEngine;

public class Fragmentation : MonoBehaviour
{
    public GameObject fragmentedPrefab;
    public GameObject fragmentedObject;

    private void Start()
    {
        Debug.DrawLine(Vector3.zero, Vector3.up * 100, Color.red, 100);
    }

    private void OnMouseUp()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 10000))
        {
            fragmentedObject = Instantiate(fragmentedPrefab, transform.position, Quaternion.identity);
            foreach (Transform child in fragmentedObject.transform)
            {
                child.GetComponent<Rigidbody>().AddForce((child.transform.position - hit.point).normalized * 1000);
            }
        }

        Destroy(gameObject);
    }
}
