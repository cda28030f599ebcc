using UnityEngine;

/// <summary>
/// Text label showing prefix followed by an integer; write-only.
/// </summary>
public class UINumber : MonoBehaviour
{
    public string prefix;
    UnityEngine.UI.Text text;

    private void Awake()
    {
        text = GetComponent<UnityEngine.UI.Text>();
    }

    public int Number
    {
        set
        {
            // Needs Awake to have run first, or text is null.
            text.text = this.prefix + value;
        }
    }

}
