/*
 * Spins the object about its local Z axis at speed degrees per second and can start it at a random
 * Z angle. OnStart and UpdateRotation are virtual hooks that subclasses replace. Awake turns
 * rotation on only with startOnAwake, or when the object is not activator-driven and the Rigidbody
 * is discarded. Otherwise rotation begins on becoming visible (unless activator-driven) or through
 * ToggleSwitch. Leaving a disable-level trigger while above it stops the spin.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour
{
    [SerializeField]
    private bool discardRigidbody;
    [SerializeField]
    private bool startOnAwake = false;
    [SerializeField]
    private bool pilotedByActivator = false;

    protected Rigidbody _rigid;
    protected bool isRotating = true;
    [SerializeField]
    protected float speed = 50;
    [SerializeField]
    protected bool startRandom = true;

    void Awake()
    {
        if (!discardRigidbody)
            _rigid = GetComponent<Rigidbody>();

        isRotating = startOnAwake || (!pilotedByActivator && discardRigidbody);
    }

    void Start()
    {
        OnStart();
    }

    public virtual void OnStart()
    {
        if (startRandom)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, UnityEngine.Random.Range(0f, 360f));
        }
    }

    void OnBecameVisible()
    {
        if (!pilotedByActivator)
            isRotating = true;
    }

    void Update()
    {
        if (isRotating)
            UpdateRotation();
    }

    public virtual void UpdateRotation()
    {
        // With a Rigidbody the new angle goes through MoveRotation so physics sees the turn. A
        // negative speed, for example after InvertRotation, turns the object the other way.
        if (_rigid)
            _rigid.MoveRotation(Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + Time.deltaTime * speed));
        else
            transform.Rotate(0, 0, Time.deltaTime * speed, Space.Self);
    }

    void OnTriggerExit(Collider other)
    {
        if (isRotating)
        {
            if (other.CompareTag(TagNames.DisableLevel))
            {
                if (transform.position.y > other.transform.position.y)
                {
                    isRotating = false;
                }
            }
        }
    }

    public void InvertRotation()
    {
        speed = -speed;
    }

    public void UpdateSpeed(float newSpeed)
    {
        speed = newSpeed;
    }

    public void AddSpeed(float addSpeed)
    {
        speed += addSpeed;
    }

    public void ToggleSwitch()
    {
        isRotating = !isRotating;
    }
}
