/*
 * Holds a color value clamped to 0..1 and notifies listeners on every accepted change. It spawns a
 * black or white particle object when the value lands exactly on 0 or 1. After the first
 * LateUpdate, a value sitting at 0 or 1 is locked. Apply steps another ColorValue toward this one.
 */
using System;
using UnityEngine;

public class ColorValue : MonoBehaviour
{
    public Action<float> onValueChangeEvent;

    [SerializeField]
    private float _value;

    [SerializeField]
    private GameObject blackParticle;

    [SerializeField]
    private GameObject whiteParticle;

    bool reset = false;
    public float value
    {
        get
        {
            return _value;
        }
        set
        {
            // Once reset is set, a value at 0 or 1 (the only whole numbers after clamping) rejects
            // further writes. Before the first LateUpdate, writes still pass.
            if (reset && _value % 1 == 0)
            {
                return;
            }

            _value = Mathf.Clamp01(value);
            onValueChangeEvent?.Invoke(_value);

            if (_value == 0)
            {
                Instantiate(blackParticle, transform);
            }
            else if (_value == 1)
            {
                Instantiate(whiteParticle, transform);
            }
        }
    }

    private void Awake()
    {
        // Replaces the serialized value with 0.51, just above the midpoint, before any listener
        // runs.
        _value = 0.51f;
    }
    private void LateUpdate()
    {
        if (reset)
        {
            return;
        }
        // A single broadcast of the starting value, so listeners subscribed during Awake or
        // OnEnable get the initial color.
        onValueChangeEvent?.Invoke(_value);
        reset = true;
    }

    public virtual void Apply(ColorValue target, float scale = 0.1f)
    {
        if (target == null)
        {
            return;
        }

        // The target moves toward this value. For example, self 0.8 and target 0.5 gives factor
        // +0.1, so the target becomes 0.6. Equal values take the -1 branch and move the target
        // down.
        float factor = _value > target.value ? 1 : -1;
        factor *= scale;
        Debug.Log($" value:{_value}, target:{target.value}, apply:{factor}");
        target.value += factor;
    }
}
