/*
 * Shows a slider value as a whole-number percentage in a TextMeshProUGUI and spins two wheel
 * transforms with it. Start writes the initial text, and changeTextByValue updates both text and
 * wheels.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UISliderTextChanger : MonoBehaviour
{
    private TextMeshProUGUI componentText;
    public Slider componentSlider;
    public float direction;
    public Transform wheelLeft;
    public Transform wheelRight;

    void Awake()
    {
        componentText = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
        if (componentSlider != null)
        {
            componentText.text = ((int)(componentSlider.value * 100f)).ToString();
        }
    }

    /// <summary>
    /// The angle is a full turn per unit of value, scaled by direction. E.g. value 0.5 with
    /// direction 1 gives 180° and text "50"; the cast truncates, so 0.999 shows "99".
    /// </summary>
    public void changeTextByValue(float value)
    {
        float angle = (value * 360f) * direction;
        wheelLeft.rotation = Quaternion.Euler(0f, 0f, angle);
        wheelRight.rotation = Quaternion.Euler(0f, 0f, angle);

        int tempValue = (int)(value * 100f);
        componentText.text = tempValue.ToString();
    }
}
