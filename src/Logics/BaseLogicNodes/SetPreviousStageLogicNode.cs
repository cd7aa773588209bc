/*
 * Logic node that tells StageManager to return to the previous stage, then plays an optional zoom
 * sound chosen by StageSetSoundEffect. Everything happens in NodeExecutionFinish, and the node
 * always leaves through S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetPreviousStageLogicNode : BaseGUILogicNode
{

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    /// <summary>
    /// The setting uses the enum type nested in SetStageLogicNode.
    /// </summary>
    [SerializeField]
    private SetStageLogicNode.StageSetSoundEffectType _stageSetSoundEffect;

    public SetPreviousStageLogicNode() : base()
    {

    }

    public SetStageLogicNode.StageSetSoundEffectType StageSetSoundEffect
    {
        get
        {
            return _stageSetSoundEffect;
        }

        set
        {
            _stageSetSoundEffect = value;
        }
    }

    public override bool SlotIn1
    {
        get
        {
            return true;
        }
    }

    public override List<LogicTransition> SlotOut1
    {
        get
        {
            return _slotOut1;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Set previous stage." + "\n\n" +
               "Params: Stage control previous stage." + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: 01-Prechod" + "\n\n" +

               "Duration: 0." + "\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // The stage switch comes first, and the sound is played afterwards whatever the switch
        // did.
        MonoSingleton<StageManager>.Instance.SetPreviousStage();

        #region sound

        // ZoomIn and ZoomOut play the matching audio item held by StageManager, and any other
        // value plays nothing.
        switch (StageSetSoundEffect)
        {
            case SetStageLogicNode.StageSetSoundEffectType.ZoomIn:
                MonoSingleton<AudioManager>.Instance.PlayAudioSound(MonoSingleton<StageManager>.Instance.ZoomInAudioItem);
                break;
            case SetStageLogicNode.StageSetSoundEffectType.ZoomOut:
                MonoSingleton<AudioManager>.Instance.PlayAudioSound(MonoSingleton<StageManager>.Instance.ZoomOutAudioItem);
                break;
        }

        #endregion sound

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        SetPreviousStageLogicNode copy = ScriptableObject.CreateInstance<SetPreviousStageLogicNode>();
        // This reads the field directly rather than the property; either way, the copy shares this
        // node's transition list.
        copy._slotOut1 = this._slotOut1;
        copy._stageSetSoundEffect = StageSetSoundEffect;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }
}
