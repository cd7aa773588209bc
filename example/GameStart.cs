// The engine's part of starting the game, and no more: it builds the first scene, "Splash", in code as the scene file holds it
// (a GameObject with SplashScreenConroller and its FadeCover and Logo images), runs frames, and reports the scene that the game moves on to.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameStart
{
    public const string FirstScene = "Splash";

    /// <summary>The scenes that the host builds in code; a scene not built here loads empty.</summary>
    public static void RegisterScenes()
    {
        Host.RegisterScene(FirstScene, scene => BuildSplash());
    }

    /// <summary>The Splash scene: its objects are made inactive, wired as the scene file wires them, then woken.</summary>
    public static SplashScreenConroller BuildSplash()
    {
        var root = new GameObject("SplashScreen", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        Image cover = NewImage("FadeCover", root.transform);
        Image logo = NewImage("Logo", root.transform);
        var controller = root.AddComponent<SplashScreenConroller>();
        controller.FadeCover = cover;
        controller.Logo = logo;
        root.SetActive(true);
        return controller;
    }

    static Image NewImage(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Image));
        go.transform.SetParent(parent, false);
        return go.GetComponent<Image>();
    }

    public static void Main()
    {
        RegisterScenes();
        Host.LoadFirstScene(FirstScene);
        SplashScreenConroller splash = UnityEngine.Object.FindObjectOfType<SplashScreenConroller>();
        string shown = "";
        while (SceneManager.GetActiveScene().name == FirstScene && Time.time < 60f)
        {
            Host.Frame(1f / 30f);
            if (splash == null) break;
            string now = string.Format("fade cover alpha {0:0.0}, logo scale {1:0.00}", splash.FadeCover.color.a, splash.Logo.transform.localScale.x);
            if (now != shown) Console.WriteLine(string.Format("{0,6:0.00}s  {1}", Time.time, now));
            shown = now;
        }
        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
    }
}
