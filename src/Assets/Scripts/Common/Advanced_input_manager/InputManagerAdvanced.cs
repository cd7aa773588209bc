/*
 * Turns Unity touch input, up to two fingers a frame, into game events: down, hold and up for each
 * finger, a single click that is held back until a double tap is ruled out, and double-click and
 * right-click events made from two-finger pinches. Each active finger has an InputInfoAdvanced
 * record kept in InputInfos under its finger id. Records come from a pool and go back to it when
 * the finger lifts. Every handler first copies the pointer position into CurrentScreenPosition and
 * then calls ReturnZoneFlagsOnCurrentMousePosition, which reads that position. It tests the
 * position against the registered UI rectangles and tags the event with bit flags for the zones it
 * is in.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class InputManagerAdvanced : MonoSingleton<InputManagerAdvanced>
{
    /// <summary>
    /// Handlers take the per-finger record, which carries positions, down and up data and zone
    /// flags.
    /// </summary>
    public delegate void InputEvent(InputInfoAdvanced info);
    /// <summary>
    /// Used for RightClicked, which only reports which zones the gesture happened in.
    /// </summary>
    public delegate void InputFlagsOnlyEvent(ZoneFlagsWrap zoneFlags);
    public delegate void InputSimpleEvent();

    public event InputEvent ClickedDown;
    public event InputEvent ClickedHold;
    public event InputEvent ClickedUp;
    public event InputEvent Clicked;
    public event InputEvent DoubleClicked;

    /// <summary>
    /// Raised by a right mouse button press or by a two-finger pinch where the fingers move closer.
    /// </summary>
    public event InputFlagsOnlyEvent RightClicked;

    public event InputSimpleEvent BackButtonClicked;

    /// <summary>
    /// Raised when a second simultaneous touch begins, at the same moment the pinch baseline
    /// positions are recorded.
    /// </summary>
    public event InputSimpleEvent StartedDoubleTouching;

    /// <summary>
    /// Seconds a valid click or tap waits for a second one before Clicked is raised.
    /// </summary>
    public static float WaitingTimeForDoubleClick = 0.2f;
    public static float WaitingTimeForDoubleTap = 0.25f;

    public static float MaxClickTime = 0.2f;
    public static float MaxClickRadius = 150;
    /// <summary>
    /// Pixels the distance between two fingers must change between consecutive frames to count as a
    /// pinch.
    /// </summary>
    public static float MinPinchDistance = 25;

    /// <summary>
    /// Tracks whether the left mouse button owns a press sequence; right clicks are only read while
    /// this is None.
    /// </summary>
    private enum MouseCurrentUpdate
    {
        None,
        Left
    }

    /// <summary>
    /// Bit set of GameZoneType values found under a pointer.
    /// </summary>
    [Serializable]
    public struct ZoneFlagsWrap
    {
        public int ZoneFlags;

        public ZoneFlagsWrap(int x)
        {
            ZoneFlags = x;
        }

        /// <summary>
        /// True only when every bit of zone is set, e.g. flags 17 contains PauseButton (16) but not
        /// InventorySlot (2).
        /// </summary>
        public bool ContainsZone(GameZoneType zone)
        {
            return ((ZoneFlags & (int)zone)) == (int)zone;
        }

        // not GameZoneType.Game
        public bool ContainsUIZone()
        {
            // Game is bit 1 and is always set, so any value above 1 means at least one UI zone bit
            // is present.
            return ZoneFlags > 1;
        }
    }

    /// <summary>
    /// Single-bit flags so several zones can be OR-ed together; Game is the "anywhere" bit.
    /// </summary>
    public enum GameZoneType
    {
        Game = 1,
        InventorySlot = 1 << 1,
        PowerButton = 1 << 2,
        InventoryBackButton = 1 << 3,
        PauseButton = 1 << 4,
        PausePanel = 1 << 5,
        HintButton = 1 << 6,
        TimeShiftSlider = 1 << 7,
    }

    /// <summary>
    /// Pairs a zone type with the RectTransform whose rectangle defines it on screen.
    /// </summary>
    [Serializable]
    public class ManagerGameZone
    {
        public GameZoneType Zone;
        public RectTransform Element;

        public ManagerGameZone(GameZoneType z, RectTransform r)
        {
            Zone = z;
            Element = r;
        }
    }

    /// <summary>
    /// Set while a click or tap timer is running; a second press during that time becomes a double
    /// click.
    /// </summary>
    private bool _waitingForDoubleClickOrTap;
    private Vector3 _pinch1Pos;
    private Vector3 _pinch2Pos;
    private MouseCurrentUpdate _currentMouseUpdate;
    /// <summary>
    /// Set after a pinch gesture fires, so one two-finger touch raises at most one pinch event;
    /// cleared once fewer than two fingers are down.
    /// </summary>
    private bool _doubleTouchingBlocked;
    private Vector3 _currentScreenPosition;
    private Vector3 _lastScreenPosition;

    [SerializeField]
    private List<ManagerGameZone> _gameZones = new List<ManagerGameZone>();
    /// <summary>
    /// Active per-finger records keyed by finger id; touch entries are removed when the finger
    /// ends.
    /// </summary>
    private Dictionary<int, InputInfoAdvanced> _inputInfos = new Dictionary<int, InputInfoAdvanced>();
    private InputInfoAdvancedPool _inputInfoPool = new InputInfoAdvancedPool();

    public List<ManagerGameZone> GameZones
    {
        get { return _gameZones; }
        private set { _gameZones = value; }
    }

    public Vector3 CurrentScreenPosition
    {
        get { return _currentScreenPosition; }
        private set { _currentScreenPosition = value; }
    }

    public Vector3 LastScreenPosition
    {
        get { return _lastScreenPosition; }
        private set { _lastScreenPosition = value; }
    }

    /// <summary>
    /// Movement since the last position update, e.g. current (120,80) minus last (100,80) gives
    /// (20,0).
    /// </summary>
    public Vector3 DeltaScreenPosition
    {
        get { return _currentScreenPosition - _lastScreenPosition; }
    }


    public Dictionary<int, InputInfoAdvanced> InputInfos
    {
        get { return _inputInfos; }
        private set { _inputInfos = value; }
    }

    private InputInfoAdvancedPool InputInfoPool
    {
        get { return _inputInfoPool; }
        set { _inputInfoPool = value; }
    }

    public bool DoubleTouchingBlocked
    {
        get { return _doubleTouchingBlocked; }
        private set { _doubleTouchingBlocked = value; }
    }

    public bool WaitingForDoubleClickOrTap
    {
        get { return _waitingForDoubleClickOrTap; }
        private set { _waitingForDoubleClickOrTap = value; }
    }

    public int TouchCount
    {
        get { return Input.touchCount; }
    }

    private Vector3 Pinch2Pos
    {
        get { return _pinch2Pos; }
        set { _pinch2Pos = value; }
    }

    private Vector3 Pinch1Pos
    {
        get { return _pinch1Pos; }
        set { _pinch1Pos = value; }
    }

    private MouseCurrentUpdate CurrentMouseUpdate
    {
        get { return _currentMouseUpdate; }
        set { _currentMouseUpdate = value; }
    }








    /// <summary>
    /// Turns on multi-touch and stops touches from also being reported as mouse input.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Input.multiTouchEnabled = true;
        Input.simulateMouseWithTouches = false;
    }

    /// <summary>
    /// Only touch input is read each frame.
    /// </summary>
    public override void Update()
    {
        base.Update();
        UpdateTouchscreen();
    }

    /// <summary>
    /// Returns the current position of the record for the first touch, or zero if there is none.
    /// </summary>
    public Vector3 GetPositionOfFirstInputInfo()
    {
        Vector3 position = GeneralMath.VECTOR3_ZERO;

        if (InputInfos.Count == 0) return position;

        int id = InputInfoAdvanced.DefaultIDNotUsed;

        // With no touches the lookup uses DefaultIDNotUsed.
        if (Input.touchCount > 0)
        {
            id = Input.GetTouch(0).fingerId;
        }

        InputInfoAdvanced infoAdvanced;
        if (InputInfos.TryGetValue(id, out infoAdvanced))
        {
            position = infoAdvanced.CurrentScreenPosition;
        }

        return position;
    }




    /// <summary>
    /// Left button handling works only when InputInfos already holds a record under DefaultID;
    /// otherwise it does nothing.
    /// </summary>
    private void UpdateMouse()
    {
        if(CurrentMouseUpdate == MouseCurrentUpdate.None || CurrentMouseUpdate == MouseCurrentUpdate.Left)
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputInfoAdvanced info;

                if (InputInfos.TryGetValue(InputInfoAdvanced.DefaultID, out info))
                {
                    info.InitLastAndCurrentScreenPosition(Input.mousePosition);

                    CurrentScreenPosition = info.CurrentScreenPosition;
                    LastScreenPosition = info.LastScreenPosition;

                    CurrentMouseUpdate = MouseCurrentUpdate.Left;

                    info.SetDownInfo(Input.mousePosition, Time.timeSinceLevelLoad);
                    info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

                    if (ClickedDown != null)
                        ClickedDown(info);

                    // Stopping the pending WaitForDoubleClick keeps its Clicked from firing, and
                    // because the waiting flag stays true the next release goes down the
                    // DoubleClicked branch.
                    if (WaitingForDoubleClickOrTap)
                        StopAllCoroutines();
                }
            }
            else if(Input.GetMouseButton(0))
            {
                InputInfoAdvanced info;

                if (InputInfos.TryGetValue(InputInfoAdvanced.DefaultID, out info))
                {
                    info.UpdateLastAndCurrentScreenPosition(Input.mousePosition);
                    CurrentScreenPosition = info.CurrentScreenPosition;
                    LastScreenPosition = info.LastScreenPosition;

                    info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

                    if (ClickedHold != null)
                        ClickedHold(info);
                }
            }
            else
            {
                InputInfoAdvanced info;

                if (Input.GetMouseButtonUp(0) && InputInfos.TryGetValue(InputInfoAdvanced.DefaultID, out info))
                {
                    info.UpdateLastAndCurrentScreenPosition(Input.mousePosition);
                    CurrentScreenPosition = info.CurrentScreenPosition;
                    LastScreenPosition = info.LastScreenPosition;

                    info.SetUpInfo(Input.mousePosition, Time.timeSinceLevelLoad);
                    info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

                    if (ClickedUp != null)
                        ClickedUp(info);

                    // Second click inside the window: DoubleClicked replaces both single clicks
                    // and the mouse state is freed.
                    if (WaitingForDoubleClickOrTap)
                    {
                        if (info.IsValidClick() && DoubleClicked != null) DoubleClicked(info);
                        WaitingForDoubleClickOrTap = false;
                        CurrentMouseUpdate = MouseCurrentUpdate.None;
                    }
                    else if (info.IsValidClick())
                    {
                        // CurrentMouseUpdate stays Left until the timer ends, so right clicks are
                        // ignored during the double-click window.
                        StartCoroutine(WaitForDoubleClick(info));
                    }
                    else
                    {
                        CurrentMouseUpdate = MouseCurrentUpdate.None;
                    }
                }
            }
        }
        // not clicking on left, so try right click
        if(CurrentMouseUpdate == MouseCurrentUpdate.None)
        {
            // Right click uses the raw mouse position for both current and last, so
            // DeltaScreenPosition is zero.
            if (Input.GetMouseButtonDown(1))
            {
                CurrentScreenPosition = Input.mousePosition;
                LastScreenPosition = CurrentScreenPosition;

                ZoneFlagsWrap flags = new ZoneFlagsWrap(ReturnZoneFlagsOnCurrentMousePosition());

                if (RightClicked != null) RightClicked(flags);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(BackButtonClicked != null)BackButtonClicked();
        }
    }

    /// <summary>
    /// Handles one touch by phase, creating the finger's record on Began and releasing it on Ended
    /// or Canceled.
    /// </summary>
    private void ResolveTouch(Touch t)
    {
        // touch just started
        if (t.phase == TouchPhase.Began)
        {
            InputInfoAdvanced info;

            // Reuses a record if the finger id is already known; otherwise takes one from the
            // pool.
            if (!InputInfos.TryGetValue(t.fingerId, out info))
            {
                info = InputInfoPool.GetObject();
                info.InputID = t.fingerId;
                InputInfos.Add(info.InputID, info);
            }

            info.InitLastAndCurrentScreenPosition(t.position);
            // The manager-wide position must be set before the zone lookup, which reads
            // CurrentScreenPosition.
            CurrentScreenPosition = info.CurrentScreenPosition;
            LastScreenPosition = info.LastScreenPosition;

            info.SetDownInfo(t.position, Time.timeSinceLevelLoad);
            info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

            if (ClickedDown != null)
                ClickedDown(info);

            // On a second tap the pending WaitForDoubleTouch is stopped so no single Clicked
            // fires; the waiting flag stays set for the Ended branch.
            if (WaitingForDoubleClickOrTap && t.tapCount == 2)
                StopAllCoroutines();
        } // touch is moving or is stationary
        else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
        {
            InputInfoAdvanced info;

            if (InputInfos.TryGetValue(t.fingerId, out info))
            {
                info.UpdateLastAndCurrentScreenPosition(t.position);
                CurrentScreenPosition = info.CurrentScreenPosition;
                LastScreenPosition = info.LastScreenPosition;
                info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

                if (ClickedHold != null)
                    ClickedHold(info);
            }
        } // touch ended, was cancelled
        else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
        {
            InputInfoAdvanced info;

            // Canceled touches go through the same path as Ended and can raise ClickedUp, Clicked
            // or DoubleClicked.
            if(InputInfos.TryGetValue(t.fingerId, out info))
            {
                info.UpdateLastAndCurrentScreenPosition(t.position);
                CurrentScreenPosition = info.CurrentScreenPosition;
                LastScreenPosition = info.LastScreenPosition;

                info.SetUpInfo(t.position, Time.timeSinceLevelLoad);
                info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

                if (ClickedUp != null)
                    ClickedUp(info);

                // Both taps must also pass IsValidClick for DoubleClicked to be raised, but the
                // waiting flag is cleared either way.
                if (WaitingForDoubleClickOrTap && t.tapCount == 2)
                {
                    if (info.IsValidClick() && DoubleClicked != null) DoubleClicked(info);
                    WaitingForDoubleClickOrTap = false;
                }
                else if(info.IsValidClick() && t.tapCount == 1)
                {
                    StartCoroutine(WaitForDoubleTouch(info));
                }

                // The record returns to the pool right after the events, which is why
                // WaitForDoubleTouch works on a clone.
                InputInfos.Remove(info.InputID);
                InputInfoPool.ReleaseObject(info);
            }
        }
    }

    /// <summary>
    /// Processes at most the first two touches, then checks those two for a pinch.
    /// </summary>
    private void UpdateTouchscreen()
    {
        int iters = Mathf.Min(Input.touchCount, 2);

        // Lifting to one finger or none re-enables pinch detection.
        if(iters < 2)
        {
            DoubleTouchingBlocked = false;
        }

        for(int i = 0; i < iters; i++)
        {
            Touch t = Input.GetTouch(i);
            ResolveTouch(t);
        }

        if(iters == 2 && !DoubleTouchingBlocked)
        {
            Touch p1 = Input.GetTouch(0);
            Touch p2 = Input.GetTouch(1);

            // A newly placed finger resets the pinch baseline instead of comparing against old
            // positions.
            if(p1.phase == TouchPhase.Began || p2.phase == TouchPhase.Began)
            {
                Pinch1Pos = p1.position;
                Pinch2Pos = p2.position;

                if (StartedDoubleTouching != null) StartedDoubleTouching();
            }
            else 
            {
                // not blocked if obj does not poll two finger input
                if(!InputActionManager.Instance.ExistsActionObjectWithMultiFingerControl())
                {
                    if (p1.phase == TouchPhase.Moved || p1.phase == TouchPhase.Stationary)
                    {
                        if (p2.phase == TouchPhase.Moved || p2.phase == TouchPhase.Stationary)
                        {
                            // Baseline distance from the previous frame against the current
                            // distance between the two fingers.
                            float pippoDist = Vector3.Distance(Pinch1Pos, Pinch2Pos);
                            float papoDist = Vector3.Distance(p1.position, p2.position);

                            // Fingers moved closer: e.g. 200 px last frame and 170 px now gives 30
                            // > 25, so RightClicked fires at the midpoint.
                            if(pippoDist - papoDist > MinPinchDistance)
                            {
                                if (RightClicked != null)
                                {
                                    if (InputActionManager.Instance.CurrentActionObjectsCount > 0)
                                        InputActionManager.Instance.CancelCurrentAll();

                                    // The midpoint becomes the pointer position so the zone flags
                                    // describe the spot between the fingers.
                                    CurrentScreenPosition = (p1.position + p2.position) / 2;
                                    LastScreenPosition = CurrentScreenPosition;

                                    ZoneFlagsWrap flags = new ZoneFlagsWrap(ReturnZoneFlagsOnCurrentMousePosition());

                                    RightClicked(flags);
                                    // The block is set only when RightClicked has handlers, so
                                    // with none the check repeats every frame.
                                    DoubleTouchingBlocked = true;
                                }
                            }
                            else if(pippoDist - papoDist < -MinPinchDistance)
                            {
                                // Fingers spread apart by more than MinPinchDistance: a one-off
                                // record with equal down and up data at the midpoint is sent as
                                // DoubleClicked.
                                if(DoubleClicked != null)
                                {
                                    InputInfoAdvanced info = InputInfoPool.GetObject();

                                    info.InputID = p1.fingerId;

                                    CurrentScreenPosition = (p1.position + p2.position) / 2;
                                    LastScreenPosition = CurrentScreenPosition;

                                    info.CurrentScreenPosition = CurrentScreenPosition;
                                    info.LastScreenPosition = CurrentScreenPosition;

                                    info.SetDownInfo(CurrentScreenPosition, Time.timeSinceLevelLoad);
                                    info.SetUpInfo(CurrentScreenPosition, Time.timeSinceLevelLoad);

                                    info.SetZoneFlags(ReturnZoneFlagsOnCurrentMousePosition());

                                    if (InputActionManager.Instance.CurrentActionObjectsCount > 0)
                                        InputActionManager.Instance.CancelCurrentAll();
                                    DoubleClicked(info);

                                    // The record goes straight back to the pool after
                                    // DoubleClicked returns.
                                    InputInfoPool.ReleaseObject(info);

                                    DoubleTouchingBlocked = true;
                                }
                            }

                            // The baseline moves every frame, so the threshold applies to change
                            // per frame; slow pinches that move under 25 px a frame never fire.
                            Pinch1Pos = p1.position;
                            Pinch2Pos = p2.position;
                        }
                    }
                }
            }
        }

        // Escape (the Android back button) raises BackButtonClicked.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(BackButtonClicked != null)BackButtonClicked();
        }
    }

    /// <summary>
    /// Runs while the press sequence still belongs to the left button, and frees it when the window
    /// expires without a second click.
    /// </summary>
    private IEnumerator WaitForDoubleClick(InputInfoAdvanced info)
    {
        WaitingForDoubleClickOrTap = true;
        yield return new WaitForSeconds(WaitingTimeForDoubleClick);
        WaitingForDoubleClickOrTap = false;
        CurrentMouseUpdate = MouseCurrentUpdate.None;
        if(Clicked != null)
            Clicked(info);
    }

    private IEnumerator WaitForDoubleTouch(InputInfoAdvanced info)
    {
        // The clone is taken before the first yield, which runs inside StartCoroutine, so it is
        // made before the caller releases the record to the pool.
        InputInfoAdvanced clone = info.Clone();

        WaitingForDoubleClickOrTap = true;
        yield return new WaitForSeconds(WaitingTimeForDoubleTap);
        WaitingForDoubleClickOrTap = false;

        if (Clicked != null)
            Clicked(clone);
    }

    /// <summary>
    /// Game is skipped because ReturnZoneFlagsOnCurrentMousePosition always sets that bit; null
    /// elements are ignored, and duplicate entries are not checked.
    /// </summary>
    public void RegisterNewGameZone(GameZoneType zoneType, RectTransform tr)
    {
        if(zoneType == GameZoneType.Game || tr == null)
        {
            return;
        }
        GameZones.Add(new ManagerGameZone(zoneType, tr));
    }

    /// <summary>
    /// Builds the zone bit set for CurrentScreenPosition, always including Game.
    /// </summary>
    public int ReturnZoneFlagsOnCurrentMousePosition()
    {
        int flags = 0;
        // the anywhere flag
        flags = flags | (1 << 0);

        int count = GameZones.Count;
        for(int i = 0; i < count; ++i)
        {
            // Converts the screen position into the element's local space and tests its rect,
            // counting only elements active in the hierarchy; e.g. inside an active PauseButton
            // the result is 1 | 16 = 17.
            if( GameZones[i].Element.rect.Contains(GameZones[i].Element.InverseTransformPoint(CurrentScreenPosition)) && GameZones[i].Element.gameObject.activeInHierarchy)
            {
                flags = flags | ((int)GameZones[i].Zone);
            }
        }

        return flags;
    }

}
