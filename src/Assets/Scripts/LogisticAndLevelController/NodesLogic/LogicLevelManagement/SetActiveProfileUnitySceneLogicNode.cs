/*
 * Sets the Unity scene of the current profile to LevelName through ProfileManager when the node
 * finishes. It branches on the result: S1 when SetCurrentProfileUnityScene returns true, and S2
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;


public class SetActiveProfileUnitySceneLogicNode : BaseGUILogicNode
{
    #region Properties

    #region Input

    public override bool SlotIn1 { get { return true; } }

    #endregion

    #region Output
    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

    /// <summary>
    /// The second output, used when ProfileManager rejects the scene name.
    /// </summary>
    [SerializeField]
    List<LogicTransition> _slotOut2 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut2 { get { return this._slotOut2; } }

    #region asset name
    [SerializeField]
    string _levelName = string.Empty;
    public string LevelName {
        get {
            return _levelName;
        }

        // A null assignment is ignored, so the name stays whatever was last set, starting from the
        // empty string.
        set {
            if (value == null)
                return;

            _levelName = value;
        }
    }
    #endregion
    #endregion
    #endregion

    #region Initialization

    #endregion

    #region Public methods    
    public override string GetHelpString()
    {
        return "Description: Nastavi v current profile UnityScene." +
                "\n\nParams: Meno Unity Sceny." +
            "\n\nIn: Iba I1" +
            "\n\nOut: O1 uspech inak O2" +
            "\n\nDuration: 0" +
            "\n\n";
    }
    /// <summary>
    /// Runs the base finish, then turns ProfileManager's boolean result into the output slot: true
    /// gives S1 and false gives S2.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        if (ProfileManager.Instance.SetCurrentProfileUnityScene(LevelName))
            return NodeSlotEnum.S1;
        else
            return NodeSlotEnum.S2;
    }
    /// <summary>
    /// Both transition lists are shared with the copy by reference; the scene name is copied as
    /// well.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        SetActiveProfileUnitySceneLogicNode newInstance = SetActiveProfileUnitySceneLogicNode.CreateInstance<SetActiveProfileUnitySceneLogicNode>();
        newInstance._slotOut1 = SlotOut1;
        newInstance._slotOut2 = SlotOut2;
        newInstance._levelName = LevelName;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
    }
    #endregion
}
