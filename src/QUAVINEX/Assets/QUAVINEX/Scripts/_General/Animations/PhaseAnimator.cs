/*
 * Drives a normalized phase from 0 to 1 over time from a PhaseAnimationData asset. The owner calls
 * UpdateThis each frame with its delta time: elapsed time advances, then wraps or stops at
 * AnimationTime, and the phase becomes the data's curve evaluated at elapsed divided by
 * AnimationTime. Start, Stop and Reset zero the elapsed time and re-evaluate the curve at 0, so
 * the phase matches the curve's start value. Pausing only blocks advancing; the elapsed time and
 * phase are kept.
 */
using UnityEngine;

[System.Serializable]
public class PhaseAnimationAnimator
{
    [SerializeField]
    private PhaseAnimationData _animationData;

    private float _animationPhase;
    private float _elapsedTime = 0.0f;
    private bool _currentlyAnimating = false;

    private bool _currentlyPaused = false;

    public PhaseAnimationData AnimationData
    {
        get
        {
            return _animationData;
        }
        set
        {
            _animationData = value;
        }
    }

    public float AnimationPhase
    {
        get
        {
            return _animationPhase;
        }
        set
        {
            // Curve output is clamped before it is stored, so a curve value of 1.2 is stored as 1
            // and -0.1 as 0.
            _animationPhase = Mathf.Clamp01(value);
        }
    }

   public float ElapsedTime
    {
        get
        {
            return _elapsedTime;
        }

        private set
        {
            _elapsedTime = value;
        }
    }

    public bool CurrentlyAnimating
    {
        get
        {
            return _currentlyAnimating;
        }

        private set
        {
            _currentlyAnimating = value;
        }
    }

    public bool CurrentlyPaused
    {
        get
        {
            return _currentlyPaused;
        }

        private set
        {
            _currentlyPaused = value;
        }
    }

    /// <summary>
    /// If the animator is not animating, is paused, or has no data, it returns early and leaves
    /// elapsed time and phase unchanged.
    /// </summary>
    public void UpdateThis(float deltaTime)
    {
        if (!CurrentlyAnimating)
        {
            return;
        }

        if (CurrentlyPaused)
        {
            return;
        }

        if (AnimationData == null)
        {
            return;
        }

        ElapsedTime += deltaTime;

        // With AnimationTime 2 and looping, elapsed 1.9 plus delta 0.3 gives 2.2, which wraps to
        // 0.2, so the phase is the curve at 0.1. Only one period is subtracted. Without looping,
        // elapsed is held at 2 and animating ends.
        if (ElapsedTime > AnimationData.AnimationTime)
        {
            if (AnimationData.Loop)
            {
                ElapsedTime -= AnimationData.AnimationTime;
            }
            else
            {
                ElapsedTime = AnimationData.AnimationTime;
                CurrentlyAnimating = false;
            }
        }

        // This also runs on the frame a non-looping animation ends, so the final phase is the
        // curve evaluated at 1.
        AnimationPhase = AnimationData.PhaseModificatorCurve.Evaluate(ElapsedTime / AnimationData.AnimationTime);
    }

    public void StartAnimation()
    {
        ElapsedTime = 0;

        AnimationPhase = 0;

        if (AnimationData != null)
        {
            AnimationPhase = AnimationData.PhaseModificatorCurve.Evaluate(ElapsedTime / AnimationData.AnimationTime);
        }

        CurrentlyAnimating = true;
        // Starting always clears any earlier pause, so a paused animator restarts running.
        UnPauseAnimation();
    }

    public void StopAnimation()
    {
        CurrentlyAnimating = false;
        ElapsedTime = 0;
        AnimationPhase = 0;

        if (AnimationData != null)
        {
            AnimationPhase = AnimationData.PhaseModificatorCurve.Evaluate(ElapsedTime / AnimationData.AnimationTime);
        }

        UnPauseAnimation();
    }

    public void PauseAnimation()
    {
        CurrentlyPaused = true;
    }

    public void UnPauseAnimation()
    {
        CurrentlyPaused = false;
    }

    /// <summary>
    /// Stop then Start restarts from elapsed 0 with animating on and pause cleared, whatever the
    /// state was before.
    /// </summary>
    public void ResetAnimation()
    {
        StopAnimation();
        StartAnimation();
    }
}
