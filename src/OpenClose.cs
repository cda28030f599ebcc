using UnityEngine;

/// <summary>
/// Moves its target's y between the closed and open positions over the given seconds.
/// </summary>
public class OpenClose : UIAnimator
{
	private float posClosed;
	private float posOpen;
	private float seconds;
	private float from;
	private float to;
	private float time = 1;

	public OpenClose(float posClosed, float posOpen, float seconds)
	{
		this.posClosed = posClosed;
		this.posOpen = posOpen;
		this.seconds = seconds;
	}

	public void PLayOpen()
	{
		Play(posOpen);
	}

	public void PLayClose()
	{
		Play(posClosed);
	}

	public void InstantlyClose()
	{
		time = 1;
		target.y = posClosed;
	}

	override public void Update()
	{
		if (time >= 1) return;

		time = Mathf.Clamp01(time + Time.deltaTime / seconds);
		target.y = Mathf.Lerp(from, to, time);
	}

	private void Play(float to)
	{
		from = target.y;
		this.to = to;
		time = 0;
	}
}
