using UnityEngine;

/// <summary>
/// Widget that reports a click inside it while shown. Show and Hide fade it over the window's
/// time; a press makes it swell by the bounce fraction and settle back.
/// </summary>
public class UIButton : UIComponent
{
	private const float FADE_TIME = 0.25f;

	public SoundSystem soundSystem;
	public GUIStyle style;

	private bool shown;
	private float bounce;
	private float bounceTime = 1;

	public UIButton(bool enabled)
	{
		shown = enabled;
		alpha = enabled ? 1 : 0;
	}

	public void AddBounceEffect(float bounce)
	{
		this.bounce = bounce;
	}

	/// <summary>
	/// Called once a GUI pass; the fade and the bounce advance here, as UIToggle draws its pressed
	/// texture without the base Draw.
	/// </summary>
	virtual public bool IsPressed()
	{
		alpha = Mathf.Clamp01(alpha + (shown ? 1 : -1) * Time.deltaTime / FADE_TIME);
		bounceTime = Mathf.Clamp01(bounceTime + Time.deltaTime / FADE_TIME);
		if (!shown || !GUI.Button(GetRect(), "", style)) return false;

		bounceTime = 0;
		soundSystem.PlaySound("button_click");
		return true;
	}

	override public void Draw()
	{
		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture(GetRect(), texture);
	}

	public void Show()
	{
		shown = true;
	}

	public void Hide()
	{
		shown = false;
	}

	public void InstantlyHide()
	{
		shown = false;
		alpha = 0;
	}

	private Rect GetRect()
	{
		float scale = 1 + bounce * Mathf.Sin(Mathf.PI * bounceTime);
		return new Rect(GetAbsoluteX() - width * scale / 2, GetAbsoluteY() - height * (scale - 1) / 2, width * scale, height * scale);
	}
}
