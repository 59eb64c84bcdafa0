/*
 * Writes colorValue to the material's _ColorValue at Awake; LerpToValue moves it part way, e.g.
 * 0.5 toward 0 at t 0.5 gives 0.25.
 */
using UnityEngine;

public class ColorBackGround : MonoBehaviour
{
    public float colorValue = 0.5f;

    new Renderer renderer;

    void Awake()
    {
        renderer = GetComponent<Renderer>();
        renderer.material.SetFloat("_ColorValue", colorValue);
    }

    public void LerpToValue(float value, float t)
    {
        colorValue = Mathf.Lerp(colorValue, value, t);
        renderer.material.SetFloat("_ColorValue", colorValue);
    }
}
