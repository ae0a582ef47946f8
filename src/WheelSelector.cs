/*
 * Wheel that plays one animation cycle for each player or helper entry, queueing entries that
 * arrive while it is playing.
 */
using UnityEngine;

public class WheelSelector : MonoBehaviour
{
	[SerializeField]
	private Animation _anim;

	private int rotationsToDo;
	private int rotationsDone;

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(TagNames.Player) || other.CompareTag(TagNames.PlayerHelper))
		{
			rotationsToDo++;

			if(!_anim.isPlaying)
			{
				_anim.Play();
			}
		}
	}

	/// <summary>
	/// Each call counts one finished cycle and replays while entries outnumber finished cycles.
	/// </summary>
	public void Rotation90Completed()
	{
		rotationsDone++;

		if(rotationsToDo > rotationsDone)
		{
			_anim.Play();
		}
		else
		{
			_anim.Stop();
		}
	}
}
