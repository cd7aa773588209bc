/*
 * Holds the state of one mouse button or touch finger: its id, previous and current screen
 * positions, press and release points with times, and the zone flags under it. The input manager
 * sets positions with InitLastAndCurrentScreenPosition on press and
 * UpdateLastAndCurrentScreenPosition afterwards, records press and release with SetDownInfo and
 * SetUpInfo, then asks IsValidClick. InputInfoAdvancedPool recycles instances for touch fingers.
 */
using System;
using UnityEngine;



[Serializable]
public class InputInfoAdvanced
{
    [SerializeField]
    private Vector3 _lastScreenPosition;
    [SerializeField]
    private Vector3 _currentScreenPosition;
    [SerializeField]
    private InputManagerAdvanced.ZoneFlagsWrap _zoneFlags;
    [SerializeField]
    private Vector3 _downScreenPos;
    [SerializeField]
    private float _downTime;
    [SerializeField]
    private Vector3 _upScreenPos;
    [SerializeField]
    private float _upTime;

    [SerializeField]
    private int _inputID = DefaultID;

    public static int DefaultID = -1;
    public static int DefaultIDNotUsed = -2; // no touch is using fingerID -2, do not use this ID for anything

    public Vector3 DeltaScreenPosition
    {
        get { return _currentScreenPosition-_lastScreenPosition; }
    }

    public int InputID
    {
        get { return _inputID; }
        set { _inputID = value; }
    }

    public InputManagerAdvanced.ZoneFlagsWrap ZoneFlags
    {
        get { return _zoneFlags; }
    }

    public Vector3 CurrentScreenPosition
    {
        get { return _currentScreenPosition; }
        set { _currentScreenPosition = value; }
    }

    public Vector3 LastScreenPosition
    {
        get { return _lastScreenPosition; }
        set { _lastScreenPosition = value; }
    }

    private Vector3 DownScreenPos
    {
        get { return _downScreenPos; }
        set { _downScreenPos = value; }
    }

    private float DownTime
    {
        get { return _downTime; }
        set { _downTime = value; }
    }

    private Vector3 UpScreenPos
    {
        get { return _upScreenPos; }
        set { _upScreenPos = value; }
    }

    private float UpTime
    {
        get { return _upTime; }
        set { _upTime = value; }
    }

    /// <summary>
    /// Gives an independent copy so a caller can keep the values after the original goes back to
    /// the pool and is reused.
    /// </summary>
    public InputInfoAdvanced Clone()
    {
        InputInfoAdvanced info = new InputInfoAdvanced();
        info.InputID = InputID;
        info.CurrentScreenPosition = CurrentScreenPosition;
        info.LastScreenPosition = LastScreenPosition;
        info.SetZoneFlags(ZoneFlags.ZoneFlags);
        info.DownScreenPos = DownScreenPos;
        info.DownTime = DownTime;
        info.UpScreenPos = UpScreenPos;
        info.UpTime = UpTime;
        return info;
    }

    /// <summary>
    /// Leaves the zone flags untouched; ClearZoneFlags resets those.
    /// </summary>
    public void Clean()
    {
        InputID = DefaultID;
        LastScreenPosition = GeneralMath.VECTOR3_ZERO;
        CurrentScreenPosition = GeneralMath.VECTOR3_ZERO;
        DownScreenPos = GeneralMath.VECTOR3_ZERO;
        DownTime = 0;
        UpScreenPos=GeneralMath.VECTOR3_ZERO;
        UpTime = 0;
    }

    public void InitLastAndCurrentScreenPosition(Vector3 position)
    {
        LastScreenPosition = position;
        CurrentScreenPosition = position;
    }

    public void UpdateLastAndCurrentScreenPosition(Vector3 position)
    {
        // Current must move into last before it is overwritten, or DeltaScreenPosition would
        // always be zero.
        LastScreenPosition = CurrentScreenPosition;
        CurrentScreenPosition = position;
    }

    public void SetDownInfo(Vector3 position,float time)
    {
        DownScreenPos = position;
        DownTime = time;
    }

    public void SetUpInfo(Vector3 position, float time)
    {
        UpScreenPos = position;
        UpTime = time;
    }

    /// <summary>
    /// Both limits are inclusive. Example: press at 1.00 s and release at 1.15 s, 100 px apart,
    /// gives 0.15 &lt;= 0.2 and 100 &lt;= 150, so it is a click; a 0.25 s hold fails.
    /// </summary>
    public bool IsValidClick()
    {
        float deltaTime = Mathf.Abs(_downTime-_upTime);
        float deltaRadius = Vector3.Distance(_downScreenPos, _upScreenPos);
        if (deltaTime > InputManagerAdvanced.MaxClickTime) return false;
        if (deltaRadius > InputManagerAdvanced.MaxClickRadius) return false;
        return true;
    }

    public void SetZoneFlags(int flags)
    {
        // Writes the field itself, because ZoneFlagsWrap is a struct and the ZoneFlags property
        // returns a copy.
        _zoneFlags.ZoneFlags = flags;
    }

    public void ClearZoneFlags()
    {
        _zoneFlags.ZoneFlags = 0;
    }
}


public class InputInfoAdvancedPool : ObjectPool<InputInfoAdvanced>
{
    public InputInfoAdvancedPool()
        : base(0)
    {
    }

    /// <summary>
    /// Only the id and flags are reset; positions and times are overwritten on the next press
    /// through InitLastAndCurrentScreenPosition and SetDownInfo.
    /// </summary>
    protected override void CleanUp(InputInfoAdvanced po)
    {
        if (po != null)
        {
            po.InputID = InputInfoAdvanced.DefaultIDNotUsed;
            po.ClearZoneFlags();
        }
    }

    protected override InputInfoAdvanced CreateNewPoolObject()
    {
        InputInfoAdvanced infoAdvanced = new InputInfoAdvanced();
        return infoAdvanced;
    }
}
