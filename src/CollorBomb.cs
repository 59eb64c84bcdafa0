/*
 * Pulls every ColorValue inside radius one 0.1 step toward this bomb's own value, then removes the
 * bomb.
 */
using UnityEngine;

public class CollorBomb : ColorBall
{
    public float radius = 3;

    public override void Apply(ColorValue t, bool disableBall = true)
    {
        var collects = Physics2D.OverlapCircleAll(transform.position, radius);
        foreach (var collect in collects)
        {
            if (collect.TryGetComponent<ColorValue>(out var target))
            {
                // Passing false keeps the base from destroying the bomb mid-loop; the single
                // Destroy after the loop removes it once.
                base.Apply(target, false);
            }
        }
        Destroy(gameObject);
    }

}
