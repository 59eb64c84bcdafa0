/*
 * Drives a human's behavior as UniTask routines. While no action is running, Update starts a
 * random normal action: idle, look around, turn or walk. Child Sight components report targets,
 * and OnSight can interrupt the current action with an attack or a dash. Every delay shares
 * lifeCycleCancelToken, and RestartActions cancels and replaces it. A cancelled routine then
 * throws OperationCanceledException, stops motion and clears IsAction. Color purity decides what
 * to chase: pure humans go after humans with a different value, and gray humans go after balls
 * that CheckColor accepts.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

[RequireComponent(typeof(HumanData))]
[RequireComponent(typeof(Rigidbody2D))]
public class HumanAI : MonoBehaviour
{
    [SerializeField]
    private HumanData humanData;

    [SerializeField]
    private Transform dirTransform;

    /// <summary>
    /// RandThinkTime returns this base plus a random share of thinkTimeRandom, so 1 and 1 give 1 to
    /// 2 seconds.
    /// </summary>
    [SerializeField]
    private float thinkTimeInterval = 1;

    [SerializeField]
    private float thinkTimeRandom = 1;

    /// <summary>
    /// The maximum world distance at which CheckAttack allows an attack instead of a dash.
    /// </summary>
    [SerializeField]
    private float attackDistance = 1.5f;

    private MoveForward moveForward;
    public bool IsAction { get; private set; }

    private LookAround lookAround;

    private Sight[] sights;

    private ColorValue colorValue;

    /// <summary>
    /// Replaced in OnEnable and by RestartActions; each delay reads the current Token at the moment
    /// it starts.
    /// </summary>
    private CancellationTokenSource lifeCycleCancelToken = new CancellationTokenSource();
    /// <summary>
    /// True only at the ends of the 0..1 range; anything in between counts as gray.
    /// </summary>
    public bool IsPureColor => colorValue.value >= 1.0f || colorValue.value <= 0f;
    private HumanAnimator animator;

    private void Awake()
    {
        if (humanData == null)
        {
            humanData = GetComponent<HumanData>();
        }

        // MoveForward and LookAround are added at runtime and share dirTransform, so rotation from
        // LookAround steers the movement from MoveForward.
        moveForward = gameObject.AddComponent<MoveForward>();
        moveForward.dirTransform = dirTransform;
        moveForward.hideFlags = HideFlags.HideInInspector;

        lookAround = gameObject.AddComponent<LookAround>();
        lookAround.dirTransform = dirTransform;
        lookAround.hideFlags = HideFlags.HideInInspector;

        // Each sight reports into OnSight; owner lets the sight skip this human's own collider.
        sights = gameObject.GetComponentsInChildren<Sight>();
        foreach (var sight in sights)
        {
            sight.sightEvent += OnSight;
            sight.dirTransform = dirTransform;
            sight.owner = gameObject;
        }
        colorValue = GetComponent<ColorValue>();
        animator = GetComponent<HumanAnimator>();
    }

    private void OnEnable()
    {
        // Disposes the source cancelled in OnDisable and creates a fresh one, so delays started
        // after re-enabling are not cancelled at once.
        GenerateCancelToken();
    }

    private void OnDisable()
    {
        lifeCycleCancelToken.Cancel();
    }

    private void OnDestroy()
    {
        lifeCycleCancelToken.Cancel();
        lifeCycleCancelToken.Dispose();
    }

    private void Start()
    {
        RandThinkTime();
    }

    /// <summary>
    /// Runs each frame; the IsAction check means a new ThinkNormal starts only after the previous
    /// action's finally has cleared the flag.
    /// </summary>
    private async void Update()
    {
        if (IsAction)
        {
            return;
        }
        await ThinkNormal();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        var target = collision.rigidbody;
        if (!target)
        {
            return;
        }
        if (!target.CompareTag("Human"))
        {
            return;
        }

        // The tag is read from the other rigidbody's object; hitting another human halts motion,
        // while the running routine keeps waiting out its delay.
        moveForward.StopMove();
    }

    /// <summary>
    /// Reached from ColorBall through SendMessage. Pure humans refuse everything, and gray humans
    /// refuse a ball that CheckColor rejects. Items without a ColorBall skip the color check.
    /// </summary>
    private void OnPickup(GameObject item)
    {
        if (IsPureColor)
        {
            return;
        }

        if (item.TryGetComponent<ColorBall>(out var ball))
        {
            if (!ball.CheckColor(colorValue))
            {
                return;
            }
        }

        var pickup = item.GetComponent<IPickupItem>();
        if (pickup == null)
        {
            return;
        }
        moveForward.StopMove();
        pickup.PickupItem(gameObject);
        animator.PlayPickup();
    }
    /// <summary>
    /// No color check here; any object with IAbsorbItem is absorbed.
    /// </summary>
    private void OnAbsorb(GameObject item)
    {
        var absorb = item.GetComponent<IAbsorbItem>();
        if (absorb == null)
        {
            return;
        }
        moveForward.StopMove();
        absorb.AbsorbItem(gameObject);
        animator.PlayAbsorb();
    }

    /// <summary>
    /// Sent by HumanData.ApplyDamage to this object; it halts motion and rotation and cancels every
    /// pending delay.
    /// </summary>
    private void OnDead()
    {
        StopWork();
        CancelActions();
        animator.PlayDead();
    }

    /// <summary>
    /// Human targets pass only if this human is pure and the target's value differs. Ball targets
    /// pass only if this human is gray and the ball suits its lean. Targets with other tags pass
    /// straight through. Passing targets silence the sights, cancel the current action and start
    /// ThinkAttack.
    /// </summary>
    public async void OnSight(Sight sight, GameObject target)
    {
        if (target.CompareTag("Human"))
        {
            var value = colorValue.value;
            if (!IsPureColor)
            {
                return;
            }
            if (target.GetComponent<ColorValue>().value == value)
            {
                return;
            }
        }
        else if (target.CompareTag("Ball"))
        {
            if (IsPureColor)
            {
                return;
            }
            if (!target.GetComponent<ColorBall>().CheckColor(colorValue))
            {
                return;
            }
        }

        // Cooldown all sight
        CooldownAllSight();

        // Awaiting the restart first means the cancelled normal action has run its catch and
        // finally before the attack takes IsAction.
        await RestartActions();

        await ThinkAttack(target);
    }

    private void CooldownAllSight()
    {
        // Cooldown all sight
        foreach (var sight in sights)
        {
            // Sights stay silent for the longest possible think time (interval plus random), plus
            // Sight's own jitter.
            sight.SetCooldownTime(thinkTimeInterval + thinkTimeRandom);
        }
    }

    private void StopWork()
    {
        if (moveForward)
        {
            moveForward.StopMove();
        }

        if (lookAround)
        {
            lookAround.StopLook();
        }
    }

    private void GenerateCancelToken()
    {
        if (lifeCycleCancelToken != null)
        {
            lifeCycleCancelToken.Dispose();
        }
        lifeCycleCancelToken = new CancellationTokenSource();
    }

    public async UniTask<int> RestartActions()
    {
        CancelActions();
        // Waiting a frame lets routines holding the cancelled token throw and clean up before a
        // new token exists.
        await UniTask.NextFrame();
        GenerateCancelToken();
        return 0;
    }

    private void CancelActions()
    {
        lifeCycleCancelToken.Cancel();
    }

    private float RandThinkTime()
    {
        return thinkTimeInterval + UnityEngine.Random.value * thinkTimeRandom;
    }

    private async UniTask<int> DelayTime(float factor = 1)
    {
        // Converts seconds to milliseconds; for example, a think time of 1.5 with factor 0.5 waits
        // 750 ms, and the wait throws if the token is cancelled.
        await UniTask.Delay((int)(RandThinkTime() * 1000 * factor), cancellationToken: lifeCycleCancelToken.Token);
        return 0;
    }

    private async UniTask<int> ThinkNormal()
    {
        try
        {
            IsAction = true;
            // Each branch draws a new random number, so the odds are: Idle 0.2, LookAround 0.8×0.3
            // = 0.24, Turn 0.8×0.7×0.5 = 0.28, Walk 0.28.
            if (UnityEngine.Random.value < 0.2f)
            {
                await Idle();
            }
            else if (UnityEngine.Random.value < 0.3f)
            {
                await LookAround();
            }
            else if (UnityEngine.Random.value < 0.5f)
            {
                await Turn();
            }
            else
            {
                await Walk();
            }
        }
        catch (System.OperationCanceledException)
        {
            // Cancellation is the normal way out of an action; StopWork clears any leftover
            // velocity and spin.
            StopWork();
        }
        finally
        {
            IsAction = false;
        }
        return 0;
    }

    private async UniTask<int> ThinkAttack(GameObject target)
    {
        try
        {
            IsAction = true;
            // Attack needs a human with a different value within attackDistance; every other
            // target, including balls, gets a dash toward it.
            if (CheckAttack(target))
            {
                await Attack(target);
            }
            else
            {
                await Dash(target);
            }
        }
        catch (System.OperationCanceledException)
        {
            StopWork();
        }
        finally
        {
            IsAction = false;
        }
        return 0;
    }

    public async UniTask<int> Idle()
    {
        moveForward.StopMove();
        await DelayTime();

        return 0;
    }

    public async UniTask<int> Walk()
    {
        LayerMask layerMask = LayerMask.GetMask("Default");
        // Probes 1 unit ahead on the Default layer; if something is there, the human turns around
        // and skips walking this round.
        var hit = Physics2D.Raycast(transform.position, dirTransform.up, 1, layerMask);
        if (hit)
        {
            dirTransform.up = -dirTransform.up;
            return 0;
        }

        moveForward.StartMove(humanData.moveSpeed);
        await DelayTime();
        moveForward.StopMove();
        return 0;
    }

    public async UniTask<int> LookAround()
    {
        moveForward.StopMove();
        // Random.Range over ±0.5 picks the direction; a result of exactly 0 gives Sign 1.
        var factor = Mathf.Sign(Random.Range(-0.5f, 0.5f));
        lookAround.StartLook(humanData.rotateSpeed * factor);
        // Sweeps one way for half a think time, then back the other way for the same length.
        await DelayTime(0.5f);
        lookAround.StartLook(humanData.rotateSpeed * -factor);
        await DelayTime(0.5f);
        lookAround.StopLook();
        return 0;
    }

    public async UniTask<int> Turn()
    {
        var factor = Mathf.Sign(Random.Range(-0.5f, 0.5f));
        lookAround.StartLook(humanData.rotateSpeed * factor);
        await DelayTime();
        lookAround.StopLook();
        return 0;
    }

    public async UniTask<int> Dash(GameObject target = null)
    {
        if (target)
        {
            Debug.Log($"{name} Dash target = {target.name}.", gameObject);
        }
        else
        {
            Debug.Log($"{name} Dash.");
        }

        if (target != null)
        {
            var dir = target.transform.position - transform.position;
            // Facing straight at the target makes the dash head toward where the target was at
            // this moment.
            dirTransform.up = dir;
        }
        moveForward.StartMove(humanData.dashSpeed);
        await DelayTime(0.5f);
        moveForward.StopMove();
        return 0;
    }

    private bool CheckAttack(GameObject target)
    {
        if (target == null)
        {
            return false;
        }

        if (!target.CompareTag("Human"))
        {
            return false;
        }

        var srcValue = colorValue.value;
        var desValue = target.GetComponent<ColorValue>().value;
        if (srcValue == desValue)
        {
            return false;
        }

        var distance = Vector3.Distance(target.transform.position, transform.position);
        if (distance > attackDistance)
        {
            return false;
        }
        return true;
    }

    private async UniTask<int> Attack(GameObject target)
    {
        Debug.Log($"{name} Attack {target.name}.");
        // OnAttack goes to this human's own components only.
        SendMessage("OnAttack", target, SendMessageOptions.DontRequireReceiver);

        var dir = target.transform.position - transform.position;
        // Faces the visual right when the target is at or to the right of this human.
        moveForward.Turn(dir.x >= 0);
        animator.PlayAttack();

        await UniTask.Delay(100, cancellationToken: lifeCycleCancelToken.Token);

        // A target destroyed during the wait compares equal to null under Unity's object check,
        // which ends the attack.
        if (target == null)
        {
            return 0;
        }

        if (target.TryGetComponent<HumanData>(out var humanTarget))
        {
            // A light attacker pushes the target 0.1 up and a dark one 0.1 down; for example,
            // attacker 1.0 hitting 0.4 leaves 0.5.
            var damage = colorValue.value > 0.5f ? 0.1f : -0.1f;
            humanTarget.ApplyDamage(damage, gameObject);
        }

        await UniTask.Delay(1000, cancellationToken: lifeCycleCancelToken.Token);

        if (target == null)
        {
            return 0;
        }

        // After a 1 s recovery, the attack repeats while the target stays valid, and each repeat
        // silences the sights again so OnSight does not restart the routine.
        if (CheckAttack(target))
        {
            CooldownAllSight();
            await Attack(target);
        }

        return 0;
    }
}
