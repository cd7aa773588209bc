/*
 * Defines one inventory item as data: its prefab, display name, localisation key, slot sprite,
 * start rotation, two ObjectID references, a completion flag and a custom signal string. The name
 * and signal setters ignore null. Two angle values are held only in memory and clamped into the 0
 * to 359.9999 range.
 */
using UnityEngine;

public class InventoryObject : ScriptableObject
{
    [SerializeField]
    private Transform _objectPrefab;

    [SerializeField]
    private string _InvObjectName = "InvObject";

    [SerializeField]
    private LocalisationKey localKey;

    [SerializeField]
    private ObjectID _initStageControlID;
    [SerializeField]
    private Sprite _slotTexture;

    [SerializeField]
    private ObjectID _correctUseLogicHandlerID;

    [SerializeField]
    private bool _notCompleteFlag = false;

    /// <summary>
    /// These fields are private and lack SerializeField, so Unity does not save them with the
    /// asset. They take their initial value of 0 whenever the object is created or loaded.
    /// </summary>
    private float _tempDefaultHorizontal = 0.0f;
    private float _tempDefaultVertical = 0.0f;
    [SerializeField]
    private Vector3 _startRotation = GeneralMath.VECTOR3_ZERO;

    [SerializeField]
    private string _correctUseCustomSignalValue = string.Empty;

    public Vector3 StartRotation
    {
        get
        {
            return _startRotation;
        }

        set
        {
            _startRotation = value;
        }
    }

    public bool NotCompleteFlag
    {
        get
        {
            return _notCompleteFlag;
        }

        set
        {
            _notCompleteFlag = value;
        }
    }

    public LocalisationKey LocalizationKey
    {
        get
        {
            return localKey;
        }

        set
        {
            localKey = value;
        }
    }

    /// <summary>
    /// Null assignments are ignored and the previous string is kept.
    /// </summary>
    public string CorrectUseCustomSignalValue
    {
        get
        {
            return _correctUseCustomSignalValue;
        }

        set
        {
            if (value == null)
            {
                return;
            }
            _correctUseCustomSignalValue = value;
        }
    }

    public ObjectID CorrectUseLogicHandlerID
    {
        get
        {
            return _correctUseLogicHandlerID;
        }

        set
        {
            _correctUseLogicHandlerID = value;
        }
    }

    public Sprite SlotTexture
    {
        get
        {
            return _slotTexture;
        }

        set
        {
            _slotTexture = value;
        }
    }

    public ObjectID InitStageControlID
    {
        get
        {
            return _initStageControlID;
        }

        set
        {
            _initStageControlID = value;
        }
    }

    /// <summary>
    /// Like the signal value, null is ignored and the old name, InvObject at first, is kept.
    /// </summary>
    public string InvObjectName
    {
        get
        {
            return _InvObjectName;
        }

        set
        {
            if (value == null)
            {
                return;
            }
            _InvObjectName = value;
        }
    }

    public Transform ObjectPrefab
    {
        get
        {
            return _objectPrefab;
        }

        set
        {
            _objectPrefab = value;
        }
    }

    /// <summary>
    /// The angle is clamped, not wrapped: 370 is stored as 359.9999 and -10 as 0. Callers that want
    /// wrap-around must reduce the angle into range before assigning it; the vertical angle behaves
    /// the same way.
    /// </summary>
    public float TempDefaultHorizontalAngle
    {
        get
        {
            return _tempDefaultHorizontal;
        }

        set
        {
            _tempDefaultHorizontal = Mathf.Clamp(value, 0.0f, 359.9999f);
        }
    }
    public float TempDefaultVerticalAngle
    {
        get
        {
            return _tempDefaultVertical;
        }

        set
        {
            _tempDefaultVertical = Mathf.Clamp(value, 0.0f, 359.9999f);
        }
    }
}
