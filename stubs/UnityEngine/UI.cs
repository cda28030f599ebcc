// Stand-in for the Unity engine: uGUI components (Text, Slider, Image, Button) and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		internal object owner;
		List<UnityAction> calls = new List<UnityAction>();
		internal UnityEvent Copy() { var e = (UnityEvent)MemberwiseClone(); e.calls = new List<UnityAction>(calls); return e; }
		public void AddListener(UnityAction a) { calls.Add(a); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Slider : MonoBehaviour
	{
		float v;
		/// <summary>
		/// Clamps to 0..1, Unity's default slider range, as this stub has no minValue or maxValue
		/// and raises no onValueChanged.
		/// </summary>
		public float value { get => v; set => v = Mathf.Clamp01(value); }
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent click;

		// A copy made by Instantiate gets its own listener list.
		public ButtonClickedEvent onClick
		{
			get
			{
				if (click == null || !ReferenceEquals(click.owner, this))
				{
					click = click == null ? new ButtonClickedEvent() : (ButtonClickedEvent)click.Copy();
					click.owner = this;
				}
				return click;
			}
		}

		public Image image => GetComponent<Image>();
	}
}
