/*
 * Animates one named color property on a Material asset over ChangeDuration seconds, writing to
 * the asset itself so every renderer using that material shows the change. NodeExecutionStart
 * records the current color as the origin. Each NodeExecutionUpdate blends from that origin toward
 * FinalParamValue scaled by FinalIntensity, following ModificationCurve. NodeExecutionFinish
 * writes the curve's end value and leaves through S1. Start must run before update and finish,
 * because both of them blend from the color it captured.
 */
using UnityEngine;
using System.Collections.Generic;
public class MaterialAssetColorParamLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private Material _materialAsset;
    [SerializeField]
    private float _changeDuration = 0f;
    [SerializeField]
    private string _colorParamName = string.Empty;
    [SerializeField]
    private Color _finalParamValue = Color.white;
    [SerializeField]
    private float _finalIntensity = 1.0f;

    [SerializeField]
    private AnimationCurve _modificationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Color read from the asset at start, and the fixed origin of every blend in this run.
    /// </summary>
    private Color StartParamValue;
    /// <summary>
    /// Running sum of the deltaTime values passed to NodeExecutionUpdate, divided by ChangeDuration
    /// to give progress.
    /// </summary>
    private float ElapsedTime = 0.0f;

    public float FinalIntensity
    {
        get { return _finalIntensity; }
        // Negative values are clamped to zero, so the target color can be darkened to black but
        // never negated.
        set { _finalIntensity = Mathf.Max(0.0f, value); }
    }

    public string ColorParamName
    {
        get { return _colorParamName; }
        set { _colorParamName = value; }
    }

    public Material MaterialAsset
    {
        get { return _materialAsset; }
        set { _materialAsset = value; }
    }

    public float ChangeDuration
    {
        get { return _changeDuration; }
        // Clamped to zero or more. Zero makes NodeExecutionUpdate do nothing, so only
        // NodeExecutionFinish sets the color.
        set { _changeDuration = Mathf.Max(0.0f, value); }
    }

    public AnimationCurve ModificationCurve
    {
        get { return _modificationCurve; }
        set { _modificationCurve = value; }
    }

    public Color FinalParamValue
    {
        get { return _finalParamValue; }
        set { _finalParamValue = value; }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    /// <summary>
    /// Reports ChangeDuration as this node's running time.
    /// </summary>
    public override float NodeDuration
    {
        get
        {
            return _changeDuration;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Over time meni renderer color parameter na material assete.\n\n" +
                        "Params:\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Vzdy O1\n\n" +
                "Duration: <Ako je danne v parametri duration>\n\n";
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);
        // Captures the color before any update runs, so a later blend starts from what the asset
        // held at this moment.
        StartParamValue = _materialAsset.GetColor(ColorParamName);
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        // Returning on zero avoids dividing by zero below; the finish step then applies the end
        // color in one go.
        if (ChangeDuration == 0.0f)
            return;

        ElapsedTime += deltaTime;
        // Example: ChangeDuration 2 and ElapsedTime 0.5 give 0.25. The default linear curve maps
        // that to 0.25, so the color lies a quarter of the way from start to target. Clamp01 holds
        // progress at 1 once time passes the duration.
        float lerpVal = Mathf.Clamp01(ElapsedTime / ChangeDuration);

        // Multiplying a Color by a float scales all four channels, alpha included, so white with
        // intensity 2 targets (2,2,2,2). Color.Lerp clamps its t to 0..1, so curve values outside
        // that range are capped.
        _materialAsset.SetColor(ColorParamName, Color.Lerp(StartParamValue, FinalParamValue * FinalIntensity, ModificationCurve.Evaluate(lerpVal)));
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // The curve is evaluated at 1 rather than using the target directly. A curve ending below
        // 1 therefore leaves the color short of the target; the default linear curve reaches it
        // exactly.
        _materialAsset.SetColor(ColorParamName, Color.Lerp(StartParamValue, FinalParamValue * FinalIntensity, ModificationCurve.Evaluate(1.0f)));

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // The copy takes the same list and curve objects by reference, since both are classes, so
        // edits to either show in both nodes. Runtime fields such as ElapsedTime are not carried
        // over.
        MaterialAssetColorParamLogicNode to = ScriptableObject.CreateInstance<MaterialAssetColorParamLogicNode>();

        to._slotOut1 = SlotOut1;
        to._materialAsset = MaterialAsset;
        to._changeDuration = ChangeDuration;
        to._colorParamName = ColorParamName;
        to._modificationCurve = ModificationCurve;
        to._finalParamValue = FinalParamValue;
        to._finalIntensity = FinalIntensity;

        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
