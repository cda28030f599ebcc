/*
 * Hides itself on Start, then Play shows it, sets the child label and runs its Prize animation.
 */
using UnityEngine;

public class PrizeShow : MonoBehaviour {

	TextMesh text;
	Animator animator;

	public void Awake() {
		// Both components come from one child named Text, looked up once.
		text = transform.Find("Text").GetComponent<TextMesh>();
		animator = transform.Find("Text").GetComponent<Animator>();
	}

	public void Start() {
		gameObject.SetActive(false);
	}

	public void Play(string text) {
		this.text.transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		this.text.text = text;
		animator.Play("Prize");
	}

}
