/*
 * Hides itself at start and whenever a new first touch lands outside a top-right screen zone; Show
 * reactivates it.
 */
using UnityEngine;

public class UIOptionsPanel : MonoBehaviour {
    private Rect OPTIONS_ZONE;

    protected void Start() {
        Hide();
        
        // On a 1000x500 screen this covers x 750 to 1010 and y 425 to 505, since touch positions
        // start at the bottom-left.
        OPTIONS_ZONE = new Rect(Screen.width * 0.75f, Screen.height * 0.85f, Screen.width * 0.26f, Screen.height * 0.16f);
    }
    
    protected void Update() {
        if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began && !OPTIONS_ZONE.Contains(Input.touches[0].position))
            Hide();
    }
    
    public void Show() {
        gameObject.SetActive(true);
    }
    
    public void Hide() {
        gameObject.SetActive(false);
    }
}
