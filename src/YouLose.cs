/*
 * Fades a full-width texture in over roughly one second, drawn near the vertical centre of the
 * screen.
 */
using UnityEngine;

public class YouLose : MonoBehaviour {

    public Texture texture;
    private float alpha;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
        if(alpha < 1f)
        {
            alpha += Time.deltaTime;
        }

	}

    public void OnGUI()
    {
        Color prevColor = GUI.color;
        GUI.color = new Color(prevColor.r, prevColor.g, prevColor.b, alpha);
        // The rectangle is Screen.width wide and Screen.width/4.37 tall, with its top a quarter of
        // the width above mid-screen.
        GUI.DrawTexture(new Rect(0, Screen.height/2 - Screen.width / 4, Screen.width, Screen.width / 4.37f), texture);
        GUI.color = prevColor;
    }
}
