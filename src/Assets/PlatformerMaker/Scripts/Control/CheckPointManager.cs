/*
 * Turns progress changes into save requests: it subscribes to the progress value graph's
 * ValueNodeChanged in Start and unsubscribes in OnDestroy. In play mode, each changed
 * ProgressValueNode is logged as a debug report with its value and the current stage name, and the
 * SaveGame event is raised if that node is a checkpoint.
 */
using UnityEngine;

public class CheckPointManager : MonoSingleton<CheckPointManager>
{
    public delegate void SaveGameEventHandler();
    public event SaveGameEventHandler SaveGame;

    [SerializeField]
    private ValueGraph _valueProgressGraph;

    #region Properties

    public ValueGraph ValueProgressGraph
    {
        get
        {
            return _valueProgressGraph;
        }
        set
        {
            _valueProgressGraph = value;
        }
    }

    #endregion

    #region Unity

    public override void Start()
    {
        // ValueProgressGraph must be assigned before Start, otherwise subscribing throws.
        ValueProgressGraph.ValueNodeChanged += _checkCheckpoint;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        ValueProgressGraph.ValueNodeChanged -= _checkCheckpoint;
    }

    private void _checkCheckpoint(ValueNode valNode)
    {
        if (Application.isPlaying)
        {
            if (valNode is ProgressValueNode)
            {
                ProgressValueNode pVal = valNode as ProgressValueNode;

                // Stays empty when any link in the stage lookup is missing, so the log message can
                // still be built without a current stage.
                string stageName = string.Empty;
                if (MonoSingleton<StageManager>.Instance.CurrentStageControl != null)
                {
                    if (MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage != null)
                    {
                        if (MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.StageName != null)
                        {
                            stageName = MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.StageName;
                        }
                    }
                }

                string message = "Value node name: " + valNode.NodeName + " value: " + valNode.Value + " stage: " + stageName;

                Logging.LogBugReport(message, LoggingTagsEnum.PROGRESSNODE, LoggingPriorityEnum.DEBUG);

                if (pVal.IsCheckPoint && SaveGame != null)
                {
                    SaveGame();
                }
            }
        }
    }

    #endregion
}
