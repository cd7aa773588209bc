/*
 * Turns ObjectToRotate about one of its axes by each movement delta the linked animator reports,
 * multiplied by Modificator, while the observer is active. Start subscribes to the animator's
 * AnimatorMovementDelta event and OnDestroy unsubscribes. No total is kept, so each delta rotates
 * the object at once and negative deltas turn it back.
 */
using UnityEngine;

public class DeltaAnimatorRotatesObjectObserver : BaseObserver
{
        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase _linearAnimator;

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

        public GameObject ObjectToRotate;
        public enum Axis { X, Y, Z};

        public Axis AxisOfRotation;

        public float Modificator = 1;


        public override void Start()
        {
                base.Start();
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
        /// Transform.Rotate with an axis and an angle works in the object's own space and takes
        /// degrees: a delta of 0.1 with Modificator 100 turns 10 degrees. AxisOfRotation picks
        /// right, up or forward.
        /// </summary>
        private void LinearAnimator_AnimatorMovementDelta(float movementDelta)
        {
                if (!ObserverActive)
                {
                        return;
                }

                switch (AxisOfRotation)
                {
                        case Axis.X:
                                ObjectToRotate.transform.Rotate(Vector3.right, movementDelta * Modificator);
                                break;
                        case Axis.Y:
                                ObjectToRotate.transform.Rotate(Vector3.up, movementDelta * Modificator);
                                break;
                        case Axis.Z:
                                ObjectToRotate.transform.Rotate(Vector3.forward, movementDelta * Modificator);
                                break;
                }
        }
}
