/*
 * Applies a camera image effect that blends the scene with a half-resolution blurred copy through
 * one shader material, choosing the shader pass by which of depth of field and bloom are active.
 * Awake caches shader property IDs and the camera, OnEnable builds the material, and Start pushes
 * the focus distance and invert keyword as shader globals. Each frame OnRenderImage blurs the
 * source in two separable passes, sets the blur texture and parameters, and blits through the
 * chosen pass. Update eases bloomIntensity and the DOF width and offset toward targets set by the
 * two setValues methods, over a duration shaped by an AnimationCurve.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class TheHousePostEffect : MonoBehaviour
{
    Camera _CameraRef;

    [SerializeField] public Shader theHousePostShader;
    private Material theHousePostMaterial;
    public bool visualizeDOF;
    public bool DOFInvert;
    /// <summary>
    /// EffectSupported reflects platform image-effect support and SHADERSupported reflects the
    /// shader; CheckSupport recomputes both and disables the component when either is false.
    /// </summary>
    bool EffectSupported = false;
    bool SHADERSupported = false;

    [SerializeField] public float maxBlurSpread = 1.75f;
    /// <summary>
    /// Half-resolution temporary target that OnRenderImage takes and releases within the same
    /// frame.
    /// </summary>
    RenderTexture blurredScene;

    [Range(0.0f, 20f)]
    public float DOFWidth = 1f;
    [Range(0.0f, 20f)]
    public float DOFOffset;

    [HeaderAttribute("Nastavene pri starte DOFdistance a Invert")]
    [Range(0.1f, 100f)]
    public float DOFDistance = 20f;

    #region ShaderParameters
    int IDBlured, IDBloomIntensity, IDOffsets, IDDOFWidth, IDDOFOffset;
    /// <summary>
    /// Mirrors the global PPE_ON keyword so OnRenderImage calls EnableKeyword or DisableKeyword
    /// only when the state changes.
    /// </summary>
    bool ShaderKeyWordPPE_ON = false;
    #endregion

    #region DOFDependensies
    void Update()
    {
        // Runs while a bloom tween is set; the <= test lets one more frame run after elapsed
        // reaches duration, and the clamp pins the phase at 1 so the final value is hit exactly.
        // Example: duration 2, elapsed 1 and a linear curve give phase 0.5 and an intensity
        // halfway between start and final.
        if ((DurationBloom > 0) && ElapsedTimeBloom <= DurationBloom)
        {
            ElapsedTimeBloom += Time.deltaTime;
            float phase = Mathf.Clamp01(ElapsedTimeBloom / DurationBloom);
            phase = PhaseCurveBloom.Evaluate(phase);
            bloomIntensity = Mathf.Lerp(StartBloomIntensity, FinalBloomIntensity, phase);
        }

        // Same easing for depth of field, moving width and offset together on one phase.
        if ((DurationDOF > 0) && ElapsedTimeDOF <= DurationDOF)
        {
            ElapsedTimeDOF += Time.deltaTime;
            float phase = Mathf.Clamp01(ElapsedTimeDOF / DurationDOF);
            phase = PhaseCurveDOF.Evaluate(phase);
            DOFWidth = Mathf.Lerp(StartDOFWidth, FinalDOFWidth, phase);
            DOFOffset = Mathf.Lerp(StartDOFOffset, FinalDOFOffset, phase);
        }
    }
    #endregion

    #region BloomDependensies
    [SerializeField]
    [Range(0.0f, 250f)]
    public float preferedBloomIntensity = 0.5f;
    /// <summary>
    /// Aspect ratio that shrinks the horizontal blur offset; OnRenderImage overwrites it from the
    /// source size before each Blur.
    /// </summary>
    float widthOverHeight = 1.25f;
    /// <summary>
    /// Scale that turns the blur spread into texture-coordinate offsets: a spread of 1.75 gives
    /// 1.75/512, about 0.0034.
    /// </summary>
    float oneOverBaseSize = 1.0f / 512.0f;

    [SerializeField]
    [Range(0.0f, 250f)]
    public float bloomIntensity = 0.5f;
    public bool UseDOF = true;
    public bool UseBLOOM = true;

    // Coroutine info.
     float ElapsedTimeBloom = 0;
     float _durationBloom = 0;
     float startBloomIntensity = 0;
     float finalBloomIntensity = 0;
    /// <summary>
    /// Negative durations are clamped to 0, which makes Update skip easing.
    /// </summary>
    public float DurationBloom { get { return _durationBloom; } set { _durationBloom = Mathf.Max(0.0f, value); } }
    public float StartBloomIntensity { get { return startBloomIntensity; } set { startBloomIntensity = value; } }
    public float FinalBloomIntensity { get { return finalBloomIntensity; } set { finalBloomIntensity = value; } }

    // Phase curve.
    AnimationCurve _phaseCurveBloom = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve PhaseCurveBloom { get { return _phaseCurveBloom; } set { _phaseCurveBloom = value; } }

    AnimationCurve _phaseCurveDOF = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve PhaseCurveDOF { get { return _phaseCurveDOF; } set { _phaseCurveDOF = value; } }

    // Coroutine info.
    float ElapsedTimeDOF = 0;
    float _durationDOF = 0;
    float StartDOFWidth = 0;
    float FinalDOFWidth = 0;
    float StartDOFOffset = 0;
    float FinalDOFOffset = 0;
    public float DurationDOF { get { return _durationDOF; } set { _durationDOF = Mathf.Max(0.0f, value); } }

    /// <summary>
    /// Separable blur: pass 2 runs once with a vertical offset into a temporary the size of the
    /// target, then again with a horizontal offset into the target. The horizontal offset is
    /// divided by the aspect ratio, so at 1920x1080 with spread 1.75 the offsets are about 0.0034
    /// vertically and 0.0019 horizontally.
    /// </summary>
    void Blur(RenderTexture from, RenderTexture to, float spread)
    {

        RenderTexture tmp = RenderTexture.GetTemporary(to.width, to.height);
        theHousePostMaterial.SetVector(IDOffsets, new Vector4(0.0f, spread * oneOverBaseSize, 0.0f, 0.0f));
        
        Graphics.Blit(from, tmp, theHousePostMaterial, 2);
        theHousePostMaterial.SetVector(IDOffsets, new Vector4(spread / widthOverHeight * oneOverBaseSize, 0.0f, 0.0f, 0.0f));
        Graphics.Blit(tmp, to, theHousePostMaterial, 2);
        // Returns the pooled temporary so later frames can reuse it.
        RenderTexture.ReleaseTemporary(tmp);
    }
    #endregion

    #region HELPERS
    public void Awake()
    {
        // IDs are resolved once so per-frame material calls avoid string lookups; they must exist
        // before the first OnRenderImage.
        IDBlured = Shader.PropertyToID("_Blured");
        IDBloomIntensity = Shader.PropertyToID("_BloomIntensity");
        IDOffsets = Shader.PropertyToID("offsets");
        IDDOFWidth = Shader.PropertyToID("_DOFWidth");
        IDDOFOffset = Shader.PropertyToID("_DOFOffset");

        _CameraRef = GetComponent<Camera>();
        CheckSupport();
    }

    public void OnEnable()
    {
        CheckSupport();
        // The material is created only when the shader is present and supported; otherwise it
        // stays null and OnRenderImage falls back to a plain copy.
        if (SHADERSupported)
        {
            theHousePostMaterial = new Material(theHousePostShader);
            theHousePostMaterial.hideFlags = HideFlags.DontSave;
        }
    }

    public void Start()
    {
        CheckSupport();
        // visualizeDOF is forced off at start, and DOFDistance and DOFInvert reach the shader only
        // here, so editing those fields afterwards has no effect.
        visualizeDOF = false;
        Shader.SetGlobalFloat("DOFDistance", DOFDistance);
        if (DOFInvert)
        {
            Shader.EnableKeyword("DOFInvert");
        }
        else
        {
            Shader.DisableKeyword("DOFInvert");
        }

    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {

        // Without support or a material the frame is copied unchanged.
        if (!EffectSupported || theHousePostMaterial == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        
        // The blur target is half the source size with integer division, e.g. 1921x1080 gives
        // 960x540.
        int divider = 2;

        widthOverHeight = (1.0f * source.width) / (1.0f * source.height);
        
        oneOverBaseSize = 1.0f / 512.0f;
        // Both DOFWidth and DOFOffset must be nonzero for depth of field; either at zero turns it
        // off.
        bool depthOfFieldActive = (UseDOF && DOFWidth != 0 && DOFOffset != 0);
        bool BloomActive = (bloomIntensity != 0 && UseBLOOM);
        // Pass choice: both effects use pass 0, DOF alone pass 3 and bloom alone pass 4, while
        // visualizeDOF swaps the DOF passes for pass 1.
        if (depthOfFieldActive && BloomActive)
        {
            // The keyword is global, so it switches PPE_ON for every shader that checks it, not
            // only this material.
            if (!ShaderKeyWordPPE_ON)
            {
                Shader.EnableKeyword("PPE_ON");
                ShaderKeyWordPPE_ON = true;
            }
            blurredScene = RenderTexture.GetTemporary(source.width / divider, source.height / divider, 0);
            blurredScene.filterMode = FilterMode.Bilinear;
            Blur(source, blurredScene, maxBlurSpread);
            theHousePostMaterial.SetTexture(IDBlured, blurredScene);
            theHousePostMaterial.SetFloat(IDBloomIntensity, bloomIntensity);
            theHousePostMaterial.SetFloat(IDDOFWidth, DOFWidth);
            theHousePostMaterial.SetFloat(IDDOFOffset, DOFOffset);
            Graphics.Blit(source, destination, theHousePostMaterial, visualizeDOF == true ? 1 : 0);
            if (blurredScene)
            {
                RenderTexture.ReleaseTemporary(blurredScene);
            }
        }
        else if (depthOfFieldActive)
        {
            if (!ShaderKeyWordPPE_ON)
            {
                Shader.EnableKeyword("PPE_ON");
                ShaderKeyWordPPE_ON = true;
            }
            blurredScene = RenderTexture.GetTemporary(source.width / divider, source.height / divider, 0);
            blurredScene.filterMode = FilterMode.Bilinear;
            Blur(source, blurredScene, maxBlurSpread);
            theHousePostMaterial.SetTexture(IDBlured, blurredScene);
            theHousePostMaterial.SetFloat(IDDOFWidth, DOFWidth);
            theHousePostMaterial.SetFloat(IDDOFOffset, DOFOffset);
            Graphics.Blit(source, destination, theHousePostMaterial, visualizeDOF == true ? 1 : 3);
            if (blurredScene)
            {
                RenderTexture.ReleaseTemporary(blurredScene);
            }
        }
        else if (BloomActive)
        {
            if (!ShaderKeyWordPPE_ON)
            {
                Shader.EnableKeyword("PPE_ON");
                ShaderKeyWordPPE_ON = true;
            }
            blurredScene = RenderTexture.GetTemporary(source.width / divider, source.height / divider, 0);
            blurredScene.filterMode = FilterMode.Bilinear;
            Blur(source, blurredScene, maxBlurSpread);
            theHousePostMaterial.SetTexture(IDBlured, blurredScene);
            theHousePostMaterial.SetFloat(IDBloomIntensity, bloomIntensity);
            // The bloom-only path ignores visualizeDOF.
            Graphics.Blit(source, destination, theHousePostMaterial, 4);
            if (blurredScene)
            {
                RenderTexture.ReleaseTemporary(blurredScene);
            }
        }
        else
        {
            // With neither effect active the global keyword is dropped and the image is copied
            // unchanged.
            if (ShaderKeyWordPPE_ON)
            {
                Shader.DisableKeyword("PPE_ON");
                ShaderKeyWordPPE_ON = false;
            }
            Graphics.Blit(source, destination);
        }
    }
    //-------------------------------------------NODE BLOOM POST PROCESS EFFECT----------------------------------------------
    public void setValuesForPostProcessEfectBloom(AnimationCurve nodeCurve, float nodeDuration, float nodeIntensity)
    {
        // Restarts the bloom tween from the current intensity, so a call made mid-tween continues
        // from wherever the value is.
        ElapsedTimeBloom = 0;
        PhaseCurveBloom = nodeCurve;
        DurationBloom = nodeDuration;
        FinalBloomIntensity = nodeIntensity;
        StartBloomIntensity = bloomIntensity;
        // A zero duration applies the target at once, since Update does no easing while
        // DurationBloom is 0.
        if (nodeDuration == 0)
        {
            bloomIntensity = nodeIntensity;
        }
    }
    //-------------------------------------------NODE DOF POST PROCESS EFFECT----------------------------------------------
    public void setValuesForPostProcessEfectDepthOfField(AnimationCurve nodeCurve, float nodeDuration, float finalDOFWidth, float finalDOFOffset)
    {
        // Restarts the DOF tween from the current width and offset; a zero duration applies the
        // targets at once.
        ElapsedTimeDOF = 0;
        PhaseCurveDOF = nodeCurve;
        DurationDOF = nodeDuration;
        FinalDOFWidth = finalDOFWidth;
        FinalDOFOffset = finalDOFOffset;
        StartDOFWidth = DOFWidth;
        StartDOFOffset = DOFOffset;
        if (nodeDuration == 0)
        {
            DOFWidth = finalDOFWidth;
            DOFOffset = finalDOFOffset;
        }
    }

    float FocalDistance01(float worldDist)
    {
        // Places a point worldDist minus the near plane along the camera's forward axis and
        // returns its viewport depth as a fraction of the near-to-far span. Example: near 0.3, far
        // 100 and worldDist 20 put the point 19.7 units ahead, giving 19.7/99.7, about 0.198.
        Vector3 worldSpaceFocusPos2 = _CameraRef.transform.forward * (worldDist - _CameraRef.nearClipPlane) + _CameraRef.transform.position;
        return _CameraRef.WorldToViewportPoint(worldSpaceFocusPos2).z / (_CameraRef.farClipPlane - _CameraRef.nearClipPlane);
    }

    void CheckSupport()
    {
        // Both flags start true and are cleared on failure; any failure disables the component and
        // the global PPE_ON keyword.
        EffectSupported = true;
        SHADERSupported = true;
        if (theHousePostShader == null || (theHousePostShader.isSupported == false))
        {
            SHADERSupported = false;
        }

        if (!SystemInfo.supportsImageEffects)
        {
            EffectSupported = false;
        }

        if (!EffectSupported || !SHADERSupported)
        {
            postEffectScriptDisabled();
            return;
        }
    }
    #endregion

    #region DISABLEdenable scripts
    public void postEffectScriptEnabled()
    {
        // Returns with no change when the support checks failed, so the component stays off on
        // unsupported setups.
        if (!EffectSupported || !SHADERSupported)
        {
            return;
        }
        enabled = true;
        Shader.EnableKeyword("PPE_ON");
        ShaderKeyWordPPE_ON = true;
    }

    public void postEffectScriptDisabled()
    {
        // Turns the component off and clears PPE_ON globally, keeping the cached flag in step.
        enabled = false;

        Shader.DisableKeyword("PPE_ON");
        ShaderKeyWordPPE_ON = false;
    }
    #endregion
}
