/*
 * Moves a transform toward a target point, or toward a followed transform's position, at speed
 * units per second. It flags arrival when the mover is within 0.1 units and shows an arrow at the
 * target only while still moving.
 */
using UnityEngine;

[System.Serializable]
public class PlayerMovement
{
    public float speed;
    public Vector2 target;
    public Transform fellow;
    public Vector2 direction;
    public Transform transform;
    public bool isFinish;
    public Transform moveToArrow;
    public void Init()
    {
        target = transform.position;
    }

    /// <summary>
    /// Clearing fellow makes an explicit point override any following.
    /// </summary>
    public void SetTarget(Vector3 target)
    {
        this.target = target;
        fellow = null;
    }

    public void SetFellow(Transform fellow)
    {
        this.fellow = fellow;
    }

    public void Update(float delta)
    {
        if (fellow != null)
        {
            target = fellow.position;
        }
        direction = (target - (Vector2)transform.position).normalized;
        // With speed 5 and delta 0.02, each step moves 0.1 units. The mover stops once it is
        // closer than 0.1.
        isFinish = (Vector2.Distance(target, transform.position) < 0.1f);
        if (!isFinish)
        {
            transform.position += (Vector3)direction * speed * delta;
        }
        // Z is forced to 0 every frame so the mover stays on the 2D plane.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        moveToArrow.transform.position = target;
        moveToArrow.gameObject.SetActive(!isFinish); 
    }
}
