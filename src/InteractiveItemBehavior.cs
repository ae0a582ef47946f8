/*
 * Base item giving an empty, overridable hook for extra-life restarts.
 */
using UnityEngine;

public class InteractiveItemBehavior : MonoBehaviour
{
    public virtual void RestartWithExtraLife()
    {
    }
}
