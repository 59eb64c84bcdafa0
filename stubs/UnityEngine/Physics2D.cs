// Stand-in for the Unity engine's 2D physics (not Unity's code): circle colliders, bodies moved by their
// velocity, walls that push bodies back out, trigger, collision and particle messages, overlap and ray queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Imitates Unity's 2D physics with circles only, where every collider is a radius around its
/// transform. Each step moves the active bodies by their velocity and pushes their solid colliders
/// out of solid colliders whose object has no Rigidbody2D. It then compares this step's overlapping
/// pairs with the last step's to send enter and exit messages, and reports colliders that newly
/// come within a particle system's radius.
/// </summary>
public class Collider2D : Behaviour
{
    public float radius = 0.5f;

    public bool isTrigger;

    internal Vector2 center => transform.position;

    internal bool Overlaps(Vector2 point, float range)
    {
        return Vector2.Distance(point, center) < radius + range;
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class Collision2D
{
    public Rigidbody2D rigidbody { get; internal set; }
}

/// <summary>Stand-in for a particle system: a collider that comes within its radius is a particle collision.</summary>
public class ParticleSystem : Component
{
    public float radius = 1;

    internal readonly HashSet<Collider2D> inside = new HashSet<Collider2D>();
}

public struct RaycastHit2D
{
    public Collider2D collider;

    public float distance;

    public static implicit operator bool(RaycastHit2D hit)
    {
        return hit.collider != null;
    }
}

public struct ContactFilter2D
{
    public bool useTriggers;

    public bool useLayerMask;

    public LayerMask layerMask;
}

public struct LayerMask
{
    static readonly List<string> layers = new List<string> { "Default" };

    public int value;

    public static implicit operator int(LayerMask mask)
    {
        return mask.value;
    }

    public static implicit operator LayerMask(int value)
    {
        return new LayerMask { value = value };
    }

    /// <summary>Layers by name: Default is 0, others are numbered as they are first named.</summary>
    public static int NameToLayer(string layerName)
    {
        // An unknown name is added here and gets the next index, where Unity returns -1.
        if (!layers.Contains(layerName))
        {
            layers.Add(layerName);
        }
        return layers.IndexOf(layerName);
    }

    public static int GetMask(params string[] layerNames)
    {
        return layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
    }
}

public static class Physics2D
{
    static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

    static List<Collider2D> Colliders()
    {
        return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider2D>())
            .Where(c => c.enabled).ToList();
    }

    static IEnumerable<Collider2D> Colliders(int layerMask)
    {
        return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);
    }

    static IEnumerable<Collider2D> Overlap(Vector2 point, float radius, int layerMask, bool useTriggers = true)
    {
        return Colliders(layerMask).Where(c => (useTriggers || !c.isTrigger) && c.Overlaps(point, radius));
    }

    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
    {
        return Overlap(point, radius, -1).ToArray();
    }

    public static Collider2D OverlapCircle(Vector2 point, float radius)
    {
        return OverlapCircle(point, radius, -1);
    }

    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
    {
        return Overlap(point, radius, layerMask).FirstOrDefault();
    }

    public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
    {
        var found = Overlap(point, radius, contactFilter.useLayerMask ? contactFilter.layerMask.value : -1, contactFilter.useTriggers)
            .Take(results.Length).ToArray();
        found.CopyTo(results, 0);
        return found.Length;
    }

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        // A miss here keeps the query's maximum distance, where Unity's empty hit reports 0.
        var hit = new RaycastHit2D { distance = distance };
        direction = direction.normalized;
        foreach (var collider in Colliders(layerMask))
        {
            // The nearest t >= 0 where |origin + t * direction - center| = radius; 0 when the ray starts inside.
            var toCenter = collider.center - origin;
            float along = toCenter.x * direction.x + toCenter.y * direction.y;
            float across = toCenter.sqrMagnitude - along * along;
            float r2 = collider.radius * collider.radius;
            if (across > r2)
            {
                continue;
            }
            float t = toCenter.sqrMagnitude <= r2 ? 0 : along - Mathf.Sqrt(r2 - across);
            if (t >= 0 && t <= hit.distance)
            {
                hit = new RaycastHit2D { collider = collider, distance = t };
            }
        }
        return hit;
    }

    internal static void Step(float deltaTime)
    {
        var colliders = Colliders();
        foreach (var body in Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody2D>()).ToArray())
        {
            body.transform.position += (Vector3)(body.velocity * deltaTime);
            foreach (var own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
            {
                foreach (var wall in colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null && own.Overlaps(c.center, c.radius)))
                {
                    var outward = (own.center - wall.center).normalized * (own.radius + wall.radius);
                    body.transform.position = (Vector3)(wall.center + outward) + Vector3.forward * body.transform.position.z;
                }
            }
        }

        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                var (a, b) = colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]);
                if (a.gameObject != b.gameObject && a.Overlaps(b.center, b.radius))
                {
                    now.Add((a, b));
                }
            }
        }
        foreach (var (a, b) in now.Where(pair => !contacts.Contains(pair)).ToArray())
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.Send("OnTriggerEnter2D", b, true);
                b.gameObject.Send("OnTriggerEnter2D", a, true);
            }
            else
            {
                a.gameObject.Send("OnCollisionEnter2D", new Collision2D { rigidbody = b.GetComponent<Rigidbody2D>() }, true);
                b.gameObject.Send("OnCollisionEnter2D", new Collision2D { rigidbody = a.GetComponent<Rigidbody2D>() }, true);
            }
        }
        // Only triggers get an exit message here; Unity also sends OnCollisionExit2D and the Stay
        // messages, which this stub never sends.
        foreach (var (a, b) in contacts.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)).ToArray())
        {
            a.gameObject.Send("OnTriggerExit2D", b, true);
            b.gameObject.Send("OnTriggerExit2D", a, true);
        }
        contacts = now;

        foreach (var particles in Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<ParticleSystem>()).ToArray())
        {
            var within = colliders.Where(c => c.Overlaps(particles.transform.position, particles.radius - c.radius)).ToArray();
            foreach (var collider in within.Where(c => !particles.inside.Contains(c)))
            {
                // Only the particle system's object is told here; Unity also sends
                // OnParticleCollision to the collider that was hit.
                particles.gameObject.Send("OnParticleCollision", collider.gameObject, true);
            }
            particles.inside.Clear();
            particles.inside.UnionWith(within);
        }
    }
}
