/*
 * Keeps this object at a fixed offset from a target every frame, with the offset captured when
 * SetTarget is called.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
	private Transform m_transform;

	private Vector3 offsetPos = Vector3.zero;

	private Transform target;

	private void Awake()
	{
		this.m_transform = base.transform;
	}

	private void Update()
	{
		if (this.target != null)
		{
			this.m_transform.position = this.target.position + this.offsetPos;
		}
	}

	public void SetTarget(Transform target)
	{
		if (target == null)
		{
			return;
		}
		this.target = target;
		// Example: this object at (1,2,0) and target at (0,0,0) give offset (1,2,-0.2).
		this.offsetPos = this.m_transform.position - target.position;
		this.offsetPos += new Vector3(0f, 0f, -0.2f);
	}
}
