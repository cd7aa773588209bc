/*
 * Runs a splash screen: a cover image fades from opaque to transparent, the logo scales up and the
 * next scene loads in the background. Three coroutines start together. The waiting one starts
 * loading only after the fade-in, keeps the logo up for at least MinimalLogoTime and waits until
 * loading is ready. It then fades the cover back to opaque, and only after that lets the new scene
 * activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreenConroller : MonoBehaviour
{

    [Header("Fading")]
    public Image FadeCover;

    public Color FadingCoverColorOpaque = Color.black;
    public Color FadingCoverColorTransparent = Color.clear;

    [Header("Fade In")]

    [Range(0.25f, 5f)]
    public float FadeInTime = 1.5f;
    public AnimationCurve FadeInCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Fade Out")]
    [Range(0.25f, 5f)]
    public float FadeOutTime = 1.5f;
    public AnimationCurve FadeOutCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Logo Scaling")]
    public Image Logo;

    public float LogoScaleStart = 1f;
    public float LogoScaleEnd = 1.15f;
    public float LogoScalingTime = 10f;

    public AnimationCurve LogoScalingCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Scene Loading")]
    public string NextUnitySceneName = "MainMenu";

    [Header("Waiting")]
    public float MinimalLogoTime = 2f;

    bool FadedIn = false;
    bool FadedOut = false;

    AsyncOperation Async;

    void Awake()
    {
        // Opaque from the first frame, so nothing shows before the fade-in starts.
        FadeCover.color = FadingCoverColorOpaque;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine("FadeInRoutine");
        StartCoroutine("LogoScaling");
        StartCoroutine("WaitingLogic");
    }

    IEnumerator WaitingLogic()
    {
        while (!FadedIn)
            yield return 0;

        Async = SceneManager.LoadSceneAsync(NextUnitySceneName);
        // Holding activation keeps the loaded scene from replacing this one in the middle of the
        // fade-out.
        if (Async != null)
            Async.allowSceneActivation = false;

        yield return new WaitForSeconds(MinimalLogoTime);

        // While activation is held, Unity reports progress 0.9 once loading is done, so this loop
        // waits for that value rather than 1.
        while (Async.progress < 0.9f)
            yield return 0;

        StartCoroutine("FadeOutRoutine");
        while (!FadedOut)
            yield return 0;

        if (Async != null)
            Async.allowSceneActivation = true;
    }

    IEnumerator LogoScaling()
    {
        float elapsedTime = 0f;

        // With LogoScalingTime 0 or less, the loop is skipped and the end scale is applied at
        // once.
        while (elapsedTime < LogoScalingTime)
        {
            // Example: elapsed 5 of a 10-second scaling with the linear default curve gives phase
            // 0.5 and scale 1.075. The line after the loop sets the end scale exactly, since the
            // loop stops before phase 1.
            float phase = elapsedTime / LogoScalingTime;
            float scaling = Mathf.Lerp(LogoScaleStart, LogoScaleEnd, LogoScalingCurve.Evaluate(phase));
            Logo.transform.localScale = new Vector3(scaling, scaling, scaling);

            elapsedTime += Time.deltaTime;
            yield return 0;
        }
        Logo.transform.localScale = new Vector3(LogoScaleEnd, LogoScaleEnd, LogoScaleEnd);
    }

    IEnumerator FadeInRoutine()
    {
        float elapsedTime = 0f;

        while (elapsedTime < FadeInTime)
        {
            float phase = elapsedTime / FadeInTime;
            FadeCover.color = Color.Lerp(FadingCoverColorOpaque, FadingCoverColorTransparent, FadeInCurve.Evaluate(phase));

            elapsedTime += Time.deltaTime;
            yield return 0;
        }
        // The final color and the flag are set after the loop because the last frame's phase is
        // below 1, and WaitingLogic polls FadedIn.
        FadeCover.color = FadingCoverColorTransparent;
        FadedIn = true;
    }

    IEnumerator FadeOutRoutine()
    {
        float elapsedTime = 0f;

        while (elapsedTime < FadeOutTime)
        {
            float phase = elapsedTime / FadeOutTime;
            FadeCover.color = Color.Lerp(FadingCoverColorTransparent, FadingCoverColorOpaque, FadeOutCurve.Evaluate(phase));

            elapsedTime += Time.deltaTime;
            yield return 0;
        }
        FadeCover.color = FadingCoverColorOpaque;
        FadedOut = true;
    }
}
