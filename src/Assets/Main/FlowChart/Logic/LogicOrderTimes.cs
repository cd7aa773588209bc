/*
 * Timer record for one queued node. It stores the node, start time and duration, accumulates
 * elapsed time through Update, and reports expiry once the elapsed time reaches the duration.
 * Setters clamp negative values to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class LogicOrderTimes {

    private BaseLogicNode _logicOrder;
    private float _logicOrderStartTime;
    private float _logicOrderDuration;

    private float _logicOrderElapsedTime;

    public BaseLogicNode LogicOrder {
        get
        {
            return _logicOrder;
        }
        private set
        {
            _logicOrder = value;
        }
    }
    public float LogicOrderStartTime {
        get
        {
            return _logicOrderStartTime;
        }
        private set
        {
            // A negative start time is stored as 0.
            _logicOrderStartTime = Mathf.Max(0, value);
        }
    }
    public float LogicOrderDuration {
        get
        {
            return _logicOrderDuration;
        }
        private set
        {
            _logicOrderDuration = Mathf.Max(0, value);
        }
    }
    public float LogicOrderElapsedTime {
        get {
            return _logicOrderElapsedTime;
        }
        private set {
            _logicOrderElapsedTime = Mathf.Max(0, value);
        }
    }

    public LogicOrderTimes(BaseLogicNode logicOrder, float startTime, float duration) {
        LogicOrder = logicOrder;
        LogicOrderStartTime = startTime;
        LogicOrderDuration = duration;
        LogicOrderElapsedTime = 0;
    }

    /// <summary>
    /// The node's current NodeDuration is checked first, so a node whose duration is 0 expires
    /// immediately whatever was stored. Example: duration 2 with deltas of 0.5 expires after the
    /// fourth Update, since 2.0 &gt;= 2.
    /// </summary>
    public bool IsExpired() {
        if(LogicOrder.NodeDuration == 0) {
            return true;
        }
        else {
            return LogicOrderElapsedTime >= LogicOrderDuration;
        }
    }
    
    public void Update(float deltaTime) {
        // Negative deltas add nothing, so elapsed time never decreases.
        LogicOrderElapsedTime += Mathf.Max(0, deltaTime);
    }
}
