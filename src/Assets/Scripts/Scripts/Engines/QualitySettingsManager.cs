/*
 * Picks a quality preset from the running platform and, on Android, the device's hardware when the
 * singleton initialises, then applies it. Applying switches Unity's quality level to one whose
 * name contains the preset name, caps shader LOD, and lowers the fullscreen resolution by the
 * preset's pixel savings. The object is kept across scene loads, so the resolved preset stays
 * readable through CurrentQualitySettingsPreset. Resolving has to come before applying, because
 * applying returns early while no preset is set.
 */
using UnityEngine;

public class QualitySettingsManager : MonoSingleton<QualitySettingsManager>
{
    /// <summary>
    /// Android devices that report less system memory than this many megabytes get the Android_Low
    /// quality level.
    /// </summary>
    private const int SYSTEM_MEMORY_FOR_LOWER_TEXTURE_THRESHOLD_MB = 1000;
    /// <summary>
    /// For Android to turn post-processing on, the device must meet this graphics memory threshold
    /// and the shader level threshold below.
    /// </summary>
    private const int GRAPHICS_MEMORY_FOR_POST_PROCESS_THRESHOLD_MB = 500;
    private const int GRAPHICS_SHADER_LEVEL_FOR_POST_PROCESS_THRESHOLD = 50;

    [System.Serializable]
    public class QualitySettingsPreset
    {
        public string UnityQualitySettingsName = string.Empty;
        public CoreShadersQuality CoreShaderQuality = CoreShadersQuality.LOW;
        public bool PostProcessOn = false;
        /// <summary>
        /// Fraction of pixels to drop; AdjustResolution clamps it to the range 0 to 0.5.
        /// </summary>
        public float PixelSavings = 0f;
    }
     
    public enum CoreShadersQuality : int
    {
        VERYLOW = 0,
        LOW = 1
    }

    private QualitySettingsPreset currentQualitySettingsPreset;
    public QualitySettingsPreset CurrentQualitySettingsPreset
    {
        get { return currentQualitySettingsPreset; }
        private set { currentQualitySettingsPreset = value; }
    }

    #region sytem setup
    public override void Init()
    {
        base.Init();

        ResolveCurrentQualitySettings();
        ApplyCurrentQualitySettings();

        DontDestroyOnLoad(gameObject);
    }

    private void ResolveCurrentQualitySettings()
    {
        QualitySettingsPreset resolvedQualitySettings = new QualitySettingsPreset();

        // Only Android looks at device hardware; every other listed platform gets fixed values,
        // and unlisted platforms fall back to the VERYLOW shader setting without post-processing.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                
                resolvedQualitySettings.UnityQualitySettingsName = "IOS_Default";
                resolvedQualitySettings.CoreShaderQuality = CoreShadersQuality.LOW;
                resolvedQualitySettings.PostProcessOn = true;
                resolvedQualitySettings.PixelSavings = 0f;

				break;
                
            case RuntimePlatform.Android:

                resolvedQualitySettings.UnityQualitySettingsName = "Android_Default";
                resolvedQualitySettings.CoreShaderQuality = CoreShadersQuality.LOW;
                resolvedQualitySettings.PixelSavings = 0;

                // Resolves pixel savings for lightweight devices
                PixelSavingSetting pixelSavingSetting = Resources.Load<PixelSavingSetting>(GeneralPaths.AndroidPixelSavingSetting);
                // The asset's Evaluate turns the screen's pixel count into the saving fraction,
                // replacing the 0 set just above.
                resolvedQualitySettings.PixelSavings = pixelSavingSetting.Evaluate(Screen.width * Screen.height);
              
				if (SystemInfo.systemMemorySize < SYSTEM_MEMORY_FOR_LOWER_TEXTURE_THRESHOLD_MB)
				{
                    resolvedQualitySettings.UnityQualitySettingsName = "Android_Low";
				}

                if (SystemInfo.graphicsShaderLevel >= GRAPHICS_SHADER_LEVEL_FOR_POST_PROCESS_THRESHOLD && SystemInfo.graphicsMemorySize >= GRAPHICS_MEMORY_FOR_POST_PROCESS_THRESHOLD_MB)
                {
                    resolvedQualitySettings.PostProcessOn = true;
                }
                else 
                {
                    resolvedQualitySettings.PostProcessOn = false;
                }
					
                break;

			case RuntimePlatform.WindowsPlayer:

                resolvedQualitySettings.UnityQualitySettingsName = "PC_Default";
                resolvedQualitySettings.CoreShaderQuality = CoreShadersQuality.LOW;
                resolvedQualitySettings.PostProcessOn = true;
                resolvedQualitySettings.PixelSavings = 0f;

                break;

            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
				
                resolvedQualitySettings.UnityQualitySettingsName = "PC_Default";
                resolvedQualitySettings.CoreShaderQuality = CoreShadersQuality.LOW;
                resolvedQualitySettings.PostProcessOn = true;
                resolvedQualitySettings.PixelSavings = 0f;

                break;

            default:

                resolvedQualitySettings.UnityQualitySettingsName = "FallBack";
                resolvedQualitySettings.CoreShaderQuality = CoreShadersQuality.VERYLOW;
                resolvedQualitySettings.PostProcessOn = false;
                resolvedQualitySettings.PixelSavings = 0f;

                break;
        }

