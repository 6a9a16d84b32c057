/*
 * Dissolves and removes a projectile after it first touches any trigger. The fresh flag lets only
 * the first contact start DestroyRoutine. That routine drives each renderer's material copy from
 * slice 0 to 1 over two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour
{
    bool fresh = true;
    private void OnTriggerEnter(Collider collider)
    {
        if(fresh){
            fresh = false;
            StartCoroutine(DestroyRoutine());
        }
    }

    IEnumerator DestroyRoutine()
    {
        WaitForSeconds interval = new WaitForSeconds(1f);
        List<Material> Materials = new List<Material>();
        foreach(MeshRenderer MR in GetComponentsInChildren<MeshRenderer>())
        {
            Materials.Add(MR.material);
        }
        for(float timeout = 2f ; timeout > 0 ; )
        {
            foreach(Material M in Materials)
            {
                // The slice amount grows with elapsed time: 0.5 s in, timeout is 1.5 and the slice
                // is 0.25.
                M.SetFloat("_SliceAmount", 1-timeout/2f);
            }
            timeout -= Time.deltaTime;
            yield return null;
        }
        // The copies that .material made above are not destroyed with the object.
        foreach(Material M in Materials)
        {
            Destroy(M);
        }
        Destroy(gameObject);
    }
}
