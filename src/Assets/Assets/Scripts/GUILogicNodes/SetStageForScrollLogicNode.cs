/*
 * Moves to the stage named by NewStageObjectID while keeping the player's current view. Before
 * asking StageManager for the transition, it overwrites the target stage's camera constraints and
 * camera info with the CameraManager's current angles, distance and camera type. Both angle ranges
 * collapse to a single value, which fixes the camera in place on the new stage. On success it
 * plays the optional zoom sound and returns S1. It returns S2 when the ID is null, when the lookup
 * yields no StageControl, or when SetNewStage refuses.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// node zavola set stage nasledovne scroller v kazdom frame si stage vypyta a scroll sa zosynchronizuje s stagom aj hracovou kamerou
/// </summary>
public class SetStageForScrollLogicNode : BaseGUILogicNode
{
    /// <summary>
    /// Selects which StageManager audio item plays after a successful transition; None plays
    /// nothing. This nested type is separate from the same-named enum in SetStageLogicNode.
    /// </summary>
    public enum StageSetSoundEffectType
    {
        None,ZoomIn,ZoomOut
    }
    #region FLAGS

    #endregion

    #region EDITOR_CONST_V

    /// <summary>
    /// ID of the target stage's control component, resolved through
    /// ComponentsManager.TryGetIDComponent when the node finishes.
    /// </summary>
    [SerializeField]
    private ObjectID _newStageObjectID;
    [SerializeField]
    private StageSetSoundEffectType _stageSetSoundEffect;

    #endregion

    #region EDITOR_CONST_P
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    #endregion

    #region PROPERTIES
    public ObjectID NewStageObjectID
    {
        get { return _newStageObjectID; }
        set { _newStageObjectID = value; }
    }


    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    public override List<LogicTransition> SlotOut2
    {
        get { return _slotOut2; }
    }

    public StageSetSoundEffectType StageSetSoundEffect
    {
        get { return _stageSetSoundEffect; }
        set { _stageSetSoundEffect = value; }
    }

    #endregion

    #region BASE_METHODS
    public override string GetHelpString()
    {
        return
        "Description: Pokusi sa prejst na specifikovanu Stage a zobrazi scroll. Respektuje stage graph musi existovat prechod z momentalne pozicie." +
        "\n\n" +
        "Params: IDcko stage controleru ktory reprezentuje stage do ktorej chem prejst." +
        "\n\n" +
        "In: Iba I1" +
        "\n\n" +
        "Out: 01-Prechod sa Podaril, O2-Prechod sa nepodaril" +
        "\n\n" +
        "Duration: 0." +
        "\n\n"
         ;
    }
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        
        //if(new IDcko nie je nastavene) out 2
        if (NewStageObjectID == null)
        {
            // With no ID set, the node fails before any lookup; base.NodeExecutionFinish has
            // already run.
            return NodeSlotEnum.S2;
        }
        //nacitanie stage controlera
        StageControl stageControlToSet = (MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(NewStageObjectID) as StageControl);
        
        //if(nenajdeny) out 2
        if (stageControlToSet == null)
        {
            // The 'as' cast gives null both when no component has this ID and when the component
            // is not a StageControl; both cases exit through S2.
            return NodeSlotEnum.S2;
        }
        // Each range is first opened to 0..360 and then overwritten. The net effect is min = max =
        // default = current horizontal angle: a camera at 45 ends with the range 45..45 and a
        // default of 45.
        stageControlToSet.ControledStage.CameraConstraint.AngleHorizontalMin = 0;
        stageControlToSet.ControledStage.CameraConstraint.AngleHorizontalMax = 360;
        stageControlToSet.ControledStage.CameraConstraint.AngleHorizontalMin = MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
        stageControlToSet.ControledStage.CameraConstraint.AngleHorizontalMax = MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
        stageControlToSet.ControledStage.CameraConstraint.HorizontalDefault = MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
        // Same pattern for the vertical axis: the final range and default all equal the current
        // vertical angle.
        stageControlToSet.ControledStage.CameraConstraint.AngleVerticalMin = 0;
        stageControlToSet.ControledStage.CameraConstraint.AngleVerticalMax = 360;
        stageControlToSet.ControledStage.CameraConstraint.AngleVerticalMin = MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
        stageControlToSet.ControledStage.CameraConstraint.AngleVerticalMax = MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
        stageControlToSet.ControledStage.CameraConstraint.VerticalDefault = MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
        // Both distance fields, including the one for lower aspect ratios, take the current camera
        // distance, so the view does not zoom on arrival.
        stageControlToSet.ControledStage.CameraInfo.CameraDistance = MonoSingleton<CameraManager>.Instance.CameraData.Distance;
        stageControlToSet.ControledStage.CameraInfo.CameraDistanceLowerAspectRatio = MonoSingleton<CameraManager>.Instance.CameraData.Distance;
        // These writes change the target stage's data before the transition is attempted, and
        // nothing here restores them if SetNewStage returns false.
        stageControlToSet.ControledStage.CameraInfo.CameraType = MonoSingleton<CameraManager>.Instance.CameraData.CameraType;
        bool transitionResult = MonoSingleton<StageManager>.Instance.SetNewStage(stageControlToSet, false, false, 0, 0);

        //if(prechod sa podaril) out 1
        if (transitionResult == true)
        {
            // The sound plays only after a successful transition; a failed one stays silent.
            switch (StageSetSoundEffect)
            {
                case StageSetSoundEffectType.ZoomIn:
                    MonoSingleton<AudioManager>.Instance.PlayAudioSound(MonoSingleton<StageManager>.Instance.ZoomInAudioItem);
                    break;
                case StageSetSoundEffectType.ZoomOut:
                    MonoSingleton<AudioManager>.Instance.PlayAudioSound(MonoSingleton<StageManager>.Instance.ZoomOutAudioItem);
                    break;
            }

            return NodeSlotEnum.S1;
        }


        // Reached only when StageManager refused the transition.
        return NodeSlotEnum.S2;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        SetStageForScrollLogicNode copyOfThis = ScriptableObject.CreateInstance<SetStageForScrollLogicNode>();
        // The copy references the original's transition lists rather than copying them.
        copyOfThis._slotOut1 = SlotOut1;
        copyOfThis._slotOut2 = SlotOut2;
        copyOfThis._newStageObjectID = NewStageObjectID;
        copyOfThis._stageSetSoundEffect = StageSetSoundEffect;
        copyOfThis.GameControllingFlags = GameControllingFlags;
        return copyOfThis;
    }


    #endregion
}
