/*
 * Shows localised tutorial text in an animated panel with a sound cue. When the panel is closed,
 * the text is swapped and the panel opens at once. Otherwise any running coroutine is stopped, and
 * CloseAndOpen closes the panel, checks every frame until checkTransitionLayer(0) is false and the
 * panel reports closed, then swaps the text, reopens the panel and plays the sound.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : AnimatorUIManager<TutorialManager>
{
    public string ShowTutorialAudioItem = "ui_text_tutorial_S";

    public override void showText(LocalisationKey item)
    {
        if (item == null) return;

        if (panelInClosedState())
        {
            changeTextKey(item);
            OpenAnimationPanel(true);
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(ShowTutorialAudioItem);
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(CloseAndOpen(item));
        }
    }

    public override void hideText()
    {
        if (panelIsActive() == false) return;

        if (panelInClosedState() == false)
        {
            // Any instances of opening or closing
            StopAllCoroutines();

            // Close now
            DelayedClosePanel(false,true);
        }
    }

    private IEnumerator CloseAndOpen(LocalisationKey key)
    {
        CloseAnimationPanel();
        
        bool closedStateReached = false;
        while (closedStateReached == false)
        {
            if(checkTransitionLayer(0) == false) // we are not in transition
                closedStateReached = panelInClosedState();
            
            yield return new WaitForEndOfFrame();
        }

        changeTextKey(key);
        OpenAnimationPanel(true);
        MonoSingleton<AudioManager>.Instance.PlayAudioSound(ShowTutorialAudioItem);
    }
}
