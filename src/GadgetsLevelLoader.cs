/*
 * Sets up one level section. Awake spawns a gadget through the gadget manager for each point
 * marked loadAtStart, and can flip the level 180 degrees about Y. RestoreGadgets, used when play
 * continues with an extra life, destroys the gadgets of points marked hideInCheckpoint. It then
 * regenerates or restores the gadgets of points marked reloadInCheckpoint and restarts each
 * interactive item. DisableLevel destroys the section and unloads assets that are no longer used.
 */
using UnityEngine;
using DG.Tweening;

public class GadgetsLevelLoader : MonoBehaviour
{
    public Vector3 NextLevelPosition
    {
        get
        {
            // The gate is looked up among the children on first use when none was assigned.
            if (nextLevelGate == null)
                nextLevelGate = transform.GetComponentInChildren<NextLevelGate>();

            return nextLevelGate.transform.position;
        }
    }

    [SerializeField]
    private NextLevelGate nextLevelGate;
    [SerializeField]
    private InteractiveItemBehavior[] interactiveItems;
    [SerializeField]
    private GadgetPoint[] gadgetPoints;
    [SerializeField]
    private bool randomRotation = true;

    void Awake()
    {
        for (int i = 0, size = gadgetPoints.Length; i < size; ++i)
        {
            if (gadgetPoints[i] != null && gadgetPoints[i].loadAtStart)
                gadgetPoints[i].myGadget = GadgetsManager.Instance.GenerateGadget(gadgetPoints[i]);
        }
        if (randomRotation)
            transform.rotation = Random.Range(0, 2) == 0 ? Quaternion.Euler(new Vector3(0, 180, 0)) : Quaternion.Euler(new Vector3(0, 0, 0));
    }

    public void DisableLevel()
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void RestoreGadgets()
    {
        for (int i = 0, size = gadgetPoints.Length; i < size; ++i)
        {
            // hideInCheckpoint is checked first, so a point with both flags set is removed rather
            // than reloaded; points with neither flag keep their gadget as it is.
            if (gadgetPoints[i].hideInCheckpoint)
            {
                if (gadgetPoints[i].myGadget != null)
                {
                    Destroy(gadgetPoints[i].myGadget.gameObject);
                    gadgetPoints[i].myGadget = null;
                }
            }
            else if (gadgetPoints[i].reloadInCheckpoint)
            {
                if (gadgetPoints[i].myGadget == null)
                    gadgetPoints[i].myGadget = GadgetsManager.Instance.GenerateGadget(gadgetPoints[i]);
                else
                    gadgetPoints[i].myGadget.RestoreGadget();
            }
        }

        for (int i = 0, size = interactiveItems.Length; i < size; ++i)
        {
            interactiveItems[i].RestartWithExtraLife();
        }
    }
}
