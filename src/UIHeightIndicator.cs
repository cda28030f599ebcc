using UnityEngine;

public class UIHeightIndicator : MonoBehaviour
{
	private float value; 	//posição da seta
    private float velocity;
    private UnityEngine.UI.Slider slider;
    public float smoothTime = 0.5f;
    private Vector3 accelerometerZeroRef = new Vector3(0, 0, -1);

    public void Awake()
    {
        slider = GetComponent<UnityEngine.UI.Slider>();
    }

    public void Update()
    {
        // Dividing by MAX_VALUE maps the highest height to a full slider, assuming the slider's
        // default 0 to 1 range.
        slider.value = CardShootHeigth.Instance.GetValue() / CardShootHeigth.MAX_VALUE;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void ResetAccelerometerRefPosition()
    {
        accelerometerZeroRef = Input.acceleration;

    }


}
