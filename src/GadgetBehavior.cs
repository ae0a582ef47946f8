/*
 * Base type for gadgets; RestoreGadget does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class GadgetBehavior : MonoBehaviour
{
    public virtual void RestoreGadget() { }
}
