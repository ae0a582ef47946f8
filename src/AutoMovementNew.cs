/*
 * Moves an object back and forth between its placed position and that position shifted by
 * relativeMovement. A ping-pong of positionValue, which Update advances by speed per second, sets
 * where it is between the two ends. Movement begins in Start when startOnAwake is set, or when the
 * object is neither driven by an activator nor has a Rigidbody. Otherwise it begins on becoming
 * visible (unless activator-driven), through ToggleSwitch or through the IsMoving setter. With
 * loopMovement off, each run stops at the next whole value of positionValue, so every activation
 * makes a single leg of the trip.
 */
using UnityEngine;

public class AutoMovementNew : MonoBehaviour
{
    public bool IsMoving
    {
        set { isMoving = value; }
    }

    [SerializeField]
    private Vector3 relativeMovement;
    [SerializeField]
    private bool randomStartPosition = true;
    [SerializeField]
    private bool startOnAwake = false;
    [SerializeField]
    private bool pilotedByActivator = false;
    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private bool loopMovement = true;

    Vector3 startPosition;
    Vector3 targetPosition;
    float positionValue;
    float stopSingleMovementAt = 1;
    bool isMoving = false;
    private Rigidbody _rigid;

    void Awake()
    {
        _rigid = GetComponent<Rigidbody>();
    }

    void Start()
    {
        startPosition = transform.position;
        // relativeMovement is added in local space, but the target is read back as a world
        // position, so both endpoints are kept in world space.
        transform.localPosition += relativeMovement;
        targetPosition = transform.position;

        if (randomStartPosition)
        {
            positionValue = Random.Range(0, 2f);
            transform.position = Vector3.Lerp(startPosition, targetPosition, Mathf.PingPong(positionValue, 1));
        }
        else
            transform.position = startPosition;

        isMoving = startOnAwake || (!pilotedByActivator && _rigid == null);
    }

    void OnBecameVisible()
    {
        if (!pilotedByActivator)
            isMoving = true;
    }

    void Update()
    {
        if (isMoving)
        {
            positionValue += Time.deltaTime * speed;

            if (!loopMovement)
            {
                // Example: stopping at 1 (the target end) raises the limit to 2, so the next
                // activation runs from 1 to 2, which PingPong maps back toward the start.
                if (positionValue > stopSingleMovementAt)
                {
                    positionValue = stopSingleMovementAt;

                    stopSingleMovementAt++;
                    isMoving = false;
                }
            }

            // An object with a Rigidbody moves through MovePosition so the physics engine sees the
            // motion; otherwise the transform is set directly.
            if (_rigid)
                _rigid.MovePosition(Vector3.Lerp(startPosition, targetPosition, Mathf.PingPong(positionValue, 1)));
            else
                transform.position = Vector3.Lerp(startPosition, targetPosition, Mathf.PingPong(positionValue, 1));
        }
    }

    public void ToggleSwitch()
    {
        isMoving = !isMoving;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.DisableLevel))
        {
            if (transform.position.y > other.transform.position.y)
            {
                isMoving = false;
            }
        }
    }
}
