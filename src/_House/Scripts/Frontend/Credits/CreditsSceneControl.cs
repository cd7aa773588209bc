/*
 * Plays a credits screen that fades in from black, scrolls, then fades out and removes itself.
 * Start launches CreditsRoutine, which starts FadeInRoutine on FadePanel and moves
 * AnimatedCreditsPanel from StartPosY to EndPosY over CreditsDuration along PositionModificator. A
 * click from the input manager, or reaching the last FadeOutDuration seconds of the scroll, calls
 * CancelCredits. CancelCredits starts FadeOutRoutine only once. The two fades share fadePhase, so
 * the fade-out begins from whatever level the fade-in had reached. When the fade-out ends, the
 * credits canvas and this object are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsSceneControl : MonoBehaviour
{
    public Canvas CreditsCanvas = null;
    public RectTransform AnimatedCreditsPanel = null;

    public AnimationCurve PositionModificator = AnimationCurve.Linear(0f,0f, 1f, 1f);
    public float StartPosY = 0f;
    public float EndPosY = 1000f;
    
    public float FadeInDuration = 1f;
    public AnimationCurve FadeInCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public Image FadePanel = null;

    public float FadeOutDuration = 1f;
    public AnimationCurve FadeOutCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    [Range(5f, 60f)]
    public float CreditsDuration = 10f;

    private float fadePhase = 0f;
    private bool CancelingCredits = false;

    void Awake()
    {
        MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += new InputManagerAdvanced.InputEvent(Instance_ClickedDown);
    }

    private void Instance_ClickedDown(InputInfoAdvanced info)
    {
        CancelCredits();
    }

    void Start()
    {
        CancelingCredits = false;
        StartCoroutine("CreditsRoutine");
    }

    System.Collections.IEnumerator FadeInRoutine()
    {
        float elapsedTime = 0;
        while (elapsedTime < FadeInDuration)
        {
            elapsedTime += Time.deltaTime;
            fadePhase = elapsedTime / FadeInDuration;
            FadePanel.color = Color.Lerp(Color.black, Color.clear, FadeInCurve.Evaluate(fadePhase));
            yield return 0;
        }
    }

    System.Collections.IEnumerator FadeOutRoutine()
    {
        // The fade-in was started by its string name, which is what lets this string-based
        // StopCoroutine stop it; otherwise both fades would write FadePanel.color in the same
        // frames.
        StopCoroutine("FadeInRoutine");

        float phaseStart = fadePhase;
        float elapsedTime = 0;
        while (elapsedTime < FadeOutDuration)
        {
            elapsedTime += Time.deltaTime;
            float phase = elapsedTime / FadeOutDuration;
            // fadePhase runs back from its current value to 0 (black) rather than from 1. For
            // example, a click halfway through the fade-in gives phaseStart 0.5, which falls to 0
            // over FadeOutDuration.
            fadePhase = Mathf.Lerp(phaseStart, 0f, phase);
            FadePanel.color = Color.Lerp(Color.black, Color.clear, FadeOutCurve.Evaluate(fadePhase));
            yield return 0;
        }
        Destroy(CreditsCanvas.gameObject);
        Destroy(gameObject);
    }

    System.Collections.IEnumerator CreditsRoutine()
    {
        StartCoroutine("FadeInRoutine");

        float elapsedTime = 0f;
        while (elapsedTime < CreditsDuration)
        {
            elapsedTime += Time.deltaTime;
            float phase = elapsedTime / CreditsDuration;
            phase = PositionModificator.Evaluate(phase);

            float posY = Mathf.Lerp(StartPosY, EndPosY, phase);
            AnimatedCreditsPanel.anchoredPosition = new Vector2(0, posY);

            // This starts the fade-out early enough to end about when the scroll ends. With
            // CreditsDuration 10 and FadeOutDuration 1, it triggers once elapsedTime reaches 9.
            // Later frames call CancelCredits again, but its guard ignores them.
            if (elapsedTime >= CreditsDuration - FadeOutDuration)
            {
                CancelCredits();
            }

            yield return 0;
        }
    }

    void CancelCredits()
    {
        // Clicks and the timed trigger can both arrive, and a second fade-out would restart from a
        // darker phase and destroy the objects twice.
        if (CancelingCredits)
            return;

        CancelingCredits = true;
        StartCoroutine("FadeOutRoutine");
    }
}
