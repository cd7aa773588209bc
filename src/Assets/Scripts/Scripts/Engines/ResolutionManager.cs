/*
 * Records the screen's aspect ratio at initialisation and gives the screen size in landscape
 * terms: ScreenWidthSpecial is the longer side and ScreenHeightSpecial the shorter, so a 1080x1920
 * portrait screen reports 1920 and 1080.
 */
using UnityEngine;

public class ResolutionManager : MonoSingleton<ResolutionManager>
{
    public float aspectRatio;
    
    public const float minimumAspectRation = 1.55f;
    
    public override void Init()
    {
		base.Init();
        aspectRatio = (float)Screen.width / (float)Screen.height;
    }

    public int ScreenWidthSpecial
    {
        get
        {
            if (Screen.width >= Screen.height)
                return Screen.width;

            return Screen.height;
        }
    }

    public int ScreenHeightSpecial
    {
        get
        {
            if (Screen.width >= Screen.height)
                return Screen.height;

            return Screen.width;
        }
    }
}
