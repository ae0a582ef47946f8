/*
 * Turns a GadgetPoint into a gadget instance by picking a prefab from the point's gadgetType and
 * instantiating it under the point's transform.
 */
using UnityEngine;

public class GadgetsManager : MonoBehaviour {

    /// <summary>
    /// The explicit numbers keep values that are already serialized on GadgetPoints mapped to the
    /// same members.
    /// </summary>
    public enum GadgetTypes
    {
        Stopper=0,
        BlackkHole=1,
        Activator=2
    }

    private static GadgetsManager _instance;
    public static GadgetsManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private GadgetBehavior stopperPrefab;
    [SerializeField]
    private GadgetBehavior blackHolePrefab;

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Only Stopper and BlackkHole have prefabs. Activator and any other value return null, so
    /// callers must handle a null gadget.
    /// </summary>
    public GadgetBehavior GenerateGadget(GadgetPoint gadgetPoint)
    {
        switch(gadgetPoint.gadgetType)
        {
            case GadgetTypes.BlackkHole:
                return CreateGadget(gadgetPoint.transform, blackHolePrefab);

            case GadgetTypes.Stopper:
                return CreateGadget(gadgetPoint.transform, stopperPrefab);                

            default:
                return null;
        }        
    }

    private GadgetBehavior CreateGadget(Transform parent, GadgetBehavior gadgetPrefab)
    {
        // worldPositionStays is false, so the prefab's local position, rotation and scale are kept
        // relative to the point.
        GadgetBehavior gadget = Instantiate(gadgetPrefab, parent, false);
        return gadget;
    }
}
