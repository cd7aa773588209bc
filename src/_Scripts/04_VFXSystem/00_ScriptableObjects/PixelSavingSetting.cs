/*
 * Maps a pixel count to a value by placing it between two thresholds and reading a curve at that
 * position.
 */
using UnityEngine;

public class PixelSavingSetting : ScriptableObject {

    [SerializeField]
    private AnimationCurve PixelSavingsCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0.0f);

    [SerializeField]
    private int startAtPixelCount = 900 * 1000;
    [SerializeField]
    private int endAtPixelCount = 1024 * 1024 * 3;

    public int StartAtPixelCount
    {
        get
        {
            return startAtPixelCount;
        }

        set
        {
            startAtPixelCount = value;
        }
    }

    public int EndAtPixelCount
    {
        get
        {
            return endAtPixelCount;
        }

        set
        {
            endAtPixelCount = value;
        }
    }

    /// <summary>
    /// Counts at or below the start give 0, counts at or above the end give 1, and counts between
    /// them give a linear fraction. With the defaults 900,000 and 3,145,728, a count of 2,022,864
    /// gives 0.5. The middle branch runs only when start &lt; count &lt; end, so its denominator is
    /// always positive. The default curve is flat at 0.
    /// </summary>
    public float Evaluate (int currentPixelCount)
    {
        float evaluation = 0.0f;
        if (currentPixelCount <= StartAtPixelCount)
        {
            evaluation = 0.0f;
        }
        else if (currentPixelCount >= EndAtPixelCount)
        {
            evaluation = 1.0f;
        }
        else
        {
            int numerator = currentPixelCount - startAtPixelCount;
            int denominator = EndAtPixelCount - startAtPixelCount;
            evaluation = (float)numerator / (float)denominator;
        }

        evaluation = Mathf.Clamp01(evaluation);

        return PixelSavingsCurve.Evaluate(evaluation);
    }
}
