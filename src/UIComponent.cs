using UnityEngine;

/// <summary>
/// Immediate-mode widget: a texture drawn centred on x, from y down, relative to its parent.
/// </summary>
public class UIComponent
{
	public float x;
	public float y;
	public float width;
	public float height;
	public float alpha = 1;
	public Texture texture;
	public UIComponent parent;

	/// <summary>
	/// The height keeps the texture's proportions.
	/// </summary>
	public void SetWidth(float width)
	{
		this.width = width;
		height = width * texture.height / texture.width;
	}

	public void SetPosition(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public float GetAbsoluteX()
	{
		return parent == null ? x : x + parent.GetAbsoluteX();
	}

	public float GetAbsoluteY()
	{
		return parent == null ? y : y + parent.GetAbsoluteY();
	}

	virtual public void Draw()
	{
		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture(new Rect(GetAbsoluteX() - width / 2, GetAbsoluteY(), width, height), texture);
	}
}
