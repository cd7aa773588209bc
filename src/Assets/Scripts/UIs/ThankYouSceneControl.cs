/*
 * Controls the thank-you scene: it fades in from black, shows the total play time and preloads the
 * exit scene with activation held back. CancelCredits starts a fade back toward black from
 * wherever the fade-in reached. It then lets the exit scene activate and ends every AudioObject.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ThankYouSceneControl : MonoBehaviour
{
    public Image FadePanel;
    public GameObject RateUsBtn;
    public UISetterLanguage TotalPlayTime;

    public float FadeInDuration = 1.0f;
    public AnimationCurve FadeInCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float FadeOutDuration = 1.0f;
    public AnimationCurve FadeOutCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public string ExitSceneName = "MainMenu";

    float fadePhase;
    AsyncOperation Async;
    bool CancelingThankYouScreen;

    void Start()
    {
        CancelingThankYouScreen = false;
        StartCoroutine("FadeInRoutine");
        Async = SceneManager.LoadSceneAsync(ExitSceneName);
        Async.allowSceneActivation = false;
       
        ShowFinishTime();

        // When RateBox reports UsingRateboxOnIos103Plus, its own prompt is shown and the scene's
        // rate button is hidden.
        if (PaperPlaneTools.RateBox.Instance.UsingRateboxOnIos103Plus())
        {
            PaperPlaneTools.RateBox.Instance.Show(PaperPlaneTools.RateBox.ShowType.ThankYouScren);

            if (RateUsBtn != null)
                RateUsBtn.gameObject.SetActive(false);
        }
    }

    IEnumerator FadeInRoutine()
    {
        float elapsedTime = 0f;
        while (elapsedTime < FadeInDuration)
        {
            elapsedTime += Time.deltaTime;
            fadePhase = elapsedTime / FadeInDuration;
            FadePanel.color = Color.Lerp(Color.black, Color.clear, FadeInCurve.Evaluate(fadePhase));

            yield return 0;
        }
    }

    IEnumerator FadeOutRoutine()
    {
        // Stopping by name works because the fade-in was started by name. fadePhase is shared, so
        // the fade-out begins where the fade-in stopped.
        StopCoroutine("FadeInRoutine");

        float phaseStart = fadePhase;
        float elapsedTime = 0f;
        while (elapsedTime < FadeOutDuration)
        {
            elapsedTime += Time.deltaTime;
            float phase = elapsedTime / FadeOutDuration;
            // Example: cancelling at fadePhase 0.4 runs it from 0.4 down to 0, so with the linear
            // curve the panel goes from alpha 0.6 back to full black.
            fadePhase = Mathf.Lerp(phaseStart, 0, phase);
            FadePanel.color = Color.Lerp(Color.black, Color.clear, FadeOutCurve.Evaluate(fadePhase));

            yield return 0;
        }
        Async.allowSceneActivation = true;

        // Stop the credits sound:
        AudioObject[] allAO = FindObjectsOfType<AudioObject>();
        for(int i = 0; i < allAO.Length; i++)
        {
            allAO[i].EndAudioAndDestroy();
        }
    }

    public void CancelCredits()
    {
        if (CancelingThankYouScreen)
            return;

        // Disabling the EventSystem blocks further UI input during the fade-out, and the flag
        // keeps a second call from starting another one.
        if (EventSystem.current != null)
            EventSystem.current.enabled = false;

        CancelingThankYouScreen = true;
        StartCoroutine("FadeOutRoutine");
    }

    public void RateUs()
    {
        Application.OpenURL(PaperPlaneTools.RateBox.Instance.RateUrl);
    }

    public void ShowFinishTime()
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(TimeManager.getTotalPlayTime());
        string timeText;
        // Example: 3725 seconds gives 01:02:05. TimeSpan.Hours excludes whole days, so 90000
        // seconds shows 01:00:00.
        timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

        TotalPlayTime.showingText = timeText;
        TotalPlayTime.NewLocalKey();
    }

}
