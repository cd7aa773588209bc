/*
 * Writes a wrapping time value into a float property of every material in a serialized list, with
 * no Renderer needed. Changes to these materials reach every object that uses them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetPeriodicalyTimeToMaterial : MonoBehaviour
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
    List<Material> SharedMaterials = new List<Material>();

    float _elapsedTime = 0;

    int _cashetTimeProperty = 0;

    void Awake()
    {
        CashePropertyName();
    }

    void Update()
    {
        _elapsedTime += Time.deltaTime;
        // Wraps as in SetPeriodicalyTime: an elapsed value above Period loses one Period.
        if (_elapsedTime > _period)
            _elapsedTime -= _period;

        for (int i = 0; i < SharedMaterials.Count; i++)
        {
            // All listed materials get the same elapsed value each frame, so they stay in phase.
            SharedMaterials[i].SetFloat(_cashetTimeProperty, _elapsedTime);
        }
    }

    void CashePropertyName()
    {
        _cashetTimeProperty = Shader.PropertyToID(_timePropertyName);
    }

}
