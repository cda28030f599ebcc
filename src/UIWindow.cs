/*
 * A GUI component whose vertical position is driven between closed and open positions by an
 * OpenClose animator registered in UI.animators.
 */
using UnityEngine;

public class UIWindow : UIComponent
{	
	private OpenClose anim;
	
	public UIWindow(float posClosed, float posOpen) 
    {
		anim = new OpenClose(posClosed, posOpen, 0.250f);
		anim.SetTarget(this);

		UI.animators.Add(anim);
	}

	public void Open()
	{
		anim.PLayOpen();
	}

	public void Close()
	{
		anim.PLayClose();
	}
	
	public void InstantlyClose()
	{
		anim.InstantlyClose();
	}
}
