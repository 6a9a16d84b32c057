/*
 * A turret that launches a random projectile prefab at a point when GhostCar asks. Fire always
 * re-aims the turret, but it shoots only after Update has run FiringTimestamp down to zero or
 * below. The turret must also face more than 90 degrees away from the ejector's own rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileEjector : MonoBehaviour
{
    [SerializeField]
    private Transform Turret;
    [SerializeField]
    private Transform Muzzle;
    [SerializeField]
    private List<GameObject> Projectiles;
    [SerializeField]
    [Range(0.1f, 10f)]
    private float FiringCooldown;
    [SerializeField]
    [Range(100f, 5000f)]
    private float MuzzleSpeed;
    private float FiringTimestamp = 1f;
    // Start is called before the first frame update
    void Start()
    {
        // The first shot waits a random 5 to 15 seconds.
        FiringTimestamp = Random.Range(5f, 15f);
    }

    public void Fire(Vector3 Target)
    {
        Turret.LookAt(Target);
        if(FiringTimestamp > 0 || Quaternion.Angle(transform.rotation, Turret.rotation) <= 90)
        {
            return;
        }
        Debug.DrawLine(Muzzle.position, Target, Color.magenta, FiringCooldown);
        FiringTimestamp = FiringCooldown;
        GameObject projectile = Instantiate(Projectiles[Random.Range(0, Projectiles.Count)], Muzzle.position, Turret.rotation);
        Rigidbody projectileBody = projectile.GetComponent<Rigidbody>();
        // The impulse runs along the muzzle's offset from the turret pivot, with a random spin
        // added.
        projectileBody.AddForce((Muzzle.position - Turret.position).normalized * MuzzleSpeed, ForceMode.Impulse);
        projectileBody.AddTorque(Random.onUnitSphere*360*3, ForceMode.Impulse);
    }

    void Update()
    {
        if(FiringTimestamp>0 ){
            FiringTimestamp -= Time.deltaTime;
        }
    }
}
