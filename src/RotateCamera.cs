/*
 * Spins its object around the Y axis by RotateSpeed degrees on every physics step, so the spin
 * rate follows the fixed timestep.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour
{
    public float RotateSpeed;

    void Start()
    {

    }

    void FixedUpdate()
    {
        transform.Rotate(0, RotateSpeed, 0);
    }
}
