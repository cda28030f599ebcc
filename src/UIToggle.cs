/*
 * A button that keeps an on/off state, flips it on each press reported by the base button, and
 * draws pressedTexture while on.
 */
using UnityEngine;

public class UIToggle : UIButton 
{
	public Texture pressedTexture;

	protected bool isPressed;

	public UIToggle(bool enabled = true, bool pressed = false) : base(enabled)
	{
		isPressed = pressed;
	}

	override public bool IsPressed()
	{
		if (base.IsPressed()) 
		{
			isPressed = !isPressed;
		}
		return isPressed;
	}

	override public void Draw()
	{
		if (isPressed)
		{
			GUI.color = new Color(1,1,1,alpha);
			// The texture is centred horizontally on the absolute x position, at the button's
			// alpha.
			GUI.DrawTexture (new Rect (GetAbsoluteX()-width/2, GetAbsoluteY(), width, height), pressedTexture);
		}
		else
        {
			base.Draw();
		}
	}
}
