/*
 * Turns the visual 0 degrees about Y when flipped and 180 when not, and writes a colour value to
 * its material.
 */
using UnityEngine;

public class HumanVisual : MonoBehaviour
{
    new Renderer renderer;

    void Awake()
    {
        renderer = GetComponent<Renderer>();
    }

    public void SetFlip(bool flip)
    {
        transform.localRotation = Quaternion.Euler(0, flip ? 0 : 180, 0);
    }

    public void SetColor(float value)
    {
        renderer.material.SetFloat("_ColorValue", value);
    }
}
