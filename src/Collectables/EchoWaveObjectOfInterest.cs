/*
 * Tracks clicks on this object and selects it for a fixed time once enough recent clicks land on
 * it. ClickInput is subscribed to the input manager's ClickedDown event in Start. It raycasts from
 * the main camera and counts only a hit whose collider carries this very component, sending a
 * signal to the logic handler for each counted click. Update decays the click counter by one every
 * OneClickFadeTime seconds. While the object is selected, Update also drives a fade progress on
 * the renderer's material and on the spikes material until SelectionTime elapses, then restores
 * the unselected material and sends the unselect signal.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Renderer))]
public class EchoWaveObjectOfInterest : MonoBehaviour
{
    [SerializeField] private Material _materialObjNotSelected;
    [SerializeField] private Material _materialObjSelected;
    [SerializeField] private Material _materialObjOfInterestSpikes;

    [SerializeField] private ObjectID _logicHandlerID;

    [SerializeField] private int _numberOfClicksToSelect = 3;
    [SerializeField] private float _oneClickFadeTime = 2f;
    [SerializeField] private float _selectionTime = 7f;
    [SerializeField] private AnimationCurve _objOfInterestSpikesAlphaCurve = AnimationCurve.Linear(0f,1f,1f,1f);

    [SerializeField] private string _signalWhenClickedOnObject = "OOfInterestClicked";
    [SerializeField] private string _signalWhenUnselectingObject = "OOfInterestNotSelectedAnymore";
    [SerializeField] private string _signalWhenSelectingObject = "OOfInterestSelected";

    /// <summary>
    /// Shader property IDs, filled in Awake so that Update and the selection code can set floats by
    /// ID instead of by string name.
    /// </summary>
    private int IDFadeProgress;
    private int SpikesAlphaMod;

    private Collider ObjectOfInterestCollider;
    private Renderer ObjectOfInterestRenderer;

    private bool IsSelected = false;

    /// <summary>
    /// SelectedElapsedTime measures time since selection, ClickFadeElapsedTime accumulates toward
    /// the next counter decrement, and SelectionClickCounter holds the clicks not yet decayed.
    /// </summary>
    private float SelectedElapsedTime = 0f;
    private float ClickFadeElapsedTime = 0f;
    private int SelectionClickCounter = 0;

    public string SignalWhenSelectingObject
    {
        get { return _signalWhenSelectingObject; }
        set { _signalWhenSelectingObject = value; }
    }
    public int NumberOfClicksToSelect
    {
        get { return _numberOfClicksToSelect; }
        // The setter keeps at least one click required, but values typed into the serialized field
        // bypass this clamp.
        set { _numberOfClicksToSelect = Mathf.Max(1, value); }
    }
    public float OneClickFadeTime
    {
        get { return _oneClickFadeTime; }
        set { _oneClickFadeTime = Mathf.Max(0.01f, value); }
    }
    public ObjectID LogicHandlerID
    {
        get { return _logicHandlerID; }
        set { _logicHandlerID = value; }
    }
    public string SignalWhenClickedOnObject
    {
        get { return _signalWhenClickedOnObject; }
        set { _signalWhenClickedOnObject = value; }
    }
    public Material MaterialObjSelected
    {
        get { return _materialObjSelected; }
        set { _materialObjSelected = value; }
    }
    public Material MaterialObjNotSelected
    {
        get { return _materialObjNotSelected; }
        set { _materialObjNotSelected = value; }
    }
    public float SelectionTime
    {
        get { return _selectionTime; }
        // The lower bound keeps the division in Update away from zero when the value is set
        // through this property.
        set { _selectionTime = Mathf.Max(1f, value); }
    }
    public string SignalWhenUnselectingObject
    {
        get { return _signalWhenUnselectingObject; }
        set { _signalWhenUnselectingObject = value; }
    }

    public Material MaterialObjOfInterestSpikes
    {
        get { return _materialObjOfInterestSpikes; }
        set { _materialObjOfInterestSpikes = value; }
    }
    public AnimationCurve ObjOfInterestSpikesAlphaCurve
    {
        get { return _objOfInterestSpikesAlphaCurve; }
        set { _objOfInterestSpikesAlphaCurve = value; }
    }

    void Awake()
    {
        IDFadeProgress = Shader.PropertyToID("_FadeProgress");
        SpikesAlphaMod = Shader.PropertyToID("_AlphaMod");
    }

    void Start()
    {
        ObjectOfInterestRenderer = GetComponent<Renderer>();
        ObjectOfInterestCollider = GetComponent<Collider>();
        // Start caches the renderer and collider before subscribing, so ClickInput never runs with
        // them unset; the InputManagerAdvanced singleton must exist at this point.
        MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += ClickInput;
    }

    void OnDestroy()
    {
        // The singleton may already be gone during teardown, so its existence is checked before
        // unsubscribing.
        if (MonoSingleton<InputManagerAdvanced>.InstanceExists())
        {
            MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown -= ClickInput;
        }
    }

    void Update()
    {
        // Subtracting the period instead of zeroing keeps the frame's overshoot, and at most one
        // click decays per frame; with a period of 2 and a counter of 2, the counter reaches 0
        // after 4 seconds.
        if (SelectionClickCounter > 0)
        {
            ClickFadeElapsedTime += Time.deltaTime;
            if (ClickFadeElapsedTime >= OneClickFadeTime)
            {
                SelectionClickCounter--;
                ClickFadeElapsedTime -= OneClickFadeTime;
            }
        }
        if (!IsSelected)
            return;

        SelectedElapsedTime += Time.deltaTime;
        // For example, with SelectionTime 7, after 3.5 seconds the progression is 0.5, and at 7
        // seconds the clamp gives 1, which unselects.
        float checkedProgression = Mathf.Clamp01(SelectedElapsedTime/SelectionTime);
        if (checkedProgression >= 1f)
        {
            UnSelectThisObjectOfInterest();
        }
        else
        {
            // Renderer.material returns this renderer's own material instance; the guard covers a
            // selected material that lacks the fade property.
            if (ObjectOfInterestRenderer.material.HasProperty(IDFadeProgress))
                ObjectOfInterestRenderer.material.SetFloat(IDFadeProgress, checkedProgression);
            if (MaterialObjOfInterestSpikes != null)
            {
                // The spikes material is a shared asset, so these values change on every renderer
                // that uses it.
                MaterialObjOfInterestSpikes.SetFloat(IDFadeProgress, checkedProgression);
                MaterialObjOfInterestSpikes.SetFloat(SpikesAlphaMod, ObjOfInterestSpikesAlphaCurve.Evaluate(checkedProgression));
            }
        }
    }

    void ClickInput(InputInfoAdvanced info)
    {
        // Every instance receives every click, so an instance that is inactive or has its collider
        // disabled ignores the click before raycasting.
        if (!ObjectOfInterestCollider.gameObject.activeInHierarchy)
            return;

        if (!ObjectOfInterestCollider.enabled)
            return;

        Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
        RaycastHit hit;
        // Only the first hit within 500 units counts, so another collider in front of this object
        // absorbs the click.
        if (Physics.Raycast(ray, out hit, 500f))
        {
            EchoWaveObjectOfInterest checkOOfInterest = hit.collider.GetComponent<EchoWaveObjectOfInterest>();
            if (checkOOfInterest == this)
            {
                ClickedOnObjectOfInterest();
            }
        }
    }

    void ClickedOnObjectOfInterest()
    {
        // The click signal is sent for every counted click, including the one that selects and any
        // clicks while already selected.
        LogicHandler.SendSignalToLogicHandler(LogicHandlerID, SignalWhenClickedOnObject);

        // The decay timer restarts only when counting starts from zero, so the first click gets a
        // full fade period.
        if (SelectionClickCounter == 0)
        {
            ClickFadeElapsedTime = 0f;
        }
        SelectionClickCounter++;
        // Example with 3 clicks and a fade time of 2: clicks at 0, 1 and 1.9 seconds select the
        // object. Clicks at 0, 2.5 and 5 seconds never do, because each click has decayed before
        // the next one arrives.
        if (SelectionClickCounter >= NumberOfClicksToSelect)
        {
            SelectThisObjectOfInterest();
        }
    }

    void SelectThisObjectOfInterest()
    {
        // Clicks still count while the object is selected, so reaching the threshold again
        // re-enters this method and restarts the selection time.
        SelectionClickCounter = 0;
        SelectedElapsedTime = 0f;
        ClickFadeElapsedTime = 0f;

        IsSelected = true;
        // The new material's fade starts at 0 so that Update's progression drives it from the
        // beginning.
        ObjectOfInterestRenderer.material = MaterialObjSelected;
        if (ObjectOfInterestRenderer.material.HasProperty(IDFadeProgress))
            ObjectOfInterestRenderer.material.SetFloat(IDFadeProgress,0f);

        LogicHandler.SendSignalToLogicHandler(LogicHandlerID, SignalWhenSelectingObject);
    }
    void UnSelectThisObjectOfInterest()
    {
        SelectionClickCounter = 0;
        SelectedElapsedTime = 0f;
        ClickFadeElapsedTime = 0f;

        IsSelected = false;
        ObjectOfInterestRenderer.material = MaterialObjNotSelected;

        LogicHandler.SendSignalToLogicHandler(LogicHandlerID, SignalWhenUnselectingObject);
    }
}
