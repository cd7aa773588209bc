/*
 * Extends the delta observer so that accumulated movement drives rotations. Each frame while
 * active, Update turns CurrentValue / TriggerValue into a phase, optionally inverts it and
 * reshapes it with ModificationCurve. When the result differs from the last applied phase, each
 * listed transform is set to an Euler angle interpolated between StartingAngles and EndingAngles.
 * Axes whose Use flag is off keep the transform's current angle, and UseLocalSpace chooses between
 * local and world rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeltaAnimatorObserverAndObjectRotation : DeltaAnimatorObserver
{
        [SerializeField]
        private Vector3 _startingAngles;
        [SerializeField]
        private Vector3 _endingAngles;
        [SerializeField]
        private bool _invertSourcePhase;
        [SerializeField]
        private bool _useX = true;
        [SerializeField]
        private bool _useY = true;
        [SerializeField]
        private bool _useZ = true;
        [SerializeField]
        private bool _useLocalSpace = true;
        [SerializeField]
        private AnimationCurve _modificationCurve = AnimationCurve.Linear (0, 0, 1, 1);

        /// <summary>
        /// The last curved phase applied. It starts at -1 so the first Update sets the angles, and
        /// a repeated phase skips the loop.
        /// </summary>
        private float
            _LastPhase = -1;

        public bool UseLocalSpace
        {
                get
                {
                        return _useLocalSpace;
                }

                set
                {
                        _useLocalSpace = value;
                }
        }


        [SerializeField]
        private List<Transform>
            _objectsToSet =
            new List<Transform>();

        public List<Transform> ObjectsToSet
        {
                get
                {
                        return _objectsToSet;
                }

                // A null assignment is ignored, so this setter never makes the list reference
                // null.
                set
                {
                        if (value == null)
                        {
                                return;
                        }
                        _objectsToSet = value;


                }
        }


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


        public bool UseZ
        {
                get
                {
                        return _useZ;
                }

                set
                {
                        _useZ = value;
                }
        }

        public bool UseY
        {
                get
                {
                        return _useY;
                }

                set
                {
                        _useY = value;
                }
        }

        public bool UseX
        {
                get
                {
                        return _useX;
                }

                set
                {
                        _useX = value;
                }
        }

        public Vector3 EndingAngles
        {
                get
                {
                        return _endingAngles;
                }

                set
                {
                        _endingAngles = value;
                }
        }

        public Vector3 StartingAngles
        {
                get
                {
                        return _startingAngles;
                }

                set
                {
                        _startingAngles = value;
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



        /// <summary>
        /// The phase can go past 1 because CurrentValue keeps growing beyond TriggerValue.
        /// Vector3.Lerp clamps its t to 0..1, so the angles stop at the start or end values.
        /// Reactivation resets CurrentValue, which sends the objects back to phase 0.
        /// </summary>
        public virtual void Update()
        {
                if (!ObserverActive)
                {
                        return;
                }
                updateObjectsByPhase(CurrentValue / TriggerValue);
        }

        private void updateObjectsByPhase(float Phase)
        {

                // Example with the default linear curve: CurrentValue 0.125 and TriggerValue 0.25
                // give phase 0.5, which inversion leaves at 0.5. A total of 0.2 gives 0.8, which
                // inversion turns into 0.2.
                float phase = Phase;

                if (InvertShourcePhase)
                {
                        phase = 1 - phase;
                }

                phase = ModificationCurve.Evaluate(phase);

                if (phase == _LastPhase)
                {
                        return;
                }

                _LastPhase = phase;

                if (ObjectsToSet == null)
                {
                        return;
                }

                for (int i = 0; i < ObjectsToSet.Count; i++)
                {
                        Transform cach = ObjectsToSet[i];

                        if (cach == null)
                        {
                                continue;
                        }


                        // Current angles come from eulerAngles in the chosen space, so an axis
                        // that is switched off is written back with this frame's own angle.
                        Vector3 current = UseLocalSpace ? cach.transform.localEulerAngles : cach.transform.eulerAngles;

                        // Example with only UseY on, StartingAngles (0, 0, 0), EndingAngles (0,
                        // 90, 0) and phase 0.5: x and z keep their current values and y becomes
                        // 45. Lerp works on each Euler component separately, so going from 350 to
                        // 10 passes through 180 instead of taking the short way.
                        Vector3 angleOne = new Vector3(UseX ? StartingAngles.x : current.x, UseY ? StartingAngles.y : current.y, UseZ ? StartingAngles.z : current.z);

                        Vector3 end = new Vector3(UseX ? EndingAngles.x : current.x, UseY ? EndingAngles.y : current.y, UseZ ? EndingAngles.z : current.z);

                        if (UseLocalSpace)
                        {
                                cach.transform.localRotation = Quaternion.Euler( Vector3.Lerp(angleOne, end, phase) );
                        }
                        else
                        {
                                cach.transform.rotation = Quaternion.Euler(Vector3.Lerp(angleOne, end, phase));
                        }
                }
        }


}
