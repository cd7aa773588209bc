/*
 * Feeds a shader this object's position through a small data texture, but only while the current
 * stage and the player's current power are both in the serialized lists. Power changes and stage
 * entries recompute a flag. While the flag is set, each frame clears the texture, writes x, y and
 * z into three pixels and uploads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputForLightAroundPointShader : MonoBehaviour
{
    [SerializeField]
    List<Stage> _availableInStages = new List<Stage>();
    public List<Stage> AvailableInStages
    {
        get { return _availableInStages; }
        set { _availableInStages = value; }
    }

    [SerializeField]
    List<PlayerPowersEnum> _availableInPowers = new List<PlayerPowersEnum>();
    public List<PlayerPowersEnum> AvailableInPowers
    {
        get { return _availableInPowers; }
        set { _availableInPowers = value; }
    }


    /// <summary>
    /// Texture that receives the position data; Update does nothing while it is null.
    /// </summary>
    public Texture2D dataTexture;
    /// <summary>
    /// Starts false, so nothing is written until a power change or stage entry arrives and both
    /// lists match.
    /// </summary>
    bool UpdateFlag = false;

    void Awake()
    {
        PlayerPowersManager.Instance.PlayerPowerChanged += Instance_PlayerPowerChanged;
    }

    void Start()
    {
        StageManager.Instance.NewStageEnter += Instance_NewStageEnter;
    }

    void Instance_PlayerPowerChanged(PlayerPowersEnum newPower)
    {
        RefreshUpdateFlag();
    }

    void Instance_NewStageEnter(Stage oldStage, Stage stage)
    {
        RefreshUpdateFlag();
    }

    private void RefreshUpdateFlag()
    {
        // With no current stage control or stage, the flag keeps its previous value. Example: the
        // stage is listed but the current power is not, which gives false, so Update stops and the
        // texture keeps the last written pixels.
        if (StageManager.Instance.CurrentStageControl == null)
            return;

        if (StageManager.Instance.CurrentStageControl.ControledStage == null)
            return;

        UpdateFlag = IsStageInMyList(StageManager.Instance.CurrentStageControl.ControledStage) &&
            IsPowerInMyList(PlayerPowersManager.Instance.CurrentPower);
    }

    bool IsPowerInMyList(PlayerPowersEnum power)
    {
        for (int i = 0; i < AvailableInPowers.Count; i++)
        {
            if (AvailableInPowers[i] == power)
                return true;
        }

        return false;
    }

    bool IsStageInMyList(Stage checkedStage)
    {
        if (checkedStage == null)
            return false;

        for (int i = 0; i < AvailableInStages.Count; i++)
        {
            // Null entries in the inspector list are skipped.
            if (AvailableInStages[i] == null)
                continue;

            if (AvailableInStages[i] == checkedStage)
                return true;
        }

        return false;
    }

    void Update()
    {
        if (dataTexture == null)
            return;

        if (!UpdateFlag)
            return;

        PlayerPowersManager.Instance.ClearDataTexture4x4(dataTexture);
        // Each coordinate goes with the bounds -25 and 25 through TransformValueTo01 and then
        // through EncodeFloatRGBA before being stored in pixels (0,0), (0,1) and (0,2).
        dataTexture.SetPixel(0, 0, HelperFunctions.EncodeFloatRGBA(HelperFunctions.TransformValueTo01(this.transform.position.x, -25, 25)));
        dataTexture.SetPixel(0, 1, HelperFunctions.EncodeFloatRGBA(HelperFunctions.TransformValueTo01(this.transform.position.y, -25, 25)));
        dataTexture.SetPixel(0, 2, HelperFunctions.EncodeFloatRGBA(HelperFunctions.TransformValueTo01(this.transform.position.z, -25, 25)));

        // Apply uploads the changes to the GPU; SetPixel alone only changes the CPU copy.
        dataTexture.Apply();
    }

}
