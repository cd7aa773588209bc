/*
 * Describes a window around a phase value, with separate upper and lower margins; each setter
 * clamps its value into 0..1.
 */
using UnityEngine;

public class PhaseInfo : ScriptableObject
{
    [SerializeField]
    private float _phase;
    [SerializeField]
    private float _rangePlus;
    [SerializeField]
    private float _rangeMinus;

    public float Phase
    {
        get
        {
            return _phase;
        }

        set
        {
            _phase = Mathf.Clamp01(value);
        }
    }

    public float RangePlus
    {
        get
        {
            return _rangePlus;
        }

        set
        {
            _rangePlus = Mathf.Clamp01(value);
        }
    }

    public float RangeMinus
    {
        get
        {
            return _rangeMinus;
        }

        set
        {
            _rangeMinus = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// An inclusive test against [Phase - RangeMinus, Phase + RangePlus] with no wrap-around. For
    /// example, Phase 0.9 with RangePlus 0.2 accepts values up to 1.1 but rejects 0.05. A null
    /// phaseInfo gives false.
    /// </summary>
    public static bool IsInPhaseRange (float phase, PhaseInfo phaseInfo)
    {
        if (phaseInfo == null)
        {
            return false;
        }

        if (phase <= phaseInfo.Phase + phaseInfo.RangePlus &&
            phase >= phaseInfo.Phase - phaseInfo.RangeMinus)
        {
            return true;
        }
        return false;
    }
}
