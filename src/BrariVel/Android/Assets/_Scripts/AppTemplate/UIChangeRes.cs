/*
 * Debug controls that apply a fullscreen resolution typed into two Text fields, log the current
 * resolution with the bug-report information, and toggle an FPS counter object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChangeRes : MonoBehaviour
{
    public Text newWidth;
    public Text newHeight;

    public GameObject fpsCounter;

    public void ChangeResolution()
    {
        int widthValue;
        int heightValue;
        // TryParse leaves 0 for text that does not parse, so "abc" sends a width of 0 to
        // Screen.SetResolution.
        int.TryParse(newWidth.text, out widthValue);
        int.TryParse(newHeight.text, out heightValue);

        Screen.SetResolution(widthValue, heightValue, true);
    }

    public void WhatResAmI()
    {
        Logging.Log("Cur Res: " + Screen.width + " x " + Screen.height, LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
        Logging.Log("GLOBAL LOG: " + string.Join(System.Environment.NewLine, MonoSingleton<GlobalSettingsManager>.Instance.getInformationToBugReport().ToArray()), LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
    }
    public void enabledFpsCounter()
    {
        fpsCounter.SetActive(!fpsCounter.activeSelf);
    }
}
