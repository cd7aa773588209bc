/*
 * Plays one Animator state at a normalized time that this component computes, springing around the
 * middle of the clip. Movement deltas from SimpleAnimator push the value away from 0.5 within
 * 0..1. Each active Update pulls it back toward 0.5 at a fixed rate and then calls Animator.Play
 * with that time. While ObserverActive is true the Animator's own speed is 0, so only this
 * component moves the clip.
 */
using UnityEngine;

public class ObserveAndAnimateStateByPhaseSpecialWing : BaseObserver
{
        [Header("Observer info")]
        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase _simpleAnimator;
        [SerializeField]
        private Animator _observingAnimator;
        [SerializeField]
        private bool _invertSourcePhase;
        [SerializeField]
        private string _stateName = "anim";
        /// <summary>
        /// Hash of _stateName, taken once in Awake; changing StateName later does not change the
        /// state that is played.
        /// </summary>
        private int IDStateName;
        /// <summary>
        /// _speedAnimToDefault is the return rate toward 0.5 per second, _speedAnimWing scales each
        /// movement delta, and _currentValue is the normalized time, starting at the middle.
        /// </summary>
        [SerializeField]
        private float
            _speedAnimToDefault = 0.5f,
            _speedAnimWing = 0.01f,
            _currentValue= 0.5f;
        public ActionAnimatorTriggerMovableSimpleBase SimpleAnimator
        {
                get
                {
                        return _simpleAnimator;
                }

                set
                {
                        _simpleAnimator = value;
                }
        }
        public Animator ObservingAnimator
        {
                get
                {
                        return _observingAnimator;
                }

                set
                {
                        _observingAnimator = value;
                }
        }

        public string StateName
        {
                get
                {
                        return _stateName;
                }

                // Null or empty names are ignored, so the previous name is kept.
                set
                {
                        if (string.IsNullOrEmpty(value))
                                return
                        ;
                        _stateName = value;
                }
        }

        public override bool ObserverActive
        {
                get
                {
                        return base.ObserverActive;
                }

                // Speed 0 while active stops the Animator from moving the clip between Play calls;
                // speed 1 restores normal playback when inactive.
                set
                {
                        base.ObserverActive = value;
                        if (ObservingAnimator!=null)
                        {
                                if (value)
                                {
                                       ObservingAnimator.speed = 0;
                                }
                                else
                                {
                                        ObservingAnimator.speed = 1;
                                }


                        }



                }
        }

        private void Awake()
        {
                IDStateName = Animator.StringToHash(_stateName);
        }

    public override void Start()
	{
                base.Start();
                if (SimpleAnimator != null)
                {
                        SimpleAnimator.AnimatorMovementDelta += LinearAnimator_AnimatorMovementDelta;
                }
	}

        public void OnDestroy()
        {
                if (SimpleAnimator != null)
                {
                        SimpleAnimator.AnimatorMovementDelta -= LinearAnimator_AnimatorMovementDelta;
                }
        }

        /// <summary>
        /// With the default 0.01 scale, a delta of 10 moves the value from 0.5 to 0.6. Clamp01
        /// keeps it a valid normalized time.
        /// </summary>
        private void LinearAnimator_AnimatorMovementDelta(float movementDelta)
        {
                if (!ObserverActive)
                {
                        return;
                }
                if (ObservingAnimator==null)
                {
                        return;
                }
                
                _currentValue += movementDelta  * _speedAnimWing;
                _currentValue = Mathf.Clamp01(_currentValue);
        }

        /// <summary>
        /// Moves back toward 0.5 by _speedAnimToDefault per second without crossing it. From 0.6,
        /// with deltaTime 0.1 and speed 0.5, it becomes 0.55, and the clamp stops it at exactly
        /// 0.5.
        /// </summary>
        private void observerUpdate()
        {
                if (_currentValue>0.5)
                {
                        
                        _currentValue -= Time.deltaTime * _speedAnimToDefault;
                        _currentValue =  Mathf.Clamp(_currentValue ,0.5f,1);
                }
                else if(_currentValue<0.5)
                {
             
                        _currentValue += Time.deltaTime * _speedAnimToDefault;
                        _currentValue =  Mathf.Clamp(_currentValue ,0,0.5f);
                }


                if (ObservingAnimator!=null)
                {
                        // Restarts the state on layer 0 at the computed normalized time every
                        // active frame, so the clip holds that pose instead of playing on.
                        ObservingAnimator.Play(IDStateName, 0, _currentValue);

                }

        }
        private void Update()
        {
                if (ObserverActive)
                        observerUpdate();
        }
}
