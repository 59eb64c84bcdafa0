/*
 * Keeps a ColorBall parented at holdParent with its collider disabled, then unparents it, turns
 * its collider back on and throws it.
 */
using UnityEngine;

[System.Serializable]
public class HoldBall
{
    public float throwTime;
    public float throwForce;
    public Transform holdParent;
    public ColorBall ball;
    public void SetHold(ColorBall ball)
    {
        this.ball = ball;
        this.ball.transform.parent = holdParent;
        this.ball.transform.localPosition = Vector3.zero;
        // With the collider off, the carried ball does not raise trigger contacts.
        this.ball.GetComponent<Collider2D>().enabled = false;
    }
    
    public void Throw(Vector2 throwDir)
    {
        ball.transform.parent = null;

        ball.GetComponent<Collider2D>().enabled = true;
        ball.Throw(throwDir);
    }
}
