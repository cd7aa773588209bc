/*
 * Describes a cursor as two optional animated variants, a software one and a hardware one, each
 * with its own frame list, frame rate and offset. The setters reject null lists and negative frame
 * rates. CursorSupport reports which variants have at least one frame, so callers can pick a
 * cursor mode from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CursorDefinition : ScriptableObject
{
    [SerializeField]
    private float _softwareCursorFPS;

    [SerializeField]
    private float _hardwareCursorFPS;

    [SerializeField]
    private List<Texture2D> _softwareCursorTextures = new List<Texture2D>();

    [SerializeField]
    private Vector2 _softwareCursorOffset = Vector2.zero;

    [SerializeField]
    private List<Texture2D> _hardwareCursorTextures = new List<Texture2D>();

    [SerializeField]
    private Vector2 _hardwareCursorOffset = Vector2.zero;

    /// <summary>
    /// The setter ignores null, so a list assigned through code is never replaced by null. The
    /// getter hands out the same list instance, so edits by callers change the asset's data
    /// directly.
    /// </summary>
    public List<Texture2D> SoftwareCursorTextures
    {
        get
        {
            return _softwareCursorTextures;
        }
        set
        {
            if (value == null)
            {
                return;
            }
            _softwareCursorTextures = value;
        }
    }

    /// <summary>
    /// Negative rates are stored as 0, so -5 becomes 0; the same floor applies to the hardware
    /// rate.
    /// </summary>
    public float SoftwareCursorFPS
    {
        get
        {
            return _softwareCursorFPS;
        }
        set
        {
            _softwareCursorFPS = Mathf.Max(0f, value);
        }
    }

    public Vector2 SoftwareCursorOffset
    {
        get
        {
            return _softwareCursorOffset;
        }
        set
        {
            _softwareCursorOffset = value;
        }
    }

    public List<Texture2D> HardwareCursorTextures
    {
        get
        {
            return _hardwareCursorTextures;
        }
        set
        {
            if (value == null)
            {
                return;
            }
            _hardwareCursorTextures = value;
        }
    }

    public float HardwareCursorFPS
    {
        get
        {
            return _hardwareCursorFPS;
        }
        set
        {
            _hardwareCursorFPS = Mathf.Max(0f, value);
        }
    }

    public Vector2 HardwareCursorOffset
    {
        get
        {
            return _hardwareCursorOffset;
        }
        set
        {
            _hardwareCursorOffset = value;
        }
    }

    /// <summary>
    /// Classifies support from list contents only, not from frame rates. For example, software with
    /// 2 frames and an empty hardware list gives SoftwareOnly. If both lists are empty or null, the
    /// result is CursorUnDefinied.
    /// </summary>
    public CursorTypeEnum CursorSupport()
    {
        bool result = false;
        bool result2 = false;
        if (SoftwareCursorTextures != null &&
            SoftwareCursorTextures.Count > 0)
        {
            result = true;
        }
        if (HardwareCursorTextures != null &&
            HardwareCursorTextures.Count > 0)
        {
            result2 = true;
        }
        if (result && result2)
        {
            return CursorTypeEnum.SoftwareHardware;
        }
        if (result)
        {
            return CursorTypeEnum.SoftwareOnly;
        }
        if (result2)
        {
            return CursorTypeEnum.HardwareOnly;
        }
        return CursorTypeEnum.CursorUnDefinied;
    }
}
