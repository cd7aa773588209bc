/*
 * Moves or turns one transform, or both, between two reference transforms according to an animator
 * phase. LateUpdate reads SimpleAnimator.CurrentPhase each active frame, and
 * setObserverByCustomPhase accepts an outside phase. Both go through updateObjectsByPhase, which
 * shapes the phase with the curve, can invert it, and interpolates world position and rotation.
 * The start and end poses are read live, so moving either reference transform moves the result
 * too.
 */
using UnityEngine;

public class ObserveAndSetPositionObjectLinear : BaseObserver, ObserverSimpleAnimator
{
        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase  _simpleAnimator;

        [SerializeField]
        private Transform _objectToSet;

        [SerializeField]
        private Transform _start;
        [SerializeField]
        private Transform _end;

        /// <summary>
        /// _position and _angle are independent: either, both or neither may be applied.
        /// </summary>
        [SerializeField]
        private bool _position = true;
        [SerializeField]
        private bool _angle = false;

        [SerializeField]
        private bool _invertSourcePhase;

        [SerializeField]
        private AnimationCurve _modificationCurve = AnimationCurve.Linear (0, 0, 1, 1);

        public bool InvertShourcePhase
        {
                get
                {
                        return _invertSourcePhase;
                }

                set
                {
                        _invertSourcePhase = value;
                }
        }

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

        public Transform ObjectToSet
        {
                get
                {
                        return _objectToSet;
                }

                set
                {
                        _objectToSet = value;
                }
        }

        public Transform EndTransform
        {
                get
                {
                        return _end;
                }

                set
                {
                        _end = value;
                }
        }

        public Transform StartTransform
        {
                get
                {
                        return _start;
                }

                set
                {
                        _start = value;
                }
        }

        public AnimationCurve ModificationCurve
        {
                get
                {
                        return _modificationCurve;
                }

                set
                {
                        _modificationCurve = value;
                }
        }

        public bool Angle
        {
                get
                {
                        return _angle;
                }

                set
                {
                        _angle = value;
                }
        }

        public bool Position
        {
                get
                {
                        return _position;
                }

                set
                {
                        _position = value;
                }
        }

        /// <summary>
        /// Rewrites the pose every active frame, with no last-phase check like the angle observers
        /// have.
        /// </summary>
        private void LateUpdate()
        {
                if (!ObserverActive)
                {
                        return;
                }
                if (SimpleAnimator == null)
                {
                        return;
                }
                updateObjectsByPhase(SimpleAnimator.CurrentPhase);
        }

        private void updateObjectsByPhase(float Phase)
        {
                // All three transforms are required; if any is missing the call does nothing.
                if (ObjectToSet == null) {
                        return;
                }
                if (StartTransform == null)
                        {
                        return;
                }
                if (EndTransform == null) {
                        return;
                }
                float phase = Phase;

                // The curve comes first, and inversion is applied at each point of use below.
                phase = ModificationCurve.Evaluate(phase);


                if (Position) {
                        // Vector3.Lerp clamps its factor. Start (0,0,0), end (10,0,0) and phase
                        // 0.3 give (3,0,0), or (7,0,0) when inverted.
                        ObjectToSet.transform.position = Vector3.Lerp(StartTransform.transform.position, EndTransform.transform.position, InvertShourcePhase ? 1 - phase : phase);
                }

                if (Angle) {
                        // Quaternion.Lerp blends the two world rotations with its factor clamped
                        // to 0..1 and returns a normalized result.
                        ObjectToSet.transform.rotation = Quaternion.Lerp(StartTransform.transform.rotation, EndTransform.transform.rotation, InvertShourcePhase ? 1 - phase : phase);
                }
        }

        /// <summary>
        /// A pose set from an outside phase lasts only until the next active LateUpdate with an
        /// animator assigned overwrites it.
        /// </summary>
        public void setObserverByCustomPhase(float customPhase)
        {
                updateObjectsByPhase(customPhase);
        }

}
