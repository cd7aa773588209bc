/*
 * Adds up how far a linked movable animator moves in one direction and signals a logic handler
 * once the total reaches a threshold. Start subscribes to the animator's movement-delta event and
 * OnDestroy unsubscribes. While the observer is active, each delta adds to CurrentValue only if
 * its sign matches PositiveCumulation. CurrentValue returns to zero in Start and whenever
 * ObserverActive is set true, and subclasses read it through the protected property.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeltaAnimatorObserver : BaseObserver
{
        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase _linearAnimator;
        /// <summary>
        /// Accumulated movement needed before SignalValue is sent to LogicHandlerID.
        /// </summary>
        [SerializeField]
        private float _triggerValue = 0.25f;
        [SerializeField]
        private ObjectID _logicHandlerID;
        [SerializeField]
        private string _signalValue;
        /// <summary>
        /// True counts only positive deltas; false counts only negative ones, by their size.
        /// </summary>
        [SerializeField]
        private bool _positiveCumulation = true;

        public ActionAnimatorTriggerMovableSimpleBase LinearAnimator
        {
            get
            {
                return _linearAnimator;
            }

            set
            {
                _linearAnimator = value;
                
            }
        }

        public float TriggerValue
        {
            get
            {
                return _triggerValue;
            }

            set
            {
                _triggerValue = value;
              
            }
        }

        public ObjectID LogicHandlerID
        {
            get
            {
                return _logicHandlerID;
            }

            set
            {
                _logicHandlerID = value;
                
            }
        }

        public string SignalValue
        {
            get
            {
                return _signalValue;
            }

            set
            {
                _signalValue = value;
            
            }
        }

        public bool PositiveCumulation
        {
            get
            {
                return _positiveCumulation;
            }

            set
            {
                _positiveCumulation = value;
            
            }
        }

        protected float CurrentValue
        {
            get
            {
                return _currentValue;
            }

            set
            {
                _currentValue = value;
            }
        }

        /// <summary>
        /// Activating the observer restarts the count from zero, so a partial total from an earlier
        /// activation does not carry over.
        /// </summary>
        public override bool ObserverActive
        {
            get
            {
                return base.ObserverActive;
            }

            set
            {
                base.ObserverActive = value;

                if (value)
                {
                    _currentValue = 0;
                }
            }
        }

        private float _currentValue;

    /// <summary>
    /// The handler is attached once, here, to whatever LinearAnimator is set at Start. A null
    /// animator leaves the observer with no deltas to count.
    /// </summary>
    public   override void Start()
    {
        base.Start();
      
        CurrentValue = 0;
                if (LinearAnimator != null)
                {
                        LinearAnimator.AnimatorMovementDelta += LinearAnimator_AnimatorMovementDelta;
                }

    }

        public void OnDestroy()
        {
                if (LinearAnimator != null)
                {
                        LinearAnimator.AnimatorMovementDelta -= LinearAnimator_AnimatorMovementDelta;
                }
        }

        /// <summary>
        /// Example with TriggerValue 0.25 and positive cumulation: deltas 0.1, -0.05, 0.1, 0.1 give
        /// totals 0.1, 0.1, 0.2, 0.3, and the fourth sends the signal. The total is not reset after
        /// sending, so each later qualifying delta sends SignalValue again until the observer is
        /// reactivated.
        /// </summary>
        private void LinearAnimator_AnimatorMovementDelta(float movementDelta)
        {
                if (!ObserverActive)
                {
                        return;
                }



                if (PositiveCumulation)
                {
                        if (movementDelta > 0)
                        {
                                CurrentValue += movementDelta;

                                if (CurrentValue >= TriggerValue)
                                {
                                        LogicHandler.SendSignalToLogicHandler(LogicHandlerID, SignalValue);
                                }
                        }
                } else
                {
                        if (movementDelta < 0)
                        {
                                // Subtracting a negative delta adds its size, so CurrentValue
                                // still grows upward in this mode: -0.1 raises it by 0.1.
                                CurrentValue -= movementDelta;

                                if (CurrentValue >= TriggerValue)
                                {
                                        LogicHandler.SendSignalToLogicHandler(LogicHandlerID, SignalValue);
                                }
                        }
                }

        }

}
