/*
 * Reports its object's world z position and disables itself at Start.
 */
using UnityEngine;

public class ReferenceObjectDistance : MonoBehaviour
{
	public void Start()
	{
		enabled = false;
	}

	public float GetPosition()
	{
		return transform.position.z;
	}
}
