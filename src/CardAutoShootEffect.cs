/*
 * Fades a card in while dropping it onto its current position; ShowCard records that target and
 * restarts the animation.
 */
using UnityEngine;

public class CardAutoShootEffect : MonoBehaviour {
	
	private Vector3 finalPosition;
	private float time;
	
	// Use this for initialization
	public void Start () {
		
	}
	
	// Update is called once per frame
	public void Update () {
		transform.position = Vector3.Lerp(finalPosition + new Vector3(0,0.5f,0), finalPosition, time);
		
		Color col = gameObject.renderer.material.color;
		gameObject.renderer.material.color = Color.Lerp(new Color(col.r, col.g, col.b, 0), new Color(col.r, col.g, col.b, 1), time);
		
		// time grows by 2 per second, so the drop and the fade end after half a second; from then
		// on both lerps stay clamped at their final values.
		time += Time.deltaTime * 2;
	}
	
	public void ShowCard() {
		Color col = gameObject.renderer.material.color;
		gameObject.renderer.material.color = new Color(col.r, col.g, col.b ,0);
		
		finalPosition = transform.position;
		transform.position += new Vector3(0,0.05f,0);
		
		time = 0;
		
		this.enabled = true;
	}
	
}
