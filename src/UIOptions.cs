/*
 * Builds and runs an options menu drawn with the immediate-mode GUI. Start sizes every texture
 * from the screen width while keeping each texture's aspect ratio. It stacks the sound, reset and
 * quit controls inside a window that slides between two vertical positions. OnGUI draws everything
 * on each GUI pass and reacts to presses: it toggles sound, resets accelerometer references on the
 * Arrow and CardsGenerator objects, or hands off to QuitConfirmationWindow. Start must run before
 * OnGUI, because the controls are created there.
 */
using UnityEngine;

public class UIOptions : MonoBehaviour
{	
	public Texture optionTex;
	public Texture windowTex;
    public Texture soundOnTex;
    public Texture soundOffTex;
    public Texture resetAcelTex;
    public Texture quitTex;
	public GUIStyle style;
    
    private SoundSystem soundSystem;
	private bool showOptions;
	private UIWindow window;
	private UIButton option;
    private UIButton reset;
    private UIButton quit;
	private UIToggle sound;

    private float WINDOW_UP_POSITION;
    private float WINDOW_DOWN_POSITION;

    public void Awake()
    {
        // transform.Find searches only this object's children, so SoundSystem must be a direct
        // child.
        soundSystem = transform.Find("SoundSystem").GetComponent<SoundSystem>();
    }

	// Use this for initialization
	public void Start () {

        // The window is 40% of the screen width and the buttons are 70% of the window. On a 1000
        // px screen that gives a 400 px window, 280 px buttons and a 24 px gap.
        float windowWidth = Screen.width * 0.4f;
        float width = windowWidth * 0.7f;

        float dist = windowWidth * 0.06f;

        // Each window button is scaled by its texture width relative to optionTex, so a texture
        // half as wide as optionTex is drawn 140 px wide on that screen.
        float soundOffWidth = width * soundOnTex.width / optionTex.width;
        float resetWidth = width * resetAcelTex.width / optionTex.width;
        float quitWidth = width * quitTex.width / optionTex.width;

        float defHeigth = width * (optionTex.height * 1.0f) / optionTex.width;
        float winHeigth = windowWidth * (windowTex.height * 1.0f) / windowTex.width;
        float soundHeight = soundOffWidth * (soundOnTex.height * 1.0f) / soundOnTex.width;
        float resetHeight = resetWidth * (resetAcelTex.height * 1.0f) / resetAcelTex.width;
        float quitHeigth = quitWidth * (quitTex.height * 1.0f) / quitTex.width;

        //OPTIONS BUTTON
        float DEFAULT_POSTION = 10 + defHeigth + dist;

        //SOUND BUTTON
        float SOUND_POSTION = DEFAULT_POSTION + soundHeight + dist;

        //RESET BUTTON
        float RESET_POSTION = SOUND_POSTION + resetHeight + dist;

        //WINDOW
        WINDOW_UP_POSITION = 10 + defHeigth - winHeigth + dist;
        // The open position puts the window's bottom edge one gap below the quit button. The
        // closed position leaves its bottom edge only one gap below the option button.
        WINDOW_DOWN_POSITION = RESET_POSTION + quitHeigth + dist - winHeigth;


        // The closed position is passed first and the open position second, so the window starts
        // up and slides down when opened.
        window = new UIWindow(WINDOW_UP_POSITION, WINDOW_DOWN_POSITION);
        window.texture = windowTex;
		window.SetWidth(windowWidth);
		// X positions are centres, since drawing subtracts half the width, so Screen.width/2
		// centres the window.
		window.SetPosition(Screen.width/2, WINDOW_UP_POSITION);
		
		option = new UIButton(true);
		option.texture = optionTex;
		option.soundSystem = soundSystem;
		option.SetWidth(width);
		option.SetPosition(Screen.width/2, 10);
		option.style = style;
		option.AddBounceEffect(0.1f);
        

		quit = new UIButton(false);
		quit.texture = quitTex;
		quit.soundSystem = soundSystem;
		quit.SetWidth(quitWidth);
		// Child positions are relative to the window set as their parent. Quit sits one gap above
		// the window bottom, and reset and sound stack upward from it through quit.y and reset.y.
		quit.SetPosition(0, winHeigth - quitHeigth - dist);
		quit.style = style;
		quit.AddBounceEffect(0.1f);
        quit.parent = window;

        reset = new UIButton(false);
        reset.texture = resetAcelTex;
        reset.soundSystem = soundSystem;
        reset.SetWidth(resetWidth);
        reset.SetPosition(0, quit.y-resetHeight-dist);
        reset.style = style;
        reset.AddBounceEffect(0.1f);
        reset.parent = window;

        // A pressed toggle means sound off, so the toggle starts pressed when sound is disabled.
        sound = new UIToggle(false, !soundSystem.GetSoundEnabled());
        sound.texture = soundOnTex;
        sound.soundSystem = soundSystem;
        sound.pressedTexture = soundOffTex;
        sound.SetWidth(soundOffWidth);
        sound.SetPosition(0, reset.y-soundHeight-dist);
        sound.style = style;
        sound.AddBounceEffect(0.1f);
        sound.parent = window;
	}
	
	void Update () {
	
	}

	public void OnGUI()
	{
		// Draw order sets stacking: the window first, then its controls, with the option button
		// last so it stays on top.
		window.Draw();
        sound.Draw();
        reset.Draw();
		quit.Draw();
		option.Draw();

        //----soundo----
        if (sound.IsPressed())
        {
            soundSystem.SetSoundEnabled(false);
        }
        else
        {
            soundSystem.SetSoundEnabled(true);
        }

        //----reset-----
        if (reset.IsPressed())
        {
            GameObject.Find("Arrow").GetComponent<Arrow>().ResetAccelerometerRefPosition();
            GameObject.Find("CardsGenerator").GetComponent<MultiplayerCardsGenerator>().ResetAccelerometerRefPosition();
        }

		if (quit.IsPressed())
        {
			// The menu is removed without animation before the quit confirmation appears.
			InstantlyHideOptions();
            GetComponent<QuitConfirmationWindow>().Show();
        }

        

        //----opções----
        if (option.IsPressed() && Time.timeScale == 1) {
            if (!showOptions) ShowOptions();
			else HideOptions();
        }

		if (showOptions) {
			GUI.Label(new Rect(Screen.width*0.86f, Screen.height-20, 50, 50), UI.VERSION);
		}

	}

	void ShowOptions()
	{
		showOptions = true;
		window.Open();
        reset.Show();
		quit.Show();
        sound.Show();
	}

	void HideOptions()
	{
		showOptions = false;
        window.Close();
        reset.Hide();
        quit.Hide();
        sound.Hide();
	}

	/// <summary>
	/// Leaves the same state as HideOptions, but snaps the window and controls away instead of
	/// animating them.
	/// </summary>
	void InstantlyHideOptions()
	{
		showOptions = false;
		window.InstantlyClose();
        reset.InstantlyHide();
		quit.InstantlyHide();
        sound.InstantlyHide();
	}
}
