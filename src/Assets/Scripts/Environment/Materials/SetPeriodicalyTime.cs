/*
 * Drives a float shader property on this object's Renderer with a time value that counts up and
 * wraps every Period seconds. It writes either to the shared material or to this renderer's own
 * instance.
 */
using UnityEngine;

public class SetPeriodicalyTime : MonoBehaviour
{
    Renderer _rend;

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
            // Re-resolving the ID keeps Update writing to the renamed property.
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

    [SerializeField]
    bool _useSharedProperty = true;
    public bool UseSharedProperty
    {
        get
        {
            return _useSharedProperty;
        }
        set
        {
            _useSharedProperty = value;
        }
    }

    float _elapsedTime = 0;

    int _cashetTimeProperty = 0;

    void Awake()
    {
        _rend = GetComponent<Renderer>();
        CashePropertyName();
    }

    void Update()
    {
        _elapsedTime += Time.deltaTime;
        // Only one period is subtracted per frame. Example: with period 1, elapsed 0.98 plus a
        // 0.05 frame gives 1.03, which is stored as 0.03.
        if (_elapsedTime > _period)
            _elapsedTime -= _period;

        // sharedMaterial changes every renderer that uses that material, while material gives this
        // renderer its own copy.
        if (UseSharedProperty)
            _rend.sharedMaterial.SetFloat(_cashetTimeProperty, _elapsedTime);
        else
            _rend.material.SetFloat(_cashetTimeProperty, _elapsedTime);
    }

    void CashePropertyName()
    {
        _cashetTimeProperty = Shader.PropertyToID(_timePropertyName);
    }

}
