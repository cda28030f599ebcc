using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// HUD on Main Camera: advances the widget animators, switches on the win or lose banner beside
/// it and draws the players' avatars.
/// </summary>
public class UI : MonoBehaviour {
	public const string VERSION = "v1.0";

	public static List<UIAnimator> animators = new List<UIAnimator>();

	private Texture playerAvatar;
	private Texture rivalAvatar;

	public void Awake () {
		// Animators of a previous level's widgets go with it.
		animators.Clear();
	}

	public void Update () {
		foreach (UIAnimator animator in animators) {
			animator.Update();
		}
	}

	public void OnGameWin () {
		GetComponent<YouWin>().enabled = true;
	}

	public void OnGameLose () {
		GetComponent<YouLose>().enabled = true;
	}

	public void OnPlayerAvatarTextureLoaded () {
		playerAvatar = GameObject.Find("NetHelper").GetComponent<NetHelper>().PlayerAvatarTexture;
	}

	public void OnRivalAvatarTextureLoaded () {
		rivalAvatar = GameObject.Find("NetHelper").GetComponent<NetHelper>().RivalAvatarTexture;
	}

	public void OnGUI () {
		float size = Screen.width * 0.15f;
		if (playerAvatar != null) {
			GUI.DrawTexture(new Rect(10, 10, size, size), playerAvatar);
		}
		if (rivalAvatar != null) {
			GUI.DrawTexture(new Rect(Screen.width - size - 10, 10, size, size), rivalAvatar);
		}
	}
}
