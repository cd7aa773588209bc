/*
 * Light settings for a stage: range, color, intensity and bounce intensity. The setters floor
 * range and both intensities at 0, so -1 is stored as 0, while color is stored as given. Range
 * defaults to 0.5 and both intensities to 1.
 */
using UnityEngine;

public class StageLightData : ScriptableObject {

    [SerializeField]
    private float _range = 0.5f;
    [SerializeField]
    private Color _color = ColorUtil.FromRGBText("RGB(255,249,199)");
    [SerializeField]
    private float _intensity = 1.0f;
    [SerializeField]
    private float _bounceIntensity = 1.0f;

    public float Range
    {
        get
        {
            return _range;
        }

        set
        {
            _range = Mathf.Max(0.0f, value);
        }
    }

    public Color Color
    {
        get
        {
            return _color;
        }

        set
        {
            _color = value;
        }
    }

    public float Intensity
    {
        get
        {
            return _intensity;
        }

        set
        {
            _intensity = Mathf.Max(0.0f, value);
        }
    }

    public float BounceIntensity
    {
        get
        {
            return _bounceIntensity;
        }

        set
        {
            _bounceIntensity = Mathf.Max(0.0f, value);
        }
    }
}
