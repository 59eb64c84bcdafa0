/*
 * Drives the player through a mouse-controlled state machine. SetState stores the state, notifies
 * onStateChangeEvent and swaps the per-frame stateHandler, which Update calls every frame. Holding
 * the left button sets a move target. Holding the right button over a ball walks to it, and
 * touching a ball-tagged trigger picks it up into HoldBall. While a ball is held, holding the
 * right button aims and releasing it throws.
 */
using UnityEngine;

public class PlayerCharater : MonoBehaviour
{
    public PlayerMovement movement;
    public PlayerVisual visual;
    public HoldBall holdBall;
    public ColorValue colorValue;
    public LayerMask ballMask;
    public LayerMask humanMask;

    public enum State
    {
        walk,
        Pick,
        PickIng,
        Hold,
        Aims,
        Throw,
        Idle,
    }
    public State currentState;
    /// <summary>
    /// Subscribers run before stateHandler is replaced, so they see the new state first.
    /// </summary>
    public System.Action<State> onStateChangeEvent = null;


    /// <summary>
    /// The cast to Vector2 drops the z that ScreenToWorldPoint returns.
    /// </summary>
    Vector2 worldMouse => Camera.main.ScreenToWorldPoint(Input.mousePosition);

    void Awake()
    {
    }

    void Start()
    {
        movement.Init();
        SetState(State.walk);
    }

    /// <summary>
    /// This is null until Start calls SetState, which happens before the first Update.
    /// </summary>
    System.Action<float> stateHandler = null;
    void Update()
    {
        stateHandler(Time.deltaTime);
        // Facing follows movement only while a move is in progress; direction.x > 0 faces right.
        if (!movement.isFinish)
            visual.SetFlip(movement.direction.x > 0);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(movement.target, 0.2f);
    }

    /// <summary>
    /// When several triggers overlap, this holds the one entered last. An exit clears it only if it
    /// matches, so leaving an older trigger keeps the newer one.
    /// </summary>
    Collider2D collided;
    Collider2D clicked;

    private void OnTriggerEnter2D(Collider2D target)
    {
        collided = target;
    }

    private void OnTriggerExit2D(Collider2D target)
    {
        if (collided == target)
            collided = null;
    }

    void SetState(State state)
    {
        currentState = state;

        onStateChangeEvent?.Invoke(currentState);
        switch (state)
        {
            // Every enum member has a case below, so this branch leaves the previous handler in
            // place only for values outside the enum.
            default:
                break;
            case State.Idle:
                stateHandler = State_Idle;
                break;
            case State.walk:
                stateHandler = State_Walk;
                break;
            case State.Pick:
                stateHandler = State_Pick;
                break;
            case State.PickIng:
                stateHandler = State_Picking;
                break;
            case State.Hold:
                stateHandler = State_Hold;
                break;
            case State.Aims:
                stateHandler = State_Aims;
                break;
            case State.Throw:
                stateHandler = State_Throw;
                break;
        }
    }
    void State_Idle(float delta)
    {
        movement.Update(delta);
        if (Input.GetMouseButton(0))
        {
            movement.SetTarget(worldMouse);
        }
        if (Input.GetMouseButton(1))
        {
            // A 0.01-radius circle acts as a point test under the cursor, limited to ballMask and
            // then filtered by tag.
            Collider2D collider = Physics2D.OverlapCircle(worldMouse, 0.01f, ballMask);
            if (collider == null) return;
            if (collider.tag != TheVariable.TAG_BALL) return;
            SetState(State.Pick);
            // SetTarget also clears any followed transform, so the player walks to where the ball
            // is at the moment of the click.
            movement.SetTarget(collider.transform.position);
        }
        if (!movement.isFinish)
        {
            SetState(State.walk);
        }
    }

