/*
 * Spins dirTransform about the z axis while enabled; StartLook and StopLook switch the spin on and
 * off.
 */
using UnityEngine;

public class LookAround : MonoBehaviour
{
    public Transform dirTransform;
    public float speed = 0;

    private void Update()
    {
        // speed is in degrees per second, and its sign sets the direction.
        dirTransform.Rotate(Vector3.forward, speed * Time.deltaTime);
    }

    public void StartLook(float leftSpeed)
    {
        speed = leftSpeed;
        enabled = true;
    }

    public void StopLook()
    {
        speed = 0;
        // Disabling the component stops Update, so no rotation happens until StartLook.
        enabled = false;
    }
}
