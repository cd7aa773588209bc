/*
 * Plays SpriteList as a flipbook on an Image at FPS frames per second, showing the Image only
 * while it plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TutorialRingAnimation : MonoBehaviour
{
    private Image       CashedImage;

    public List<Sprite> SpriteList = new List<Sprite>();

    [Range(5, 60)]
    public float        FPS = 30.0f;


    void Awake()
    {
        CashedImage = GetComponent<Image>();
        CashedImage.enabled = false;
    }

    public void StartAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(AnimationRoutine());
    }

    IEnumerator AnimationRoutine()
    {
        int     CurrentFrame = 0;

        // Example: an FPS of 30 gives about 0.033 seconds per sprite.
        float   oneFrameDuration = 1.0f / FPS;
        CashedImage.enabled = true;

        float   elapsedTime = 0;

        // Index 0 is never assigned, so the Image shows its current sprite until the first step.
        // With fewer than two sprites the loop is skipped and the Image is hidden at once.
        while (CurrentFrame < SpriteList.Count - 1)
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime > oneFrameDuration)
            {
                CurrentFrame++;
                // Advances at most one sprite per frame and keeps the remainder for the next step.
                elapsedTime -= oneFrameDuration;

                CashedImage.sprite = SpriteList[CurrentFrame];
            }

            yield return 0;
        }

        CashedImage.enabled = false;
    }

    public void StopRing()
    {
        // CashedImage is set in Awake, so before Awake this does nothing.
        if (CashedImage != null)
        {
            StopAllCoroutines();
            CashedImage.enabled = false;
        }
    }
}
