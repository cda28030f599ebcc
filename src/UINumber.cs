using UnityEngine;

/// <summary>
/// Text label showing prefix followed by an integer; write-only.
/// </summary>
public class UINumber : MonoBehaviour
{
    public string prefix;
    UnityEngine.UI.Text score;

    private void Awake()
    {
        score = GetComponent<UnityEngine.UI.Text>();
    }

    public int Number
    {
        set
        {
            // Needs Awake to have run first, or score is null.
            score.text = this.prefix + value;
        }
    }

}
