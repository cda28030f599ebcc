/*
 * At start, places the line at a random depth between 4.8 and 7 and moves FinalCameraPos to the
 * same z, so the camera's end pose lines up with the line.
 */
using UnityEngine;

public class LineControler : ReferenceObjectDistance {

	public float height = -1.68f;
	
	private const float minValue = 4.8f;
	private const float maxValue = 7.0f;
	
	public void Start () {
		SetNewRandomPosition();
		this.enabled = false;
	}
	
	public void SetNewRandomPosition ()
	{
		float z = Random.Range(minValue, maxValue);
		
		transform.position = new Vector3(0, height, z);
		
		Transform cameraFinalPosition = GameObject.Find ("FinalCameraPos").transform;
		
		cameraFinalPosition.position = new Vector3(cameraFinalPosition.position.x, cameraFinalPosition.position.y, z);
	}
}
