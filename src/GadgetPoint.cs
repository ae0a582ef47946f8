/*
 * Inspector data for one gadget spawn spot: the gadget type, whether it loads at start, and how it
 * is handled when play continues from a checkpoint, plus values used by specific gadget types.
 * myGadget holds the spawned instance at runtime.
 */
using System;
using UnityEngine;

public class GadgetPoint : MonoBehaviour
{
    public GadgetsManager.GadgetTypes gadgetType;
    [Tooltip("Load again the gadget if the uses continues with an extra life")]
    public bool reloadInCheckpoint = true;
    [Tooltip("Destroy the gadget if the uses continues with an extra life")]
    public bool hideInCheckpoint = false;
    public bool loadAtStart = true;
    public bool dontDestroyOnUse = false;

    [NonSerialized]
    public GadgetBehavior myGadget;

    #region Gadgets Special Values
    [Header("Arrow Force")]
    public float force = 1f;
    [Header("Coin Value")]
    public int coinValue = 1;
    #endregion
}
