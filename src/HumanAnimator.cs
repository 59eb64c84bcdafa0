/*
 * Drives the Animator from the human's rigidbody speed each frame, flips the visual toward the
 * direction of travel, and exposes triggers for pickup, absorb, attack and damage.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class HumanAnimator : MonoBehaviour
{
    public Animator animator;
    public HumanVisual humanVisual;
    private Rigidbody2D rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
    }

    private void LateUpdate()
    {
        var velocity = rigidbody.velocity;
        var velocityLen = velocity.magnitude;
        // The 0.01 threshold keeps a nearly still human from flipping on tiny velocity changes.
        var isMove = velocityLen > 0.01f;
        if (isMove)
        {
            humanVisual.SetFlip(velocity.x >= 0f);
        }

        // Walk Speed receives the raw velocity length, including values below the move threshold.
        animator.SetFloat("Walk Speed", velocityLen);
    }

    /// <summary>
    /// Reached through SendMessage from HumanData.ApplyDamage.
    /// </summary>
    private void OnDamaged(GameObject fromTarget)
    {
        PlayDamage();
    }

    public void PlayPickup()
    {
        animator.SetTrigger("Pickup");
    }

    public void PlayAbsorb()
    {
        animator.SetTrigger("Absorb");
    }

    public void PlayAttack()
    {
        animator.SetTrigger("Attack");
    }

    public void PlayDamage()
    {
        animator.SetTrigger("Damage");
    }

    /// <summary>
    /// Fires the same Damage trigger as PlayDamage.
    /// </summary>
    public void PlayDead()
    {
        animator.SetTrigger("Damage");
    }
}
