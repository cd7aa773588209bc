/*
 * Animates the inside of a bottle image. Each frame its colour cycles through the IdleColor
 * gradient over IdleAnimationDuration seconds and is mixed with blue by CurrentIdleBlend. Bubbles
 * are spawned at random intervals, each moving between a random point on the base line and a
 * random point on the top line. Power changes from PlayerPowersManager move the blend: the spheres
 * phase moves it toward 0 (blue) and every other power toward 1 (the gradient). While the object
 * is inactive the blend is set directly instead, because coroutines cannot be started on an
 * inactive GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TimeShiftBottleInside : MonoBehaviour
{
    public Gradient    IdleColor;

    [Header("Bubble positions")]
    public RectTransform BaseLineStart;
    public RectTransform BaseLineEnd;
    public RectTransform TopLineStart;
    public RectTransform TopLineEnd;

    [Header("Bubble prefab")]
    public TimeShiftBottleBubble BubblePrefab;

    [Range(1, 20)]
    public float    IdleAnimationDuration = 1.25f;


    private Image   BottleInside;

    [Header("State transition")]
    public float   Transitions = 2.0f;

    /// <summary>
    /// Wraps inside the interval from zero to IdleAnimationDuration, so the gradient repeats.
    /// </summary>
    private float   ElapsedTime;

    [Header("Bubble times")]
    public float nextBubbleMin = 0.5f;
    public float nextBubbleMax = 1f;
    private float ElapsedTimeBubble = 0;
    /// <summary>
    /// Starts at 0, so the first Update spawns a bubble straight away.
    /// </summary>
    private float nextBubble;

    /// <summary>
    /// 1 shows the gradient colour and 0 shows plain blue. Values in between mix the two.
    /// </summary>
    private float   CurrentIdleBlend = 1.0f;

    void Awake()
    {
        BottleInside = GetComponent<Image>();

        MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
    }

    void OnDestroy()
    {
        if (MonoSingleton<PlayerPowersManager>.InstanceExists())
        {
            // Removed only while the manager still exists, since it may be gone first when the
            // scene is torn down.
            MonoSingleton<PlayerPowersManager>.Instance.PlayerPowerChanged -= Instance_PlayerPowerChanged;
        }
    }

    void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        // The argument is overwritten with the manager's CurrentPower, so the handler acts on the
        // current value.
        newPower = MonoSingleton<PlayerPowersManager>.Instance.CurrentPower;

        if (!gameObject.activeInHierarchy)
        {
            if (newPower == PlayerPowersEnum.TimeShiftAnomalyPhase)
            {
                CurrentIdleBlend = 1.0f;
            }
            else if (newPower == PlayerPowersEnum.TimeShiftSpheresPhase)
            {
                CurrentIdleBlend = 0.0f;
            }
            else if (newPower == PlayerPowersEnum.TimeShiftTimeWindowPhase)
            {
                CurrentIdleBlend = 1.0f;
            }
            else
            {
                CurrentIdleBlend = 1.0f;
            }
        }
        else
        {
            if (newPower == PlayerPowersEnum.TimeShiftAnomalyPhase)
            {
                // Both coroutines are stopped before one starts, so two transitions never write
                // CurrentIdleBlend at the same time. They are started by name because
                // StopCoroutine by name only stops coroutines started by name.
                StopCoroutine("ToFullTimeStreams");
                StopCoroutine("ToFullIdle");
                StartCoroutine("ToFullIdle");
            }
            else if (newPower == PlayerPowersEnum.TimeShiftSpheresPhase)
            {
                StopCoroutine("ToFullTimeStreams");
                StopCoroutine("ToFullIdle");
                StartCoroutine("ToFullTimeStreams");
            }
            else if (newPower == PlayerPowersEnum.TimeShiftTimeWindowPhase)
            {
                StopCoroutine("ToFullTimeStreams");
                StopCoroutine("ToFullIdle");
                StartCoroutine("ToFullIdle");
            }
            else
            {
                StopCoroutine("ToFullTimeStreams");
                StopCoroutine("ToFullIdle");
                StartCoroutine("ToFullIdle");
            }
        }
    }

    void Start()
    {
        // Applies the colour and spawns the first bubble before the first frame.
        Update();
    }

    void Update()
    {
        ElapsedTime += Time.deltaTime;

        if (ElapsedTime >= IdleAnimationDuration)
        {
            // Subtracting keeps the overshoot. With a duration of 1.25, an elapsed time of 1.30
            // becomes 0.05 rather than 0.
            ElapsedTime -= IdleAnimationDuration;
        }

        float   P = ElapsedTime / IdleAnimationDuration;

        Color   IdleColorEvaluated = IdleColor.Evaluate(P);
        Color   IdleColorBlue = Color.blue;

        // Example: a blend of 0.5 gives a colour halfway between blue and the current gradient
        // colour.
        BottleInside.color = Color.Lerp(IdleColorBlue, IdleColorEvaluated, CurrentIdleBlend);

        ElapsedTimeBubble += Time.deltaTime;

        if (ElapsedTimeBubble >= nextBubble)
        {
            ElapsedTimeBubble = 0;
            nextBubble = Random.Range(nextBubbleMin, nextBubbleMax);
            // The bubble is parented to this object, and the true argument keeps its world
            // position.
            TimeShiftBottleBubble Bubble = Instantiate(BubblePrefab, transform, true);
            // Random.value picks a point along each line, between 0 and 1 of its length, in the
            // markers' local positions.
            Bubble.StartPosition = Vector3.Lerp(BaseLineStart.localPosition, BaseLineEnd.localPosition, Random.value);
            Bubble.FinalPosition = Vector3.Lerp(TopLineStart.localPosition, TopLineEnd.localPosition, Random.value);
        }
    }

    IEnumerator ToFullTimeStreams()
    {
        float   elapsedTime = 0;
        float   blendStart = CurrentIdleBlend;

        while (elapsedTime < Transitions)
        {
            // Starts from the current blend, so an interrupted transition carries on from where it
            // was. Example: from 0.4 with Transitions 2, the blend is 0.2 after 1 second.
            CurrentIdleBlend = Mathf.Lerp(blendStart, 0.0f, elapsedTime / Transitions);

            elapsedTime += Time.deltaTime;
            yield return 0;
        }

        // Sets the exact end value, since the last frame's fraction stays below 1.
        CurrentIdleBlend = 0.0f;
    }

    IEnumerator ToFullIdle()
    {
        float   elapsedTime = 0;
        float   blendStart = CurrentIdleBlend;

        while (elapsedTime < Transitions)
        {
            CurrentIdleBlend = Mathf.Lerp(blendStart, 1.0f, elapsedTime/ Transitions );

            elapsedTime += Time.deltaTime;
            yield return 0;
        }

        // Sets the exact end value, since the last frame's fraction stays below 1.
        CurrentIdleBlend = 1.0f;
    }

}
