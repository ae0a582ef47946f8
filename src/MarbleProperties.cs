/*
 * Base class for every marble type. It gives default no-op versions of the customisation,
 * night-mode and switch hooks that subclasses override. Is*Available flags read from Info. It also
 * owns the short default trail: EnableTrail creates it on first use, then shortens it until it
 * disappears. TrailColor lets subclasses colour the trail before or after it exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarbleProperties : MonoBehaviour 
{
	[Tooltip("Used for marble's shards")]
	[SerializeField] protected MeshRenderer mainRenderer;

	[Header("Trail")]
	[SerializeField] private TrailRenderer deafultTrailPrefab;
	private TrailRenderer myDefaultTrail;
	private Coroutine defaultTrailRoutine;

	public MarbleInfo Info;

	[SerializeField] protected Color trailColor = Color.white;

	protected Color TrailColor
	{
		set
		{
			// Before the trail exists, the colour is stored and used when the trail is created.
			// After that, it is written straight to the trail.
			if(myDefaultTrail == null)
			{
				trailColor = value;
			}
			else
			{
				myDefaultTrail.endColor = myDefaultTrail.startColor = value;
			}
		}
	}
	public virtual void ShowCollection()
	{}
	public virtual void HideCollection()
	{}
	public virtual void MarbleIsInvisible()
	{
		if(myDefaultTrail != null)
		{
			myDefaultTrail.enabled = false;
		}
	}
	public virtual void SuckedInBlackHole()
	{}
	
	public bool IsNightModeAvaliable
	{
		get
		{
			return Info.nightMode;
		}
	}
	public virtual bool NightModeEnabled
	{
		set{}
	}

	public bool IsLightColorAvailable
	{
		get
		{
			return Info.customLight;
		}
	}
	/// <summary>
	/// An automatic property in the base class, so it only holds a value. Subclasses override it to
	/// bind it to a light or material.
	/// </summary>
	public virtual Color LightColor
	{
		get;
		set;
	}
	public virtual Color ResetLightColor()
	{
		// The default reset returns transparent black, (0,0,0,0).
		return new Color();
	}
	public virtual void SaveLightColor()
	{}

	public bool IsPrimaryColorAvailable
	{
		get
		{
			return Info.customColor;
		}
	}
	public virtual Color PrimaryColor
	{
		get;
		set;
	}
	public virtual Color ResetPrimaryColor()
	{
		return new Color();
	}
	public virtual void SavePrimaryColor()
	{}

	public bool IsSwitchAvailable
	{
		get
		{
			return Info.SwitchPresent;
		}
	}
	public virtual bool SwitchState
	{
		get
		{
			return false;
		}
	}
	public virtual void SwitchIt()
	{}

	public virtual Material ShardMaterial
	{
		get
		{
			return mainRenderer.material;
		}
	}

	public virtual void EnableTrail()
	{
		// Stopping the earlier coroutine keeps two loops from shortening the same trail.
		if(defaultTrailRoutine != null)
		{
			StopCoroutine(defaultTrailRoutine);
		}
		// StartCoroutine needs an active object, so nothing happens when inactive.
		if(gameObject.activeSelf)
		{
			defaultTrailRoutine = StartCoroutine(EnableDefaultTrail_CR());
		}
	}

	private IEnumerator EnableDefaultTrail_CR()
	{
		if(myDefaultTrail == null)
		{
			// Created as a child, keeping its local offset, and coloured from the stored
			// trailColor.
			myDefaultTrail = Instantiate(deafultTrailPrefab, transform, false);
			myDefaultTrail.endColor = myDefaultTrail.startColor = trailColor;
		}
		else
		{
			myDefaultTrail.enabled = true;
			myDefaultTrail.time = 0.5f;
		}
		// The trail holds for 0.4 s, then its time drops by 2 per second. From 0.5 it reaches zero
		// in about 0.25 s, and then it is disabled.
		yield return new WaitForSeconds(0.4f);
		while(myDefaultTrail.time > 0)
		{
			myDefaultTrail.time -= Time.deltaTime * 2;
			yield return null;
		}
		myDefaultTrail.enabled = false;
	}
}
