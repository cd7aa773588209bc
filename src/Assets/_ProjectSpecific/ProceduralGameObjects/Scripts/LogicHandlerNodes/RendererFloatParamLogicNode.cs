/*
 * Animates a named float property on the Renderer found by an ObjectID, over ChangeDuration
 * seconds. NodeExecutionStart resolves the renderer through ComponentsManager, checks that the
 * chosen material has the property, and records its current value. NodeExecutionUpdate
 * interpolates toward FinalParamValue along ModificationCurve. NodeExecutionFinish writes the
 * curve's end value. CurrentRenderer links the three steps: when start cannot find a renderer with
 * the property, the later steps do nothing, and the node still exits through S1.
 */
using UnityEngine;
using System.Collections.Generic;
public class RendererFloatParamLogicNode : BaseGUILogicNode {
    [SerializeField]
    private ObjectID _rendererObject;
    [SerializeField]
    private string _floatParamName = string.Empty;
    /// <summary>
    /// Target value, used as given with no intensity factor or clamping.
    /// </summary>
    [SerializeField]
    private float _finalParamValue = 1.0f;
    [SerializeField]
    private float _changeDuration = 0f;
    [SerializeField]
    private AnimationCurve _modificationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    /// <summary>
    /// Chooses between Renderer.sharedMaterial, where the change reaches every renderer using it,
    /// and Renderer.material, a per-renderer instance Unity creates on first access.
    /// </summary>
    [SerializeField]
    private bool _useSharedMaterial;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Property value read at start; the fixed origin of every interpolation in this run.
    /// </summary>
    private float StartParamValue;
    private float ElapsedTime = 0.0f;
    /// <summary>
    /// Null when the lookup failed or the property is missing; update and finish check it first.
    /// </summary>
    private Renderer CurrentRenderer;

    public bool UseSharedMaterial {
        get { return _useSharedMaterial;}
        set { _useSharedMaterial = value;}
    }

    public string FloatParamName {
        get { return _floatParamName;}
        set { _floatParamName = value;}
    }

    public ObjectID RendererObject {
        get { return _rendererObject;}
        set { _rendererObject = value;}
    }

    public float ChangeDuration {
        get { return _changeDuration;}
        // Clamped to zero or more. Zero means no updates are applied and finish sets the final
        // value directly.
        set { _changeDuration = Mathf.Max(0.0f,value);}
    }

    public AnimationCurve ModificationCurve {
        get { return _modificationCurve;}
        set { _modificationCurve = value;}
    }

    public float FinalParamValue {
        get { return _finalParamValue;}
        set { _finalParamValue = value;}
    }

    public override bool SlotIn1 {
        get { return true;}
    }

    public override List<LogicTransition> SlotOut1 {
        get { return _slotOut1;}
    }

    public override float NodeDuration {
        get {
            return _changeDuration;
        }
    }

    public override string GetHelpString() {
        return "Description: Over time meni renderer float parameter.\n\n" +
                        "Params:\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Vzdy O1\n\n" +
                "Duration: <Ako je danne v parametri duration>\n\n";
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic) {
        base.NodeExecutionStart(timeStart,signalINFlags, logic);
        // Resolves the ObjectID to a scene component. A missing object ends start before any
        // renderer is set up.
        var renderer = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(RendererObject);
        if(renderer == null)
            return;
        CurrentRenderer = renderer.GetComponent<Renderer>();

        if(CurrentRenderer == null)
            return;

        // The start value is read from the same material that later writes target, so the
        // interpolation begins where that material actually was.
        if(UseSharedMaterial) {
            if(!CurrentRenderer.sharedMaterial.HasProperty(FloatParamName)) {
                // Clearing the renderer turns the rest of the run into a no-op instead of writing
                // a property the shader lacks.
                CurrentRenderer = null;
                return;
            } else {
                StartParamValue = CurrentRenderer.sharedMaterial.GetFloat(FloatParamName);

            }
        }
        else {
            if(!CurrentRenderer.material.HasProperty(FloatParamName)) {
                CurrentRenderer = null;
                return;

            } else {
                // Accessing Renderer.material here creates the per-renderer instance before the
                // first write.
                StartParamValue = CurrentRenderer.material.GetFloat(FloatParamName);

            }
        }
    }

    public override void NodeExecutionUpdate(float deltaTime) {
        // Zero duration returns before dividing by ChangeDuration below.
        if(ChangeDuration == 0.0f) 
            return;

        if(CurrentRenderer == null)
            return;

        ElapsedTime += deltaTime;
        // Example: StartParamValue 0, FinalParamValue 10, ChangeDuration 4 and ElapsedTime 1 give
        // progress 0.25. The linear curve keeps 0.25, so the property becomes 2.5. Mathf.Lerp
        // clamps t to 0..1, so curve overshoot is capped.
        float lerpVal = Mathf.Clamp01(ElapsedTime/ChangeDuration);

        if(UseSharedMaterial)
            CurrentRenderer.sharedMaterial.SetFloat(FloatParamName, Mathf.Lerp(StartParamValue, FinalParamValue, ModificationCurve.Evaluate(lerpVal)));
        else
            CurrentRenderer.material.SetFloat(FloatParamName, Mathf.Lerp(StartParamValue, FinalParamValue, ModificationCurve.Evaluate(lerpVal)));

    }

    public override NodeSlotEnum NodeExecutionFinish() {
        base.NodeExecutionFinish();
        // No usable renderer still yields S1, so downstream transitions run.
        if(CurrentRenderer == null)
            return NodeSlotEnum.S1;

        // The curve is evaluated at 1, so the final value depends on the curve's end. The default
        // linear curve gives exactly FinalParamValue.
        if(UseSharedMaterial)
            CurrentRenderer.sharedMaterial.SetFloat(FloatParamName, Mathf.Lerp(StartParamValue, FinalParamValue, ModificationCurve.Evaluate(1.0f)));
        else
            CurrentRenderer.material.SetFloat(FloatParamName, Mathf.Lerp(StartParamValue, FinalParamValue, ModificationCurve.Evaluate(1.0f)));

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode() {
        // The copy shares the transition list and curve objects by reference; runtime fields are
        // not copied.
        RendererFloatParamLogicNode to = ScriptableObject.CreateInstance<RendererFloatParamLogicNode>();

        to._slotOut1 = SlotOut1;
        to._rendererObject = RendererObject;
        to._changeDuration = ChangeDuration;
        to._floatParamName = FloatParamName;
        to._modificationCurve = ModificationCurve;
        to._finalParamValue = FinalParamValue;
        to._useSharedMaterial = UseSharedMaterial;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
