/*
 * Provides button-callable debug actions that enable or disable a Renderer or UI Image found by
 * the name in rendName. It also switches quality presets through QualitySettingsManager. Each
 * toggle looks the object up by name, logs its hierarchy path, and flips the component's enabled
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRenderers : MonoBehaviour {
    public Text rendName;

    /// <summary>
    /// The name is read from rendName at click time, so editing the text retargets every button.
    /// </summary>
    public void TurnRendOn() {
        Renderer rend = GetRendererFromScene(rendName.text);
        if(rend != null) {
            Logging.Log("Activate Rend: " + HelperFunctions.GetPath(rend.gameObject), LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
            rend.enabled = true;
        }
    }

    public void TurnRendOff() {
        Renderer rend = GetRendererFromScene(rendName.text);
        if (rend != null) {
            Logging.Log("Deactivate Rend: " + HelperFunctions.GetPath(rend.gameObject), LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
            rend.enabled = false;
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects. A name on an inactive object, or an object
    /// without the component, yields null, and the caller then does nothing.
    /// </summary>
    Renderer GetRendererFromScene(string name) {
        GameObject found = GameObject.Find(name);
        return found != null ? found.GetComponent<Renderer>() : null;
    }

    Image GetImgFromScene(string name) {
        GameObject found = GameObject.Find(name);
        return found != null ? found.GetComponent<Image>() : null;
    }

    public void TurnImgOn() {
        Image rend = GetImgFromScene(rendName.text);
        if (rend != null) {
            Logging.Log("Activate Img: " + HelperFunctions.GetPath(rend.gameObject), LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
            rend.enabled = true;
        }
    }

    public void TurnImgOff() {
        Image rend = GetImgFromScene(rendName.text);
        if (rend != null) {
            Logging.Log("Deactivate Img: " + HelperFunctions.GetPath(rend.gameObject), LoggingTagsEnum.DEBUG, LoggingPriorityEnum.DEBUG, LoggingColorsEnum.DEFAULT, 11);
            rend.enabled = false;
        }
    }
    
    public void SetLowQS() {
        MonoSingleton<QualitySettingsManager>.Instance.DEBUG_SetQualitySettingLow();
    }

    public void SetDefQS() {
        MonoSingleton<QualitySettingsManager>.Instance.DEBUG_SetQualitySettingDefault();
    }
}
