/*
 * Models one door lock slot that carries an inside piece and an outside piece, each a transform
 * plus a shape kind, on top of the shared angular mechanism state. It offers a swap between inside
 * and outside within one lock and two three-way rotations of the outside piece across three locks,
 * which also carry the animator along with it. Only the shape and animator bookkeeping changes;
 * transforms are re-parented solely through changeInsideShapeParent.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

[Serializable]
public class Ch4_DoorLock : Ch4_BaseMovingMechanism
{
    public enum Shapes
    {
        Square, Triangle, Circle, Star, SquareWithLines, Hexagon
    }
    [SerializeField]
    private Shapes shapeInside;
    [SerializeField]
    private Shapes shapeOutside;
    [SerializeField]
    private Transform objectInside;
    [SerializeField]
    private Transform objectOutside;

    /// <summary>
    /// The setters are private, yet other Ch4_DoorLock instances can still use them, since C#
    /// private access is per type; the shift methods rely on this.
    /// </summary>
    private Transform ObjectInside
    {
        get => objectInside; set => objectInside = value;
    }
    private Transform ObjectOutSide { get => objectOutside; set => objectOutside = value; }
    public Shapes ShapeInside { get => shapeInside; private set => shapeInside = value; }
    private Shapes ShapeOutSide { get => shapeOutside; set => shapeOutside = value; }

    /// <summary>
    /// Swaps the inside and outside transform references and shape kinds of this lock; no transform
    /// is moved or re-parented.
    /// </summary>
    public void invertShapes()
    {
        Transform tmpTransform = ObjectInside;
        ObjectInside = ObjectOutSide;
        ObjectOutSide = tmpTransform;

        Shapes tmpShape = ShapeInside;
        ShapeInside = ShapeOutSide;
        ShapeOutSide = tmpShape;
    }

    /// <summary>
    /// Rotates the outside state one step: doorlock gets this lock's, doorlock1 gets doorlock's,
    /// and this lock gets doorlock1's. For example, outside shapes A, B and C on this, doorlock and
    /// doorlock1 become C, A and B.
    /// </summary>
    public void linearShiftToTheRight(Ch4_DoorLock doorlock, Ch4_DoorLock doorlock1)
    {
        Transform tmpTransformThis = ObjectOutSide;
        Transform tmpTransformRight = doorlock.ObjectOutSide;
        Transform tmpTransformLeft = doorlock1.ObjectOutSide;

        doorlock.ObjectOutSide = tmpTransformThis;

        doorlock1.ObjectOutSide = tmpTransformRight;

        ObjectOutSide = tmpTransformLeft;


        Shapes tmpShapeThis = ShapeOutSide;
        Shapes tmpShapeRight = doorlock.ShapeOutSide;
        Shapes tmpShapeLeft = doorlock1.ShapeOutSide;

        doorlock.ShapeOutSide = tmpShapeThis;

        doorlock1.ShapeOutSide = tmpShapeRight;

        ShapeOutSide = tmpShapeLeft;

        // The animator and LastUsedPhase travel with the outside piece, so a later drag resolves
        // to whichever lock now holds that animator.
        ActionAnimatorTriggerMovableAngular tmpAngularAnimatorThis = AngularAnimator;
        ActionAnimatorTriggerMovableAngular tmpAngularAnimatorRight = doorlock.AngularAnimator;
        ActionAnimatorTriggerMovableAngular tmpAngularAnimatorLeft = doorlock1.AngularAnimator;

        doorlock.AngularAnimator = tmpAngularAnimatorThis;

        doorlock1.AngularAnimator = tmpAngularAnimatorRight;

        AngularAnimator = tmpAngularAnimatorLeft;

        Phase tmpLastPhaseThis = LastUsedPhase;
        Phase tmpLastPhaseRight = doorlock.LastUsedPhase;
        Phase tmpLastPhaseLeft = doorlock1.LastUsedPhase;

        doorlock.LastUsedPhase = tmpLastPhaseThis;

        doorlock1.LastUsedPhase = tmpLastPhaseRight;

        LastUsedPhase = tmpLastPhaseLeft;
    }

    /// <summary>
    /// Rotates the other way: doorlock gets doorlock1's outside state, doorlock1 gets this lock's,
    /// and this lock gets doorlock's; A, B and C on this, doorlock and doorlock1 become B, C and A.
    /// </summary>
    public void changeShapesWithDoorLocksLeft(Ch4_DoorLock doorlock, Ch4_DoorLock doorlock1)
    {
        Transform tmpTransformThis = ObjectOutSide;
        Transform tmpTransformTop = doorlock.ObjectOutSide;
        Transform tmpTransformBotttom = doorlock1.ObjectOutSide;

        doorlock.ObjectOutSide = tmpTransformBotttom;

        doorlock1.ObjectOutSide = tmpTransformThis;

        ObjectOutSide = tmpTransformTop;


        Shapes tmpShapeThis = ShapeOutSide;
        Shapes tmpShapeTop = doorlock.ShapeOutSide;
        Shapes tmpShapeBottom = doorlock1.ShapeOutSide;

        doorlock.ShapeOutSide = tmpShapeBottom;

        doorlock1.ShapeOutSide = tmpShapeThis;

        ShapeOutSide = tmpShapeTop;

        // Only outside transform, outside shape and animator move here; inside state and
        // LastUsedPhase stay with each lock.
        ActionAnimatorTriggerMovableAngular tmpAngularAnimatorThis = AngularAnimator;
        ActionAnimatorTriggerMovableAngular tmpAngularAnimatorRight = doorlock.AngularAnimator;
        ActionAnimatorTriggerMovableAngular tmpAngularAnimatorLeft = doorlock1.AngularAnimator;

        doorlock.AngularAnimator = tmpAngularAnimatorLeft;

        doorlock1.AngularAnimator = tmpAngularAnimatorThis;

        AngularAnimator = tmpAngularAnimatorRight;
    }

    /// <summary>
    /// Unity's SetParent with one argument keeps the world position, so the inside piece does not
    /// jump when re-parented.
    /// </summary>
    public void changeInsideShapeParent(Transform parent)
    {
        ObjectInside.SetParent(parent);
    }

    /// <summary>
    /// Logs both object names and both shape kinds under the DEBUG tag.
    /// </summary>
    public void Debugg()
    {
        Logging.Log("ObjectInside: " + ObjectInside.name, LoggingTagsEnum.DEBUG);
        Logging.Log("ObjectOutside: " + ObjectOutSide.name, LoggingTagsEnum.DEBUG);
        Logging.Log("ShapeInside: " + ShapeInside, LoggingTagsEnum.DEBUG);
        Logging.Log("ShapeOutside: " + ShapeOutSide, LoggingTagsEnum.DEBUG);
    }
}
