/*
 * Pickup that turns a screen tap into a list of actions on rotating, moving or animated receivers,
 * but only while the player is inside its trigger. Player entry shows activeEffects and exit hides
 * them, and the tap handler acts only while they are shown. Tap listening starts when the
 * level-enable trigger leaves and stops when the level-disable trigger enters or the object is
 * destroyed. Each Activator_Behavior entry runs at once or, with a positive delay, from a
 * coroutine after that many seconds.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Activator_Behavior
{
	public enum Behavior
	{
		InvertSpeed,
		UpdateSpeed,
		AddSpeed,
		ToggleSwitch,
		Play
	}
	public Behavior behavior;
	/// <summary>
	/// Read only by AddSpeed and UpdateSpeed.
	/// </summary>
	public float speedValue;
	/// <summary>
	/// Seconds to wait before triggering; zero or negative runs in the same frame as the tap.
	/// </summary>
	public float delay;

	[Header("Rotation receiver")]
	public AutoRotation autoRotationScript;

	[Header("Movement receiver")]
	[SerializeField]
	private AutoMovementNew autoMovementScript;

	[Header("Animation Controller")]
	[SerializeField]
	private AnimationSetup animationSetupScript;
	[SerializeField]
	private bool loopAnimation;

	public void TriggerActivator()
	{
		switch(behavior)
		{
			case Behavior.InvertSpeed:
				if(autoRotationScript != null)
				{
					autoRotationScript.InvertRotation();
				}
				break;
			case Behavior.AddSpeed:
				if(autoRotationScript != null)
				{
					autoRotationScript.AddSpeed(speedValue);
				}
				break;
			case Behavior.UpdateSpeed:
				if(autoRotationScript != null)
				{
					autoRotationScript.UpdateSpeed(speedValue);
				}
				break;
			case Behavior.ToggleSwitch:
				// One ToggleSwitch entry toggles both a mover and a rotator if both are assigned.
				if(autoMovementScript != null)
				{
					autoMovementScript.ToggleSwitch();
				}
				if(autoRotationScript != null)
				{
					autoRotationScript.ToggleSwitch();
				}
				break;
			case Behavior.Play:
				if(animationSetupScript != null)
				{
					animationSetupScript.ContinueAnimation(loopAnimation);
				}
				break;
		}
	}
}

public class IntItem_Activator : InteractiveItemBehavior
{
	[SerializeField]
	private Collider _collider;
	[SerializeField]
	private AudioSource _audio;
	[SerializeField]
	private GameObject activeEffects;
	[SerializeField]
	private GameObject activatorMesh;
	[SerializeField]
	private GameObject effectTakenPrefab;
	[SerializeField]
	private bool dontDestroyOnUse;
	[SerializeField]
	private Activator_Behavior[] activatorBehaviors;

	private void OnDestroy()
	{
		GameTouchController.Instance.RemoveTouchScreenDown(TouchScreenDown_Event);
	}

	/// <summary>
	/// Brings back a used pickup; effects stay hidden until the player enters again.
	/// </summary>
	public override void RestartWithExtraLife()
	{
		activatorMesh.SetActive(true);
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
		// activeEffects doubles as the "player is inside" flag, so taps made elsewhere are
		// ignored.
		if(activeEffects.activeSelf)
		{
			// Unless kept for reuse, hiding the mesh and disabling the collider leaves the pickup
			// unusable until RestartWithExtraLife.
			if(!dontDestroyOnUse)
			{
				activeEffects.SetActive(false);
				activatorMesh.SetActive(false);
				_collider.enabled = false;
			}

			Instantiate(effectTakenPrefab, transform.position, Quaternion.identity);

			if(_audio)
			{
				_audio.Play();
			}

			for(int i = 0; i < activatorBehaviors.Length; i++)
			{
				if(activatorBehaviors[i].delay > 0)
				{
					StartCoroutine(ActivatorWithDelay(activatorBehaviors[i]));
				}
				else
				{
					activatorBehaviors[i].TriggerActivator();
				}
			}
		}
	}

	private IEnumerator ActivatorWithDelay(Activator_Behavior activator)
	{
		yield return new WaitForSeconds(activator.delay);

		activator.TriggerActivator();
	}

}
