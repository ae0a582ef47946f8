/*
 * Selector gate that plays its start animation when enabled and its player animation when the
 * player enters. Half a second after a helper enters, it knocks that helper out along the gate's
 * backward axis.
 */
using System.Collections;
using UnityEngine;

public class MarbleSelector : MonoBehaviour
{
    [SerializeField]
    private Animation gateAnimations;

    private void OnEnable()
    {
        gateAnimations.Play("MarbleSelectorStart");
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag(TagNames.Player))
        {
            gateAnimations.Play("MarbleSelectorPlayer");
        }
        
        if(other.CompareTag(TagNames.PlayerHelper))
        {
            StartCoroutine(DiscardHelper(other.GetComponent<IntItem_Helper>()));
        }
    }

    private IEnumerator DiscardHelper(IntItem_Helper helper)
    {
        yield return new WaitForSeconds(0.5f);

        helper.DiscardHelper(-transform.forward);
    }

    public void OpenGateSound()
    {
        SoundManager.Instance.OpenGate();
    }
}
