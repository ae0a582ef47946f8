/*
 * Turns the object by −10 degrees about its local z axis on every physics step.
 */
using UnityEngine;

public class LoadingAutoRotation : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.Rotate(0, 0, -10, Space.Self);
    }
}
