/*
 * Spins its object every frame by the per-axis speeds, scaled by frame time so they act as degrees
 * per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public int RotateSpeedX;
    public int RotateSpeedY;
    public int RotateSpeedZ;

    void Update()
    {
        transform.Rotate( RotateSpeedX * Time.deltaTime,
                                 RotateSpeedY * Time.deltaTime,
                                 RotateSpeedZ * Time.deltaTime);
    }
}
