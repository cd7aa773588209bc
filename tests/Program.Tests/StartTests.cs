/*
 * Runs the game from its first scene and follows the splash screen to the main menu. After the
 * scenes are registered and the first one is loaded, it checks that the cover starts opaque,
 * clears after the fade-in while the logo scales, becomes fully opaque again before the scene
 * changes, and that the next scene is MainMenu with the splash destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void SplashFadesInScalesTheLogoAndOpensTheMainMenuAfterFadingOut()
    {
        GameStart.RegisterScenes();
        Host.LoadFirstScene(GameStart.FirstScene);
        SplashScreenConroller splash = Object.FindObjectOfType<SplashScreenConroller>();
        // The cover starts fully opaque, so the fade-in begins from black.
        Assert.Equal(1f, splash.FadeCover.color.a);

        // The 0.1 s margin makes sure the fade-in has ended, so the cover is fully clear.
        Host.RunFor(splash.FadeInTime + 0.1f);
        Assert.Equal(0f, splash.FadeCover.color.a);
        float scale = splash.Logo.transform.localScale.x;
        // The logo scale has moved off its start value but has not passed its end value.
        Assert.InRange(scale, splash.LogoScaleStart + 0.001f, splash.LogoScaleEnd);

        float maxAlphaBeforeMenu = 0f;
        // Steps for up to 30 s, stopping as soon as the active scene changes. While still on the
        // first scene, each step records the highest cover alpha seen.
        Host.RunFor(30f, until: () =>
        {
            if (SceneManager.GetActiveScene().name == GameStart.FirstScene) maxAlphaBeforeMenu = Mathf.Max(maxAlphaBeforeMenu, splash.FadeCover.color.a);
            return SceneManager.GetActiveScene().name != GameStart.FirstScene;
        });

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // An alpha of 1 means the fade-out finished before the menu scene opened.
        Assert.Equal(1f, maxAlphaBeforeMenu);
        // Uses == on purpose: a destroyed Unity object compares equal to null through Unity's
        // operator, while Assert.Null checks the reference itself.
        Assert.True(splash == null);
    }
}