        // Set current quality settings
        CurrentQualitySettingsPreset = resolvedQualitySettings;
    }

    private void ApplyCurrentQualitySettings()
    {
        if (CurrentQualitySettingsPreset == null) return; 

        SetUnityQualitySetting(CurrentQualitySettingsPreset.UnityQualitySettingsName);
        SetCoreShaderQuality(CurrentQualitySettingsPreset.CoreShaderQuality);

        AdjustResolution(CurrentQualitySettingsPreset.PixelSavings);
    }
    #endregion

    #region usefulfunctionality
    /// <summary>
    /// Sets every quality level whose name contains the given text, so if several match, the last
    /// one in QualitySettings.names wins. Does nothing when the current level's name already
    /// contains the text or when no level matches.
    /// </summary>
    private void SetUnityQualitySetting(string quality)
    {
        // If array already contains do nothing
		if (AlreadyInQuality(quality))
		{
			return;
		}
			
        string[] array = QualitySettings.names;
        for(int i = 0; i < array.Length; i++)
        {
            if(array[i].Contains(quality))
            {
                // The second argument applies expensive changes, such as anti-aliasing,
                // immediately.
                QualitySettings.SetQualityLevel(i,true);
            }
        }
    }

    public void DEBUG_SetQualitySettingDefault()
    {
        SetUnityQualitySetting("Android_Default");
    }

    public void DEBUG_SetQualitySettingLow()
    {
        SetUnityQualitySetting("Android_Low");
    }
    
    /// <summary>
    /// VERYLOW caps Shader.globalMaximumLOD at 200 and LOW caps it at 400; subshaders with a higher
    /// LOD value are skipped.
    /// </summary>
    private void SetCoreShaderQuality(CoreShadersQuality shaderQuality)
    {
        switch(shaderQuality)
        {
			case CoreShadersQuality.VERYLOW:
				Shader.globalMaximumLOD = 200;
				break;
			case CoreShadersQuality.LOW:
                Shader.globalMaximumLOD = 400;
				break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shrinks the resolution in steps that keep the aspect ratio, then settles on the last stepped
    /// size that was still above the target pixel count.
    /// </summary>
    private void AdjustResolution(float pixelSavings)
    {
        pixelSavings = Mathf.Clamp(pixelSavings, 0f, 0.5f);

        // Current pixel count
        int nominalPixelCount = Screen.width * Screen.height;
        
        // After substraction we will get the optimal number of pixel we need to render
        int potentialPixelNumber = Mathf.Clamp(Mathf.CeilToInt(nominalPixelCount * (1 - pixelSavings)), 0, nominalPixelCount);
        
        // These values decrease resolution width and height
        int resWidth = Screen.width;
        int resHeight = Screen.height;

        if (nominalPixelCount != potentialPixelNumber)
        {
            // Check if they can denominated by 2
            int resWidthAddValue = Screen.width;
            int resHeightAddValue = Screen.height;
            // Halving both sides while both are even finds the step size; 1920x1080 gives steps of
            // 240x135. If either side is odd, the step is the whole screen, so stepping reaches
            // 0x0 and adding one step back restores the original size.
            while (resWidthAddValue % 2 == 0 && resHeightAddValue % 2 == 0)
            {
                resWidthAddValue /= 2;
                resHeightAddValue /= 2;
            }

            // Example with savings of 0.25 on 1920x1080: the target is 1555200 pixels; stepping
            // gives 1680x945 (1587600, still above) and then 1440x810 (1166400), where the loop
            // ends.
            while (resWidth * resHeight > potentialPixelNumber)
            {
                resWidth -= resWidthAddValue;
                resHeight -= resHeightAddValue;
            }

            // Prsting to the right number of pixel this adds to the performance but we want to see a good-looking overlay!
            resWidth += resWidthAddValue;
            resHeight += resHeightAddValue;
        }

        // Applied fullscreen with a preferred refresh rate of 60, even when no savings apply.
        Screen.SetResolution(resWidth, resHeight, true, 60);
    }

    /// <summary>
    /// Looks up the current level's name, so true means the active level's name contains the text.
    /// </summary>
    private bool AlreadyInQuality(string quality)
    {
        string[] array = QualitySettings.names;
		int level = QualitySettings.GetQualityLevel();

		if (array[level].Contains(quality))
		{
			return true;
		}

		return false;
    }
    #endregion
}
