/*
 * Moves the camera between its starting pose and the "FinalCameraPos" object over one second after
 * a win or loss. It can also play that move backwards, and then it reloads the current scene.
 * OnGameWin, OnGameLose and BackToInitialPosition enable the component, and Update disables it
 * again at either end.
 */
using UnityEngine;

public class CameraAnimationFinish : MonoBehaviour {

	private const float ANIMATION_TIME = 1.0f;
	
	private Transform finalPosition;
	private Vector3 initPosition;
	private Quaternion initRotation;
	
	private float animTime;
	private bool playBack;
	
	public void Awake () {
		finalPosition = GameObject.Find("FinalCameraPos").transform;
	}

	// Use this for initialization
	void Start () {
		initPosition = transform.position;
		initRotation = transform.rotation;
		
		// Start captures the starting pose before disabling, so a later move always has a valid
		// pose to lerp from.
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.position = Vector3.Lerp(initPosition, finalPosition.position, animTime);
		this.transform.rotation = Quaternion.Lerp(initRotation, finalPosition.rotation, animTime);
		
		if (playBack) {
			animTime -= Time.deltaTime / ANIMATION_TIME;
			if (animTime <= 0) {
				Application.LoadLevel(Application.loadedLevelName);
				this.enabled = false;
			}
		}
		else {
			animTime += Time.deltaTime / ANIMATION_TIME;
			if (animTime >= ANIMATION_TIME) {
				this.enabled = false;
			}
		}
	}
	public void BackToInitialPosition(){
		playBack = true;
		this.enabled = true;
	}
	
	public void OnGameWin() {
		this.enabled = true;
	}
	public void OnGameLose() {
		this.enabled = true;
	}
}
