using UnityEngine;

public class ReferenceObjectDistance : MonoBehaviour
{
	public ReferenceObjectDistance()
	{
	}

	public void Start()
	{
		// Stops per-frame callbacks. GetPosition still works because it only reads the transform.
		base.enabled = false;
	}

	public float GetPosition()
	{
		return base.transform.position.z;
	}
}
