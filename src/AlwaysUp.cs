/*
 * Keeps a rigidbody upright by adding PID torque every physics step, turning its up axis toward
 * world up with a strength set by force. Unless pendulum is set, a second controller also pushes
 * against the current spin so the body settles instead of swinging. Each VectorPid keeps its own
 * running state, so each instance can drive only one signal.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AlwaysUp : MonoBehaviour 
{
	private Rigidbody _rigidbody;
	[Range(1,500)]
	public float force = 30;
	public bool pendulum = true;

	private readonly VectorPid angularVelocityController = new VectorPid(33.7766f, 0f, 0.2553191f);
	private readonly VectorPid headingController = new VectorPid(9.244681f, 0f, 0.06382979f);

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}
		
	public void FixedUpdate () 
	{
		if (!pendulum)
		{
			Vector3 torqueVector = _rigidbody.angularVelocity * -1;
			// The error is the negated angular velocity, so the torque opposes the spin; unlike
			// the upright torque, it is not scaled by force.
			Vector3 torqueVelocity = angularVelocityController.Update(torqueVector, Time.deltaTime);
			_rigidbody.AddTorque(torqueVelocity);
		}

		Vector3 upVector = transform.up; // handle to the up vector of the transform
		// The cross product's length is the sine of the tilt, and its direction is the axis that
		// turns up back toward world up. For example, an up of (1,0,0) gives (0,0,1).
		Vector3 upError = Vector3.Cross(upVector, Vector3.up); // compute and store deviation from target up vector
		Vector3 torqueRotationVelocity = headingController.Update(upError, Time.deltaTime); // calculate torque adjustment based on error deviation
		_rigidbody.AddTorque(torqueRotationVelocity * force); // apply torque
	}
}

public class VectorPid 
{               
	public float pFactor, iFactor, dFactor;
	private Vector3 integral;
	private Vector3 lastError;

	public VectorPid(float pFactor, float iFactor, float dFactor)
	{
		this.pFactor = pFactor;
		this.iFactor = iFactor;
		this.dFactor = dFactor;
	}

	public Vector3 Update(Vector3 currentError, float timeFrame) 
	{
		integral += currentError * timeFrame;
		var deriv = (currentError - lastError) / timeFrame;
		// The first call compares against a zero vector, so its derivative term is the whole error
		// divided by timeFrame.
		lastError = currentError;
		return currentError * pFactor
			+ integral * iFactor
			+ deriv * dFactor;        

	}
}
