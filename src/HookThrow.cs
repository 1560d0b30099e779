/*
 * Throws a grappling hook as a point that leaves source at throwSpeed, and ThrowRoutine advances
 * it each physics step by raycasting ahead. State goes from NOT_THROWN to THROWN, then to HIT on
 * striking hitMask, where the body is held within a rope length that shrinks toward its target.
 * Interrupt, or any exit of the routine, returns to NOT_THROWN, zeroes CurrentHookTimeCycle on the
 * MainCharacter component and raises the matching event. Once hanging, the routine loops until
 * Interrupt or a new Throw stops it.
 */
using System.Collections;
using Telrolin.General.Input;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
public class HookThrow : MonoBehaviour {
    private enum State
    {
        NOT_THROWN,
        THROWN,
        HIT
    }

    public bool isHanging { get { return _state == State.HIT; } }

    public Transform source;
    public LayerMask hitMask;
    public LayerMask interruptMask;
    public LineRenderer hookRenderer;

    public AnalogInput2D directionInput;

    public float throwSpeed = 4.0f;
    public float minLength = 2.0f;
    public float maxLength = 8.0f;
    public float contractionAmount = 0.25f;
    public float contractionSpeed = 32.0f;

    public UnityEvent onThrow;
    public UnityEvent onInterrupt;
    public UnityEvent onAutoInterrupt;
    public UnityEvent onMaxLengthReached;
    public UnityEvent onHang;

    private State _state = State.NOT_THROWN;
    private Vector2 _speed;
    private Vector2 _point;
    private IEnumerator _throwRoutine;

    public void ThrowIfNotThrown()
    {
        if (directionInput != null && directionInput.HasValue)
        {
            ThrowIfNotThrown(directionInput.Value);
        }
    }

    public void Throw()
    {
        if (directionInput != null && directionInput.HasValue)
        {
            Throw(directionInput.Value);
        }
    }

    public void ThrowIfNotThrown(Vector2 direction)
    {
        if (!Thrown)
        {
            Throw(direction);
        }
    }

    public void Throw(Vector2 direction)
    {
        // Any earlier throw is cancelled first, so only one routine runs; this raises onInterrupt
        // if a hook was already out.
        Interrupt();

        _state = State.THROWN;
        _point = source.position;
        _speed = throwSpeed * direction.normalized;
        // The enumerator is kept so that Interrupt can stop this exact coroutine.
        _throwRoutine = ThrowRoutine();
        UpdateHookRenderer();

        onThrow.Invoke();
        StartCoroutine(_throwRoutine);
    }

    public void Interrupt()
    {
        if (Thrown)
        {
            GetComponent<MainCharacter>().CurrentHookTimeCycle = 0;
            if (_throwRoutine != null)
            {
                StopCoroutine(_throwRoutine);
                _throwRoutine = null;
            }
            _state = State.NOT_THROWN;
            onInterrupt.Invoke();
        }
    }

    public bool Thrown => _state != State.NOT_THROWN;

    public IEnumerator ThrowRoutine()
    {
        var body = GetComponent<Rigidbody2D>();

        while (true)
        {
            yield return new WaitForFixedUpdate();

            Vector2 delta = _speed * Time.fixedDeltaTime;
            // The cast length is exactly this step's travel, so a surface lying between two steps
            // is still found.
            RaycastHit2D hit = Physics2D.Raycast(_point, _speed.normalized, delta.magnitude, hitMask);

            if (hit)
            {
                _point = hit.point;

                // A surface closer than minLength ends the throw instead of hanging from it.
                if (Vector2.Distance(source.position, _point) < minLength)
                {
                    _state = State.NOT_THROWN;
                    onAutoInterrupt.Invoke();
                    GetComponent<MainCharacter>().CurrentHookTimeCycle = 0;
                    _throwRoutine = null;
                    yield break;
                }

                UpdateHookRenderer();
                _state = State.HIT;

                onHang.Invoke();
                float distance = Vector2.Distance(source.position, _point);
                // For example, a distance of 6 with contractionAmount 0.25 gives a target of 4.5;
                // amounts above 1 clamp the target to 0.
                float targetDistance = distance * Mathf.Max(0.0f, 1.0f - contractionAmount);
                while (true)
                {
                    yield return new WaitForFixedUpdate();
                    delta = _point - (Vector2)source.position;

                    // The rope only limits the maximum length, so when the body is closer than
                    // distance it stays slack.
                    if (delta.magnitude > distance)
                    {
                        // This finds where source must be, on the circle of radius distance around
                        // the point. The transform-to-source offset is then added so the object,
                        // not source, is moved.
                        Vector3 position = (Vector3)(_point - delta.normalized * distance) + (transform.position - source.position);
                        position.z = transform.position.z;
                        transform.position = position;

                        Vector2 direction = -delta.normalized;
                        float projection = Vector2.Dot(direction, body.velocity);
                        // Only velocity pointing away from the hook point is removed, which keeps
                        // the sideways swing and any inward motion.
                        if (projection > 0.0f)
                        {
                            body.velocity -= direction * projection;
                        }
                    }

                    UpdateHookRenderer();

                    // Lerp clamps its factor at 1; with a step of 0.02 and contractionSpeed 32,
                    // each step closes 64 percent of the gap to the target.
                    distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * contractionSpeed);
                }
            }
            else if (Physics2D.Raycast(_point, _speed.normalized, delta.magnitude, interruptMask))
            {
                _state = State.NOT_THROWN;
                onAutoInterrupt.Invoke();
                GetComponent<MainCharacter>().CurrentHookTimeCycle = 0;
                _throwRoutine = null;
                yield break;
            }

            _point += delta;
            UpdateHookRenderer();

            // The length is measured from source's current position, so movement of the character
            // also counts toward maxLength.
            if (Vector2.Distance(source.position, _point) > maxLength)
            {
                _state = State.NOT_THROWN;
                onMaxLengthReached.Invoke();
                GetComponent<MainCharacter>().CurrentHookTimeCycle = 0;
                _throwRoutine = null;
                yield break;
            }
        }
    }

    private void UpdateHookRenderer()
    {
        // The hook end is drawn at a fixed depth, while the start keeps source's full position.
        var position = new Vector3(_point.x, _point.y, -8.28f);
        hookRenderer.SetPosition(0, source.position);
        hookRenderer.SetPosition(1, position);
    }
}
