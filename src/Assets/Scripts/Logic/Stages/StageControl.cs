/*
 * Scene component that ties a Stage asset to this object and keeps the transforms and Bezier
 * curves that other code reads for that stage. It also holds the previously active stage and an
 * inventory-item flag. A GraphicalLogicHandler is required on the same object, and in the editor
 * an icon shows whether a stage has been assigned.
 */
using UnityEngine;

[AddComponentMenu("drabeVik/StageControl")]
[RequireComponent(typeof(GraphicalLogicHandler))]
public class StageControl : IdentifiableComponent
{
    [SerializeField]
    Stage _controledStage;
    public Stage ControledStage
    {
        get { return _controledStage; }
        set { _controledStage = value; }
    }

    Stage _previousStage;
    public Stage PreviousStage
    {
        get { return _previousStage; }
        set { _previousStage = value; }
    }

    GraphicalLogicHandler _logicHandler;
    public GraphicalLogicHandler LogicHandler
    {
        get
        {
            // Fetched lazily, so the handler is available even if another component reads it
            // before Start runs; RequireComponent ensures one exists.
            if (_logicHandler == null)
                _logicHandler = GetComponent<GraphicalLogicHandler>();

            return _logicHandler;
        }
        private set { _logicHandler = value; }
    }

    [SerializeField]
    Transform _singleObject;
    public Transform SingleObject {
        get { return _singleObject; }
        set { _singleObject = value; }
    }
    [SerializeField]
    Transform _sourceObject;
    public Transform SourceObject {
        get { return _sourceObject; }
        set { _sourceObject = value; }
    }
    [SerializeField]
    BezierCurve _sourceCurve;
    public BezierCurve SourceCurve
    {
        get { return _sourceCurve; }
        set { _sourceCurve = value; }
    }
    [SerializeField]
    Transform _targetObject;
    public Transform TargetObject
    {
        get { return _targetObject; }
        set { _targetObject = value; }
    }
    [SerializeField]
    BezierCurve _targetCurve;
    public BezierCurve TargetCurve
    {
        get { return _targetCurve; }
        set { _targetCurve = value; }
    }

    [SerializeField]
    bool _isInventoryItemStage;
    public bool IsInventoryItemStage
    {
        get { return _isInventoryItemStage; }
        set { _isInventoryItemStage = value; }
    }

    void OnDrawGizmos()
    {
        // Gizmos.DrawIcon looks these names up in the project's Gizmos folder; the crossed icon
        // marks a control with no stage assigned.
        if (ControledStage == null)
        {
            Gizmos.DrawIcon(transform.position, "eyeCancel.png");
            return;
        }

        Gizmos.DrawIcon(transform.position, "eye.png");
    }

    public override void Start()
    {
        // The base Start runs first, then the handler reference is refreshed.
        base.Start();

        _logicHandler = GetComponent<GraphicalLogicHandler>();
    }
}
