using UnityEngine;

/// <summary>
/// Tutorial steps are the children of this object; only the current one is shown.
/// </summary>
public class Tutorial : MonoBehaviour {

	public void Start () {
		ShowStep(0);
	}

	public void ShowSecondStep () {
		ShowStep(1);
	}

	public void ShowThirdStep () {
		ShowStep(2);
	}

	private void ShowStep (int step) {
		int i = 0;
		foreach (Transform child in transform) {
			child.gameObject.SetActive(i++ == step);
		}
	}
}
