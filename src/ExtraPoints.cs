using UnityEngine;

/// <summary>
/// Bonus points of an extra-point zone; ExtraPointCheck reads them.
/// </summary>
public class ExtraPoints : MonoBehaviour {
	public int points;
}
