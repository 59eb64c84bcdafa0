/*
 * Runs a colored ball that sits still until thrown and expires after a randomized lifetime. When
 * it touches a Human it asks that human to absorb it if thrown, or to pick it up otherwise.
 * Absorbing pushes the human's color value 0.1 toward the ball's value. Picking up hides the ball
 * and later sends OnAbsorb, so both paths end in Apply. The ball's ColorValue is mirrored into the
 * material's _ColorValue property whenever it changes.
 */
using System.Collections;
using UnityEngine;

public class ColorBall : MonoBehaviour, IAbsorbItem, IPickupItem
{
    private ColorValue ballValue;

    private Renderer renderer;

    /// <summary>
    /// Lifetime in seconds; Start widens it by up to 3 either way, so 10 becomes a value between 7
    /// and 13.
    /// </summary>
    public float disableTimer = 10;

    private bool onThrow;

    private Vector3 dir;

    private void Awake()
    {
        ballValue = GetComponent<ColorValue>();
        renderer = GetComponent<Renderer>();
        ballValue.onValueChangeEvent += SetColor;
    }

    private void OnEnable()
    {
        SetColor(ballValue.value);
    }

    private void Start()
    {
        disableTimer = Random.Range(disableTimer - 3, disableTimer + 3);
    }

    private void Update()
    {
        // dir is zero until Throw sets it, so an unthrown ball does not move.
        transform.Translate(dir * Time.deltaTime);
        disableTimer -= Time.deltaTime;
        if (disableTimer < 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (!target.CompareTag("Human"))
        {
            return;
        }

        // Thrown balls are absorbed on contact while resting balls are offered as pickups;
        // DontRequireReceiver leaves a human without the handler unaffected.
        if (onThrow)
        {
            target.SendMessage("OnAbsorb", gameObject, SendMessageOptions.DontRequireReceiver);
            return;
        }
        target.SendMessage("OnPickup", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    public void StopTimer()
    {
        // float.MaxValue means the countdown never drops below zero in practice.
        disableTimer = float.MaxValue;
    }

    public virtual void Apply(ColorValue target, bool disableBall = true)
    {
        // ColorValue.Apply moves the target up by 0.1 if the ball is lighter, otherwise down by
        // 0.1.
        ballValue.Apply(target, 0.1f);
        if (disableBall)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Accepts the ball only if it lies on the side of the target that the target already leans to.
    /// For example, target 0.3 and ball 0.1 gives dis = -1, and since 0.3 &lt; 0.5 the result is
    /// true. Equal values make dis 0/0 = NaN, so both comparisons fail and the result is false.
    /// </summary>
    public bool CheckColor(ColorValue target)
    {
        float targetColorValue = target.value;
        var dis = ballValue.value - targetColorValue;
        dis /= Mathf.Abs(dis);
        if (targetColorValue < 0.5f)
        {
            return dis < 0;
        }
        return dis > 0;
    }

    public void Throw(Vector3 direction)
    {
        onThrow = true;
        dir = direction;
    }

    private void SetColor(float value)
    {
        renderer.material.SetFloat("_ColorValue", value);
    }

    public void AbsorbItem(GameObject user)
    {
        var target = user.GetComponent<ColorValue>();
        if (target == null)
        {
            return;
        }
        Apply(target);
    }

    public void PickupItem(GameObject user)
    {
        // Hides the ball at once and waits 0.5 s before sending OnAbsorb to the user, whose
        // handler then calls AbsorbItem.
        renderer.enabled = false;
        StartCoroutine(DoPickup(user));
    }

    public IEnumerator DoPickup(GameObject user)
    {
        yield return new WaitForSeconds(0.5f);
        user.SendMessage("OnAbsorb", gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
