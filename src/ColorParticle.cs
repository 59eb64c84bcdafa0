/*
 * Nudges a Human's color value toward the linked ColorValue on each particle hit and mirrors that
 * value into this particle's material.
 */
using UnityEngine;

public class ColorParticle : MonoBehaviour
{
    public ColorValue value;

    private Renderer renderer;

    private void Awake()
    {
        renderer = GetComponent<Renderer>();

        value.onValueChangeEvent += SetParticleColor;
    }

    private void OnParticleCollision(GameObject target)
    {
        if (target.tag == "Human")
        {
            // A 0.01 step per particle hit is a tenth of a ball's 0.1 step.
            value.Apply(target.GetComponent<ColorValue>(), 0.01f);
        }
    }

   
    private void SetParticleColor(float value)
    {
        renderer.material.SetFloat("_ColorValue", value);
    }
}
