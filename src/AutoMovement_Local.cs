/*
 * Oscillates one local axis of the object between deltaValues.x and deltaValues.y and leaves the
 * other two axes unchanged. The phase is pingPongTimer plus a random offset, scaled by speed, and
 * PingPong folds it into 0..1 before the lerp. Awake can place the object at a random phase, and
 * Update advances the phase while isMoving is set. Trigger exits with the level-boundary tags
 * switch the movement off or on.
 */
using UnityEngine;

public class AutoMovement_Local : MonoBehaviour
{
    [SerializeField]
    private LocalAxes localAxe;
    [SerializeField]
    private Vector2 deltaValues;
    [SerializeField]
    private bool isMoving = false;
    [SerializeField]
    private bool randomStartPosition = true;
    [SerializeField]
    private float speed = 1;

    float randomStart;
    float pingPongTimer;

    void Awake()
    {
        if (randomStartPosition)
        {
            // The timer and the offset take the same random value, so the starting phase is twice
            // that value. Example: 0.3 with speed 1 gives PingPong(0.6, 1) = 0.6, which places the
            // object 60% of the way from x to y.
            pingPongTimer = randomStart = Random.value;
            float value = Mathf.Lerp(deltaValues.x, deltaValues.y, Mathf.PingPong((pingPongTimer + randomStart) * speed, 1));
            switch (localAxe)
            {
                case LocalAxes.X:
                    transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                    break;
                case LocalAxes.Y:
                    transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
                    break;
                case LocalAxes.Z:
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
                    break;
            }
        }
    }

    void Update()
    {
        if (isMoving)
        {
            // randomStart stays 0 when randomStartPosition is off, so the motion then begins at
            // deltaValues.x.
            pingPongTimer += Time.deltaTime;
            float value = Mathf.Lerp(deltaValues.x, deltaValues.y, Mathf.PingPong((pingPongTimer + randomStart) * speed, 1));
            switch (localAxe)
            {
                case LocalAxes.X:
                    transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                    break;
                case LocalAxes.Y:
                    transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
                    break;
                case LocalAxes.Z:
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
                    break;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TagNames.DisableLevel))
        {
            // Movement stops only when the object leaves a disable-level trigger while above it;
            // leaving an enable-level trigger from any side turns movement back on.
            if (transform.position.y > other.transform.position.y)
            {
                isMoving = false;
            }
        }

        if (other.CompareTag(TagNames.EnableLevel))
        {
            isMoving = true;
        }
    }

    enum LocalAxes
    {
        X, Y, Z
    }
}
