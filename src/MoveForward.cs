/*
 * Moves the body along dirTransform.up at a set speed while enabled, and lets callers flip the
 * child HumanVisual left or right.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class MoveForward : MonoBehaviour
{
    public Transform dirTransform;

    private float speed;
    private Rigidbody2D rigidbody;
    public HumanVisual humanVisual;
    /// <summary>
    /// True only for a positive speed; a negative speed counts as not moving.
    /// </summary>
    public bool IsMove => speed > 0;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        humanVisual = GetComponentInChildren<HumanVisual>();
    }

    private void FixedUpdate()
    {
        // Velocity is rewritten every physics step, so rotating dirTransform steers the body and
        // collisions cannot push it off course.
        rigidbody.velocity = dirTransform.up * speed;
    }

    public void Turn(bool right)
    {
        if(humanVisual == null)
        {
            return;
        }
        humanVisual.SetFlip(right);
    }

    public void StartMove(float speed)
    {
        this.speed = speed;
        enabled = true;
    }

    public void StopMove()
    {
        speed = 0;
        // Velocity is zeroed here because FixedUpdate no longer runs once disabled.
        rigidbody.velocity = new Vector2(0, 0);
        enabled = false;
    }
}
