/*
 * Holds a human's movement speeds and raises its born event in Start and its dead event in
 * OnDestroy. It forwards color changes to the child HumanVisual. It applies damage as a shift of
 * the color value. A human already at pure black or white dies on the next hit, through an OnDead
 * message handled here and by other components.
 */
using Game.GameEvent;
using UnityEngine;

public class HumanData : MonoBehaviour
{
    public float moveSpeed;

    public float rotateSpeed;

    public float dashSpeed;

    public GameObjectEvent bornEvent;

    public GameObjectEvent deadEvent;

    private ColorValue colorValue;

    private HumanVisual humanVisual;

    private void Awake()
    {
        colorValue = GetComponent<ColorValue>();
        humanVisual = GetComponentInChildren<HumanVisual>();
    }

    private void Start()
    {
        // Raised in Start rather than Awake, after every component on the object has run its
        // Awake.
        bornEvent.Raise(gameObject);
    }

    private void OnEnable()
    {
        if (colorValue)
        {
            // Subscribes in OnEnable and unsubscribes in OnDisable, so a disabled human's visual
            // stops following its color.
            colorValue.onValueChangeEvent += OnColorValueChanged;
        }
    }

    private void OnDisable()
    {
        if (colorValue)
        {
            colorValue.onValueChangeEvent -= OnColorValueChanged;
        }
    }

    private void OnDestroy()
    {
        // Raised on every destruction, including the delayed Destroy in OnDead.
        deadEvent.Raise(gameObject);
    }

    private void OnDead()
    {
        if (TryGetComponent<Collider2D>(out var collider))
        {
            // Disabling the collider stops further hits during the 0.5 s before the object is
            // removed.
            collider.enabled = false;
        }
        Destroy(gameObject, 0.5f);
    }

    private void OnColorValueChanged(float value)
    {
        if (humanVisual)
        {
            humanVisual.SetColor(value);
        }
    }

    public void ApplyDamage(float damage, GameObject from)
    {
        var value = colorValue.value;
        // Damage only kills once the value is already pure. For example, 0.1 hit with -0.1 becomes
        // 0, and the next hit sends OnDead.
        if (value == 1 || value == 0)
        {
            SendMessage("OnDead", SendMessageOptions.DontRequireReceiver);
            return;
        }
        // The ColorValue setter clamps again, locks the value at 0 or 1 after its first
        // LateUpdate, and notifies OnColorValueChanged.
        colorValue.value = Mathf.Clamp(value + damage, 0, 1);
        SendMessage("OnDamaged", from, SendMessageOptions.DontRequireReceiver);
    }
}
