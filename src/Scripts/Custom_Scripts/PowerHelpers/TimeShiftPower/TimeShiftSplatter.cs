/*
 * Shows a looping splatter effect on this renderer and plays attached particle systems during the
 * time-shift anomaly phase. Awake hides the renderer and subscribes to PlayerPowerChanged. The
 * anomaly phase starts SplatterAnimRoutine and plays the particles. The time-window and spheres
 * phases leave everything as it is. NoneActivated or EchoWaves stop every coroutine, hide the
 * renderer, and stop and clear the particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(RendOptimisationIgnore))]
public class TimeShiftSplatter : MonoBehaviour {

    [Range(0.5f,5.0f)]
    public float Duration = 1.25f;

    public AnimationCurve AnimationCurveForIntensity = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0f);
    public AnimationCurve AnimationCurveForOuterHide = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1f);

    /// <summary>
    /// Null entries are skipped both when playing and when stopping.
    /// </summary>
    public List<ParticleSystem> SplatterParticles = new List<ParticleSystem>();

    private Renderer SplatterRenderer;
    private int CashedEffectIntensityProp;
    private int CashedOuterHideProp;

    void Awake()
    {
        SplatterRenderer = GetComponent<Renderer>();
        CashedEffectIntensityProp = Shader.PropertyToID("_EffectIntensity");  
        CashedOuterHideProp = Shader.PropertyToID("_OuterHide");
        SplatterRenderer.enabled = false;
        // Subscribing in Awake, rather than Start, means power changes raised before Start are
        // still caught.
        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
    }

    private void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        switch (newPower)
        {
            case PlayerPowersEnum.TimeShiftAnomalyPhase:
                {
                    StartCoroutine(SplatterAnimRoutine());
                    for (int i = 0; i < SplatterParticles.Count; i++)
                    {
                        if (SplatterParticles[i] != null)
                        {
                            SplatterParticles[i].Play();
                        }
                    }
                }
                return;
            // These phases keep the effect as it is, running or not.
            case PlayerPowersEnum.TimeShiftTimeWindowPhase:
            case PlayerPowersEnum.TimeShiftSpheresPhase:
                {
                    return;
                }
            case PlayerPowersEnum.NoneActivated:
            case PlayerPowersEnum.EchoWaves:
                {
                    // StopAllCoroutines ends every coroutine on this component, including the
                    // endless splatter loop.
                    StopAllCoroutines();
                    SplatterRenderer.enabled = false;
                    for (int i = 0; i < SplatterParticles.Count; i++)
                    {
                        if (SplatterParticles[i] != null)
                        {
                            SplatterParticles[i].Stop();
                            SplatterParticles[i].Clear();
                        }
                    }
                    break;
                }
        }
    }

    IEnumerator SplatterAnimRoutine()
    {
        SplatterRenderer.enabled = true;
        float _elapsedTime = 0.0f;
        // Writes the phase-0 values at once, so the first frame shows the curve start rather than
        // leftover material values; renderer.material gives this renderer its own material copy.
        SplatterRenderer.material.SetFloat(CashedEffectIntensityProp, AnimationCurveForIntensity.Evaluate(0.0f));
        SplatterRenderer.material.SetFloat(CashedOuterHideProp, AnimationCurveForOuterHide.Evaluate(0.0f));
        while (true)
        {           
            _elapsedTime += Time.deltaTime;

            // Subtracts Duration instead of resetting, so any overshoot carries into the next
            // cycle: with Duration 1.25, an elapsed time of 1.2 plus a 0.1 frame becomes 0.05,
            // phase 0.04.
            if(_elapsedTime >= Duration)
            {
                _elapsedTime -= Duration;
            }


            float phase = _elapsedTime / Duration;

            SplatterRenderer.material.SetFloat(CashedEffectIntensityProp, AnimationCurveForIntensity.Evaluate(phase));
            SplatterRenderer.material.SetFloat(CashedOuterHideProp, AnimationCurveForOuterHide.Evaluate(phase));
            // Waits one frame; the loop ends only through StopAllCoroutines.
            yield return 0;
        }          
    }

}
