using System.Collections;
using Telrolin.General.Input;
using UnityEngine;

/// <summary>
/// The player's character: runs along its move input, jumps on its jump input, drives its hook and
/// runs the bonus routines that change its speed, jumps and wakefulness for a while.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class MainCharacter : MonoBehaviour
{
    public float speed = 5.0f;
    public float jumpSpeed = 8.0f;
    public AnalogInput1D moveInput;
    public AnalogInput1D jumpInput;
    /// <summary>
    /// Found on this object when left blank.
    /// </summary>
    public HookThrow hook;

    /// <summary>
    /// Seconds of the current hook throw; HookThrow sets it back to 0 when the throw ends.
    /// </summary>
    public float CurrentHookTimeCycle { get; set; }

    private Rigidbody2D _body;
    private IEnumerator _currentBonus;
    /// <summary>
    /// The speed a bonus sets, null when running at its own speed.
    /// </summary>
    private float? _bonusSpeed;
    private int _maxJumps = 1;
    private int _jumpsLeft = 1;
    private bool _jumpWasPressed;
    private bool _asleep;

    private float CurrentSpeed => _bonusSpeed ?? speed;

    private void Awake()
    {
        _body = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        Vector2 velocity = _body.velocity;
        // Jumps only on the step the input starts, so one press is one jump even when it is held
        // or seen by several steps.
        bool jumpPressed = jumpInput != null && jumpInput.HasValue;

        if (_asleep)
        {
            velocity.x = 0.0f;
        }
        else
        {
            // While hanging, the rope and gravity keep the swing's sideways speed.
            if (hook == null || !hook.isHanging)
            {
                velocity.x = moveInput != null && moveInput.HasValue ? moveInput.Value * CurrentSpeed : 0.0f;
            }
            if (jumpPressed && !_jumpWasPressed && _jumpsLeft > 0)
            {
                velocity.y = jumpSpeed;
                _jumpsLeft--;
            }
        }

        _jumpWasPressed = jumpPressed;
        _body.velocity = velocity;

        UpdateHook();
    }

    private void UpdateHook()
    {
        if (hook == null)
        {
            hook = GetComponent<HookThrow>();
            if (hook == null)
            {
                return;
            }
        }

        if (hook.directionInput != null && hook.directionInput.HasValue)
        {
            hook.ThrowIfNotThrown();
        }
        else
        {
            hook.Interrupt();
        }

        if (hook.Thrown)
        {
            CurrentHookTimeCycle += Time.deltaTime;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Land(collision);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        Land(collision);
    }

    /// <summary>
    /// Ground under the character (a contact normal pointing up) while not rising gives the jumps
    /// back; walls and ceilings don't.
    /// </summary>
    private void Land(Collision2D collision)
    {
        for (int i = 0; i < collision.contactCount; i++)
        {
            if (collision.GetContact(i).normal.y > 0.5f && _body.velocity.y <= 0.0f)
            {
                _jumpsLeft = _maxJumps;
            }
        }
    }

    public void ActivateBonus(IEnumerator bonus)
    {
        _currentBonus = bonus;
        StartCoroutine(bonus);
    }

    /// <summary>
    /// Stops the current bonus and puts speed, jumps and wakefulness back to normal.
    /// </summary>
    public void ResetAbility()
    {
        if (_currentBonus != null)
        {
            StopCoroutine(_currentBonus);
            _currentBonus = null;
        }
        _bonusSpeed = null;
        _maxJumps = 1;
        _jumpsLeft = Mathf.Min(_jumpsLeft, _maxJumps);
        _asleep = false;
    }

    public IEnumerator DoubleJumpActivate(float duration)
    {
        _maxJumps = 2;
        _jumpsLeft = Mathf.Min(_jumpsLeft + 1, _maxJumps);
        yield return new WaitForSeconds(duration);
        _maxJumps = 1;
        _jumpsLeft = Mathf.Min(_jumpsLeft, _maxJumps);
    }

    public IEnumerator SpeedBootsActivate(float duration, float bootSpeed)
    {
        _bonusSpeed = bootSpeed;
        yield return new WaitForSeconds(duration);
        _bonusSpeed = null;
    }

    public IEnumerator SlowBootsActivate(float duration, float slowSpeed)
    {
        return SpeedBootsActivate(duration, slowSpeed);
    }

    public IEnumerator Sleeping(float time)
    {
        _asleep = true;
        yield return new WaitForSeconds(time);
        _asleep = false;
    }

    /// <summary>
    /// Run on the pickup: after the delay this character and the race leader swap places, when the
    /// leader is another character.
    /// </summary>
    public IEnumerator FirstPlayerSwitchActivate(float delay)
    {
        yield return new WaitForSeconds(delay);
        LevelPathAgentRank leader = LevelPathAgentRank.AgentByRank(0);
        if (this != null && leader != null && leader.gameObject != gameObject)
        {
            Vector3 position = transform.position;
            transform.position = leader.transform.position;
            leader.transform.position = position;
        }
    }
}
