/*
 * Replaces the base class's constant spin with a swing between two local Euler rotations. The
 * swing follows a ping-pong of positionValue, which grows by speed per second. The rules for
 * starting, stopping and trigger handling all come from the base class.
 */
using UnityEngine;

public class AutoRotationPingPong : AutoRotation
{
    [SerializeField]
    private Vector3 localStartRotation;
    [SerializeField]
    private Vector3 localEndRotation;
    [SerializeField]
    private bool loopMovement = true;

    float positionValue;
    float stopSingleMovementAt = 1;

    public override void OnStart()
    {
        if (startRandom)
            positionValue = UnityEngine.Random.Range(0f, 1f);
    }

    public override void UpdateRotation()
    {
        positionValue += Time.deltaTime * speed;

        // With loopMovement off, each swing halts at the next whole number, so every activation
        // makes one leg, going to the end and then back to the start on alternate activations.
        if (!loopMovement)
        {
            if (positionValue > stopSingleMovementAt)
            {
                positionValue = stopSingleMovementAt;

                stopSingleMovementAt++;
                isRotating = false;
            }
        }

        Vector3 newLocalRotation = Vector3.Lerp(localStartRotation, localEndRotation, Mathf.PingPong(positionValue, 1));
        // MoveRotation takes a world rotation, so the local swing is turned by the parent's rotation.
        if (_rigid)
            _rigid.MoveRotation((transform.parent ? transform.parent.rotation : Quaternion.identity) * Quaternion.Euler(newLocalRotation));
        else
            transform.localEulerAngles = newLocalRotation;
    }
}
