/*
 * Sets the Image sprite once at startup from the system language, with English for any language
 * but Spanish, Portuguese or Italian.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoLanguajeImage : MonoBehaviour {
    public Sprite enSprite;
    public Sprite esSprite;
    public Sprite itSprite;
    public Sprite ptSprite;

    private void Start () {
        Image image = GetComponent<Image>();
        switch (Application.systemLanguage) {
            case SystemLanguage.Spanish: image.sprite = esSprite; break;
            case SystemLanguage.Portuguese: image.sprite = ptSprite; break;
            case SystemLanguage.Italian: image.sprite = itSprite; break;
            default: image.sprite = enSprite; break;
        }
        
        // Removes only this script; the sprite stays.
        Destroy(this);
    }
}
