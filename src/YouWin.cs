/*
 * Pulses a texture's size along sizeAnim, drawing it centred horizontally near mid-screen.
 */
using UnityEngine;

public class YouWin : MonoBehaviour {

    public Texture texture;
    public AnimationCurve sizeAnim;
    private float animTime;
    private float size;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
        animTime += Time.deltaTime*1.5f;

        size = sizeAnim.Evaluate(animTime);

        // Once curve time reaches 2 it wraps back to 1, so the curve's 1 to 2 span loops, about
        // 0.67 s per loop at 1.5x speed.
        if(animTime >= 2f)
        {
            animTime -= 1;
        }

	}

    public void OnGUI()
    {
        GUI.color = new Color(1, 1, 1, 1);
        // size is a fraction of the screen width, and the (1-size) offset keeps the texture
        // horizontally centred.
        GUI.DrawTexture(new Rect(((1-size)*Screen.width)/2, Screen.height/2 + Screen.height*0.05f - (size * Screen.width / 4), size * Screen.width , size * Screen.width / 4.37f), texture);
    }
}
