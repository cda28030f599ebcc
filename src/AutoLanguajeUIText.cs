/*
 * Fills a UI Text once at startup from the system language: Spanish, Portuguese and Italian get
 * their own string, and every other language gets the English one.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoLanguajeUIText : MonoBehaviour {
    public string enString;
    public string esString;
    public string itString;
    public string ptString;

    private void Start () {
        Text text = GetComponent<Text>();
        switch (Application.systemLanguage) {
            case SystemLanguage.Spanish: text.text = esString; break;
            case SystemLanguage.Portuguese: text.text = ptString; break;
            case SystemLanguage.Italian: text.text = itString; break;
            default: text.text = enString; break;
        }
        
        // Destroys just this script after its one use.
        Destroy(this);
    }
}
