/*
 * Shows the player's state and color. Awake caches the Animator and Renderer and subscribes to the
 * character's state changes and to the color value's change event. Because all Awake calls in a
 * loaded scene run before any Start, the character's initial SetState(walk) in Start already
 * reaches StateAnimation. Start pushes the current color value to the shader.
 */
using UnityEngine;

public class PlayerVisual : MonoBehaviour
{
    public PlayerCharater charater;
    Animator animator;
    new Renderer renderer;
    public ColorValue colorValue;
    void Awake()
    {
        animator = GetComponent<Animator>();
        renderer = GetComponent<Renderer>();
        charater.onStateChangeEvent += StateAnimation;
        colorValue.onValueChangeEvent += SetColor;
    }

    void Start()
    {
        SetColor(colorValue.value);
    }

    public void SetFlip(bool flip)
    {
        // True means a rotation of 0 degrees (facing right); false rotates 180 degrees around Y to
        // mirror the sprite.
        transform.localRotation = Quaternion.Euler(0,flip?0:180, 0);
    }

    public void SetColor(float value)
    {
        // Unity's Renderer.material gives this renderer its own material instance, so the shader
        // float changes only this object.
        renderer.material.SetFloat("_ColorValue", value);
    }

    void StateAnimation(PlayerCharater.State state)
    {
        switch (state)
        {
            default:
                break;
            case PlayerCharater.State.Idle:
                animator.SetTrigger("idle");
                break;
            case PlayerCharater.State.walk:
            // Pick shares the walk animation because the player is walking toward the ball.
            case PlayerCharater.State.Pick:
                animator.SetTrigger("walk");
                break;
            case PlayerCharater.State.PickIng:
                animator.SetTrigger("pick");
                break;
            case PlayerCharater.State.Hold:
                animator.SetTrigger("hold");
                break;
            case PlayerCharater.State.Aims:
                animator.SetTrigger("aim");
                break;
            case PlayerCharater.State.Throw:
                animator.SetTrigger("throw");
                break;
        }
    }
}
