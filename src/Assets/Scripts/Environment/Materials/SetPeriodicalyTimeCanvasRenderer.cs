/*
 * Writes the same wrapping time value as SetPeriodicalyTime, but into the material of this
 * object's CanvasRenderer, as used by UI elements.
 */
using UnityEngine;

public class SetPeriodicalyTimeCanvasRenderer : MonoBehaviour
{
    CanvasRenderer _rend;

    [SerializeField]
    string _timePropertyName = "_TimeProp";
    public string TimePropertName
    {
        get
        {
            return _timePropertyName;
        }
        set
        {
            _timePropertyName = value;
            CashePropertyName();
        }
    }

    [SerializeField]
    float _period = 1;
    public float Period
    {
        get
        {
            return _period;
        }
        set
        {
            _period = Mathf.Max(0, value);
        }
    }

    float _elapsedTime = 0;

    int _cashetTimeProperty = 0;

    void Awake()
    {
        _rend = GetComponent<CanvasRenderer>();
        // The property ID is cached from the serialized name before the first Update.
        CashePropertyName();
    }

    void Update()
    {
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime > _period)
            _elapsedTime -= _period;

        var mat = _rend.GetMaterial();
        // Frames where the CanvasRenderer has no material are skipped, and the timer still
        // advances.
        if (mat != null)
            mat.SetFloat(_cashetTimeProperty, _elapsedTime);
    }

    void CashePropertyName()
    {
        _cashetTimeProperty = Shader.PropertyToID(_timePropertyName);
    }
}
