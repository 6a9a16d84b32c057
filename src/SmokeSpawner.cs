/*
 * Spawns a smoke particle system as a child at Start, then emits one particle on every fifth Emit
 * call.
 */
using UnityEngine;

public class SmokeSpawner : MonoBehaviour
{
    [SerializeField] Transform SteerWheel;
    [SerializeField] GameObject SmokePrefab;

    ParticleSystem SmokeSystem;

    int Count = 0;
    int Limit = 4;

    private void Start()
    {
        SmokeSystem = Instantiate(SmokePrefab, transform.position, Quaternion.identity, transform).GetComponent<ParticleSystem>();
    }

    public void Emit()
    {
        // Calls one to four raise Count to 4; the fifth call resets it and emits.
        if(Count < Limit)
        {
            ++Count;
        }
        else
        {
            Count = 0;
            SmokeSystem.Emit(1);
        }
    }
}