    void State_Walk(float delta)
    {
        movement.Update(delta);
        if (Input.GetMouseButton(0))
        {
            movement.SetTarget(worldMouse);
        }
        // Arrival switches to Idle, but the right-button check below can still switch again in the
        // same frame; the last SetState call wins.
        if (movement.isFinish)
        {
            SetState(State.Idle);
        }
        if (Input.GetMouseButton(1))
        {
            Collider2D collider = Physics2D.OverlapCircle(worldMouse, 0.01f, ballMask);
            if (collider == null) return;
            if (collider.tag != TheVariable.TAG_BALL) return;
            SetState(State.Pick);
            movement.SetTarget(collider.transform.position);
        }
    }

    void State_Pick(float delta)
    {
        movement.Update(delta);
        if (Input.GetMouseButton(0))
        {
            // A left click cancels the pickup. The checks below still run this frame, so a
            // finished move onto a ball can still pick it up.
            SetState(State.walk);
        }
        if (!movement.isFinish)
            return;
        // Pickup needs trigger contact with any ball-tagged collider, not necessarily the one that
        // was clicked.
        if (collided == null)
        {
            return;
        }
        if (collided.tag != TheVariable.TAG_BALL)
        {
            return;
        }
        SetState(State.PickIng);
    }

    /// <summary>
    /// This state lasts one frame. It attaches the touched ball and moves straight to Hold, or
    /// falls back to Idle if the collider has no ColorBall.
    /// </summary>
    void State_Picking(float delta)
    {
        ColorBall colorBall = collided.GetComponent<ColorBall>();
        if (colorBall == null)
        {
            SetState(State.Idle);
            return;
        }
        colorBall.StopTimer();
        colorBall.Apply(colorValue, false);
        holdBall.SetHold(colorBall);
        SetState(State.Hold);
        this.clickTime = Time.time;
    }

    float clickTime;

    /// <summary>
    /// Left-button movement takes priority and clears clicked. The frame the right button goes down
    /// only records the collider under the cursor and the time. Because GetMouseButtonDown is true
    /// only on that first frame, Aims starts on the second frame of holding.
    /// </summary>
    void State_Hold(float delta)
    {
        movement.Update(delta);
        if (Input.GetMouseButton(0))
        {
            movement.SetTarget(worldMouse);
            clicked = null;
            return;
        }
        if (Input.GetMouseButtonDown(1))
        {
            clicked = Physics2D.OverlapCircle(worldMouse, 0.01f);
            clickTime = Time.time;
            return;
        }
        if (Input.GetMouseButton(1))
        {
            SetState(State.Aims);
            return;
        }
    }

    void State_Given(float delta)
    {
        movement.Update(delta);
        if (Input.GetMouseButton(0))
        {
            SetState(State.Hold);
        }
        if (!movement.isFinish)
            return;
        if (collided == null)
        {
            return;
        }
        if (collided.tag != TheVariable.TAG_HUMAN)
        {
            return;
        }
    }

    void State_Gived(float delta)
    {
        holdBall.ball.Apply(collided.GetComponent<ColorValue>(), true);
        SetState(State.walk);
    }

    void State_Aims(float delta)
    {
        // This is the unit vector from the hold point to the cursor, scaled by throwForce. For
        // example, a cursor offset of (3,4) with throwForce 10 gives (6,8).
        Vector2 throwDir = (worldMouse - (Vector2)holdBall.holdParent.position).normalized * holdBall.throwForce;
        visual.SetFlip(throwDir.x > 0);
        // Aims never calls movement.Update, so the player stands still while aiming. A left click
        // cancels back to Hold with a new move target.
        if (Input.GetMouseButton(0))
        {
            movement.SetTarget(worldMouse);
            SetState(State.Hold);
            return;
        }
        if (Input.GetMouseButtonUp(1))
        {
            SetState(State.Throw);
            return;
        }
    }

    void State_Throw(float delta)
    {
        if (holdBall.ball == null)
        {
            SetState(State.Idle);
            return;
        }
        // The direction is recomputed from the cursor position on the frame the throw happens.
        Vector2 throwDir = (worldMouse - (Vector2)holdBall.holdParent.position).normalized * holdBall.throwForce;
        holdBall.Throw(throwDir);
        SetState(State.walk);
    }
}
