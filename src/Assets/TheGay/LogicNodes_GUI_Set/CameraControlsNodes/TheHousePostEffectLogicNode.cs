/*
 * Switches either the bloom or the depth-of-field post effect on the primary camera on or off,
 * hands it a transition setup, then continues on S1. All the work happens in NodeExecutionFinish.
 * It enables or disables the chosen effect, then calls that effect's InitValues with PhaseCurve
 * and Duration plus the effect's own values. Duration goes only to the camera effect, since this
 * class does not override NodeDuration. Nothing happens without a primary camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class TheHousePostEffectLogicNode : BaseGUILogicNode
{
    public enum TypeOfHouseEffect
    {
        Bloom,
        DepthOfField
    }

    [SerializeField]
    private float _dofOffset;

    /// <summary>
    /// When true, the bloom target comes from the camera's preferred intensity and BloomIntensity
    /// is ignored.
    /// </summary>
    [SerializeField]
    private bool _usePreferedBloomIntensity;

    [SerializeField]
    private TypeOfHouseEffect _typeOfHouseEffect;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Stored effect length, floored at 0 by its setter and reset to 0 when EffectEnabled is set to
    /// false.
    /// </summary>
    [SerializeField]
    private float _duration = 1.0f;

    [SerializeField]
    private float _dofWidth = 1.0f;

    /// <summary>
    /// Default bloom target of 2, used only while UsePreferedBloomIntensity is false; the setter
    /// floors it at 0.
    /// </summary>
    [SerializeField]
    private float _bloomIntensity = 2.0f;

    [SerializeField]
    private bool _enable = true;

    [SerializeField]
    private AnimationCurve _phaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    public TheHousePostEffectLogicNode()
    {
        
    }

    public float Duration
    {
        get
        {
            return this._duration;
        }
        set
        {
            this._duration = Mathf.Max(0f, value);
        }
    }

    public TypeOfHouseEffect TypeofHouseEffect
    {
        get
        {
            return this._typeOfHouseEffect;
        }
        set
        {
            this._typeOfHouseEffect = value;
        }
    }

    public bool UsePreferedBloomIntensity
    {
        get
        {
            return this._usePreferedBloomIntensity;
        }
        set
        {
            this._usePreferedBloomIntensity = value;
        }
    }

    public bool EffectEnabled
    {
        get
        {
            return this._enable;
        }
        set
        {
            if (!value)
            {
                // Turning the effect off through this property forces Duration to 0 before the
                // flag is stored, so InitValues then receives a zero duration. Turning it on
                // leaves Duration as it was.
                this.Duration = 0.0f;
            }

            this._enable = value;
        }
    }

    public float DofWidth
    {
        get
        {
            return this._dofWidth;
        }
        set
        {
            this._dofWidth = Mathf.Max(0f, value);
        }
    }

    public float DOFOffset
    {
        get
        {
            return this._dofOffset;
        }
        set
        {
            // Offset and width are both floored at 0, so -2 becomes 0.
            this._dofOffset = Mathf.Max(0f, value);
        }
    }

    public float BloomIntensity
    {
        get
        {
            return this._bloomIntensity;
        }
        set
        {
            this._bloomIntensity = Mathf.Max(0f, value);
        }
    }

    public AnimationCurve PhaseCurve
    {
        get
        {
            return this._phaseCurve;
        }
        set
        {
            this._phaseCurve = value;
        }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return this._slotOut1; }
    }

    public override string GetHelpString()
    {
        string ret =
            "Description: Nastaveni Depth of field nebo bloom efectu na kameru." +
            "\n\nParams:" +
            "\n->Effect Duration (je to duration ne v logice LogicGraphu, ale primo na danem efektu) je dlzka ako dlho bude zmenu vykonavat z hodnot, ktore boli na componente pri zacati tohto logic nodu" +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: <Ako je danne v parametri duration>" +
            "\n\n";

        return ret;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            if (this.TypeofHouseEffect == TypeOfHouseEffect.Bloom)
            {
                // The enable call comes before InitValues, and InitValues runs even when
                // disabling, using this node's curve and duration.
                MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHouseEffect_BloomEnable(this.EffectEnabled);

                if (this.UsePreferedBloomIntensity)
                {
                    // The preferred intensity is read from the camera at finish time, so it
                    // reflects the camera's value at that moment.
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHouseEffectBloom_InitValues(
                        this.PhaseCurve,
                        this.Duration,
                        MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHouseEffectBloom_GetPreferedBloomIntensity()
                    );
                }
                else
                {
                    MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHouseEffectBloom_InitValues(
                        this.PhaseCurve,
                        this.Duration,
                        this.BloomIntensity
                    );
                }
            }
            else if (this.TypeofHouseEffect == TypeOfHouseEffect.DepthOfField)
            {
                // Depth of field receives width and then offset after the curve and duration; the
                // bloom fields are not used on this path.
                MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHouseEffect_DOFEnable(this.EffectEnabled);

                MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_TheHouseEffectDOF_InitValues(
                    this.PhaseCurve,
                    this.Duration,
                    this.DofWidth,
                    this.DOFOffset
                );
            }
        }
        
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        TheHousePostEffectLogicNode copy = ScriptableObject.CreateInstance<TheHousePostEffectLogicNode>();
        copy._slotOut1 = this.SlotOut1;
        // Fields are written directly, so copying bypasses the EffectEnabled setter and keeps
        // Duration as stored; the transition list and the curve are shared by reference.
        copy._enable = this.EffectEnabled;
        copy._dofOffset = this.DOFOffset;
        copy._dofWidth = this.DofWidth;
        copy._bloomIntensity = this.BloomIntensity;
        copy._usePreferedBloomIntensity = this.UsePreferedBloomIntensity;
        copy._phaseCurve = this.PhaseCurve;
        copy._duration = this.Duration;
        copy._typeOfHouseEffect = this.TypeofHouseEffect;

        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
