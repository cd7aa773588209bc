using UnityEngine;

/// <summary>
/// Class <c>CameraSecondary</c> is a helper camera used to render some objects separately from the main scene.
/// It can be turned on/off by the <c>CameraPrimary</c>.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraSecondary : CameraBase
{
    // OnStart DEFAULT - the camera is disabled on start
    // Some cameras like the one that looks after SpecialObjects will be disabled on start
    // Others may be enabled on start
    public bool DeactivateOnStart = true;

    /// <summary>
    /// MonoBehavior function called when the script instance is being loaded. Overrided to checks if the camera should be
    /// deactivated. Deactivateing gameobjects turns off ALL its components by default. This cannot be done with just 
    /// the base class - we only need to disable the Camera not the whole gameobject, therefore the extra functionality
    /// is required 
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        
        // Deactivate is desired on start
        if (DeactivateOnStart)
        {
            // Only the Camera component is switched off. The GameObject stays active, so this
            // script keeps receiving its callbacks.
            CameraComponent.enabled = false;
        }
    }


}
