/*
 * Shows a message on a canvas that survives scene loads, and hides it five seconds after the
 * latest Log call.
 */
using UnityEngine;

public class UILogger :MonoBehaviour
{
    private const float TIME_TO_SHOW = 5.0f;

    private GameObject canvas;
    private UnityEngine.UI.Text text;

    public void Awake()
	{		
		DontDestroyOnLoad(this.gameObject);

		canvas = transform.FindChild ("Canvas").gameObject;
        text = canvas.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();

        canvas.SetActive(false);
	}

    public void Log(string message)
    {
        print("Log: " + message);
        text.text = message;
        canvas.SetActive(true);
        // Drops any pending HideMessage, so each new message gets the full five seconds on screen.
        CancelInvoke();
        Invoke("HideMessage", TIME_TO_SHOW);
    }

    public void HideMessage()
    {
        canvas.SetActive(false);
    }

}
