/*
 * Turns a Button into an on/off switch that starts on: each click flips isOn and tints the image
 * with offColor or onColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonToggle : MonoBehaviour {
    public Color onColor;
    public Color offColor;
    
    private Button button;
    protected bool isOn = true;
    
    protected void Awake() {
        button = GetComponent<Button>();
        button.onClick.AddListener(Clicked);
    }
    
    /// <summary>
    /// Overrides can read isOn before calling base.
    /// </summary>
    public virtual void Clicked() {
        if (isOn) {
            isOn = false;
            button.image.color = offColor;
    
        } else {
            isOn = true;
            button.image.color = onColor;
        }
    }
}
