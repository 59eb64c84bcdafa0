/*
 * Scans a circle around this object on a jittered interval and reports the first collider, other
 * than the owner, that lies inside a cone around dirTransform.up. Listeners receive the hit
 * through sightEvent. SetCooldownTime also lets callers push the next scan later.
 */
using System;
using UnityEngine;

public class Sight : MonoBehaviour
{
    public Transform dirTransform;

    [SerializeField]
    private float distance = 5;

    [SerializeField]
    private float angle = 30;

    [SerializeField]
    private LayerMask filterLayer;

    [SerializeField]
    private float checkTimeInterval = 0.1f;

    [HideInInspector]
    public GameObject owner;

    public delegate void SightEventHandler(Sight sight, GameObject target);

    public event SightEventHandler sightEvent;

    /// <summary>
    /// A fixed buffer of four means at most four overlaps are considered per scan.
    /// </summary>
    private readonly Collider2D[] hits = new Collider2D[4];

    private float nextCheckTime;

    private void FixedUpdate()
    {
        if (nextCheckTime > Time.time)
        {
            return;
        }

        // The next scan time is set before searching, so a listener's longer cooldown set during
        // the event is not overwritten.
        SetCooldownTime();
        FindSomething();
    }

    private void FindSomething()
    {
        // Triggers are included, and only layers in filterLayer are found.
        var filter = new ContactFilter2D()
        {
            useTriggers = true,
            useLayerMask = true,
            layerMask = filterLayer.value,
        };

        var len = Physics2D.OverlapCircle(transform.position, distance, filter, hits);
        if (len <= 0)
        {
            return;
        }

        // The cone is symmetric; an angle of 30 accepts hits up to 15 degrees off dirTransform.up.
        var half = angle / 2;

        for (int i = 0; i < len; ++i)
        {
            var hit = hits[i];
            if (hit.gameObject == owner)
            {
                continue;
            }
            var dis = hit.transform.position - transform.position;
            var a = Vector3.Angle(dirTransform.up, dis);
            if (a > half)
            {
                continue;
            }
            // Only the first matching hit in each scan is reported.
            sightEvent?.Invoke(this, hit.gameObject);
            break;
        }
    }

    public void SetCooldownTime(float cooldownTime = 0)
    {
        if (cooldownTime <= 0)
        {
            cooldownTime = checkTimeInterval;
        }
        // Zero or negative requests fall back to checkTimeInterval, and up to 0.1 s of random
        // jitter spreads scans across sights.
        nextCheckTime = Time.time + cooldownTime + UnityEngine.Random.value * 0.1f;
    }
}
