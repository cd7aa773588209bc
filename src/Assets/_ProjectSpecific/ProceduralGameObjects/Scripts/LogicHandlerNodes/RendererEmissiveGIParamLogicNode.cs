/*
 * Animates the emission color of the Renderer found by an ObjectID, passing each blended color to
 * DynamicGI.SetEmissive instead of writing a material property. NodeExecutionStart resolves the
 * renderer and reads its material's _EmissionColor as the origin. NodeExecutionUpdate blends
 * toward FinalColor times FinalIntensity along ModificationCurve. NodeExecutionFinish sends the
 * curve's end value. A missing object or renderer leaves update and finish with nothing to do, and
 * the node still exits through S1.
 */
using UnityEngine;
using System.Collections.Generic;
public class RendererEmissiveGIParamLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ObjectID _rendererObject;
    [SerializeField]
    private Color _finalColor = Color.white;
    [SerializeField]
    private float _finalIntensity = 1.0f;
    [SerializeField]
    private float _changeDuration = 0f;
    [SerializeField]
    private AnimationCurve _modificationCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Origin of the blend. It stays at default(Color), all zeros, when the material has no
    /// _EmissionColor property.
    /// </summary>
    private Color StartEmissionColor;
    private float ElapsedTime = 0.0f;
    /// <summary>
    /// Renderer whose emission is driven; when it is null, update and finish skip their work.
    /// </summary>
    private Renderer CurrentRenderer;

    public Color FinalColor
    {
        get { return _finalColor; }
        set { _finalColor = value; }
    }

    public ObjectID RendererObject
    {
        get { return _rendererObject; }
        set { _rendererObject = value; }
    }

    public float ChangeDuration
    {
        get { return _changeDuration; }
        // Clamped to zero or more; zero skips updates and leaves the whole change to finish.
        set { _changeDuration = Mathf.Max(0.0f, value); }
    }

    public AnimationCurve ModificationCurve
    {
        get { return _modificationCurve; }
        set { _modificationCurve = value; }
    }

    public float FinalIntensity
    {
        get { return _finalIntensity; }
        // Clamped at zero, so the target can only scale FinalColor down to black or brighten it.
        set { _finalIntensity = Mathf.Max(0.0f, value); }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    public override float NodeDuration
    {
        get
        {
            return _changeDuration;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Over time meni emissive hodnotu na renderri. Spolupracuje s DynamicGI ! Ak by som menil color parameter emissive ako only color . tak by sa neprejavovala zmena v prostredi.\n\n" +
                "Params:\n\n" +
                "In: Iba I1\n\n" +
                "Out: Vzdy O1\n\n" +
        "Duration: <Ako je danne v parametri duration>\n\n";
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);
        // Looks up the scene object by ID; if it is absent, start returns without setting up a
        // renderer.
        var renderer = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(RendererObject);
        if (renderer == null)
            return;
        CurrentRenderer = renderer.GetComponent<Renderer>();

        if (CurrentRenderer == null)
            return;

        // Reading Renderer.material creates a per-renderer material instance; the property check
        // stops GetColor from being called for a name the shader lacks.
        if (CurrentRenderer.material.HasProperty("_EmissionColor"))
            StartEmissionColor = CurrentRenderer.material.GetColor("_EmissionColor");
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        // Returning on zero duration avoids dividing by zero in the progress calculation.
        if (ChangeDuration == 0.0f)
            return;

        if (CurrentRenderer == null)
            return;

        ElapsedTime += deltaTime;
        // Example: ChangeDuration 2 and ElapsedTime 1.5 give 0.75. A linear curve with a black
        // start and FinalColor white at intensity 2 then sends (1.5,1.5,1.5,1.5).
        float lerpVal = Mathf.Clamp01(ElapsedTime / ChangeDuration);

        // The emissive value goes to the realtime GI system for this renderer; the material's
        // _EmissionColor is not written here.
        DynamicGI.SetEmissive(CurrentRenderer, Color.Lerp(StartEmissionColor, FinalColor * FinalIntensity, ModificationCurve.Evaluate(lerpVal)));
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        if (CurrentRenderer == null)
            return NodeSlotEnum.S1;

        // Sends the end value once more, so a zero-duration node still applies the target in a
        // single step.
        DynamicGI.SetEmissive(CurrentRenderer, Color.Lerp(StartEmissionColor, FinalColor * FinalIntensity, ModificationCurve.Evaluate(1.0f)));

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // The copy shares the list and curve objects; StartEmissionColor and CurrentRenderer are
        // filled again on its own start.
        RendererEmissiveGIParamLogicNode to = ScriptableObject.CreateInstance<RendererEmissiveGIParamLogicNode>();

        to._slotOut1 = SlotOut1;
        to._rendererObject = RendererObject;
        to._changeDuration = ChangeDuration;
        to._finalColor = FinalColor;
        to._finalIntensity = FinalIntensity;
        to._modificationCurve = ModificationCurve;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
