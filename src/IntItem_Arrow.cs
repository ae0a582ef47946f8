/*
 * Booster pad that pushes the marble when the screen is tapped while the marble is inside its
 * trigger. It follows the same pattern as the activator: player entry shows the effects, and taps
 * act only while those effects are shown. Tap listening follows the level enable and disable
 * triggers.
 */
using UnityEngine;

public class IntItem_Arrow : InteractiveItemBehavior
{
	[SerializeField]
	private float force = 1;
	[SerializeField]
	private Collider _collider;
	[SerializeField]
	private GameObject activeEffects;
	[SerializeField]
	private GameObject arrowMesh;
	[SerializeField]
	private GameObject effectTakenPrefab;
	[SerializeField]
	private bool dontDestroyOnUse;

	private void OnDestroy()
	{
		GameTouchController.Instance.RemoveTouchScreenDown(TouchScreenDown_Event);
	}

	public override void RestartWithExtraLife()
	{
		arrowMesh.SetActive(true);
		activeEffects.SetActive(false);
		_collider.enabled = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			activeEffects.SetActive(true);
			SoundManager.Instance.GadgetHit();
		}
		
		if(other.CompareTag(TagNames.DisableLevel))
		{
			GameTouchController.Instance.RemoveTouchScreenDown(TouchScreenDown_Event);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(TagNames.Player))
		{
			activeEffects.SetActive(false);
		}

		if(other.CompareTag(TagNames.EnableLevel))
		{
			GameTouchController.Instance.AddTouchScreenDown(TouchScreenDown_Event);
		}
	}

	private void TouchScreenDown_Event()
	{
		if(activeEffects.activeSelf)
		{
			if(!dontDestroyOnUse)
			{
				activeEffects.SetActive(false);
				arrowMesh.SetActive(false);
				_collider.enabled = false;
			}

			// transform.right is a unit vector, so the impulse points along the pad's local right
			// axis with length equal to force.
			PlayerController.Instance.PushMarble(transform.right * force);
			Instantiate(effectTakenPrefab, transform.position, Quaternion.identity);
		}
	}
}
