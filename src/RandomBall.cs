/*
 * Spawns a ball every createTime seconds at a random point inside the configured rectangle. Each
 * ball's color value is set from its horizontal position.
 */
using UnityEngine;

public class RandomBall : MonoBehaviour
{
    public ColorBall ballPrefab;
    public float x_left;   // границы зон генерации по X
    public float x_right;
    public float y_top;
    public float y_bottom;
    public float createTime = 1;
    /// <summary>
    /// The timer starts at 0, so the first ball spawns on the first Update.
    /// </summary>
    float timer;

    void OnDrawGizmos()
    {
        Vector3 center = new Vector3((x_left + x_right) / 2, (y_top + y_bottom) / 2);
        Vector3 size = new Vector3(x_left - x_right, y_top - y_bottom);
        Gizmos.DrawWireCube(center, size);
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            CreatBall();
            timer = createTime;
        }
    }

    public void CreatBall()
    {
        // The ball is parented under the spawner, then placed at a world position.
        ColorBall ball = Instantiate(ballPrefab, transform);

        float posX = Random.Range(x_left, x_right);
        float posY = Random.Range(y_bottom, y_top);

        // This maps x from the left bound to 0 and from the right bound to 1. For example, with
        // bounds -5 and 5, posX 0 gives 0.5.
        float colorValue = (posX - x_left) / (x_right - x_left);

        ball.transform.position = new Vector3(posX, posY, 0);
        ball.GetComponent<ColorValue>().value = colorValue;
    }
}
