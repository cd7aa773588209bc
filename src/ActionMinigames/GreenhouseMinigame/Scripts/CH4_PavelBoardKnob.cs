/*
 * A board knob that toggles between two stored local rotations, animating each flip with a
 * coroutine and a sound, and that can snap back to its starting orientation. Awake creates the
 * knob's own trigger sphere collider, disabled until other code turns it on, and a kinematic,
 * gravity-free rigidbody so trigger contacts register without physics moving the knob. Orientation
 * changes at once on Flip while the visible rotation follows over FlipAnimationTime. The two
 * orientation-line references let board code match the knob against the line being travelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CH4_PavelBoardKnob : MonoBehaviour
{ 
    [SerializeField]
    public CH4_PavelBoardKnobOrientationEnum Orientation;

    [SerializeField]
    public CH4_PavelBoardKnobOrientationEnum StartingOrientation;

    [SerializeField]
    public ActionAnimatorTriggerMovableLinear HorizontalOrientationLine;

    [SerializeField]
    public ActionAnimatorTriggerMovableLinear VerticalOrientationLine;

    [HideInInspector]
    public Collider KnobCollider;
    [HideInInspector]
    public Rigidbody RigidBdy;

    [SerializeField]
    private Vector3 HorizontalAngle = Vector3.zero;

    [SerializeField]
    private Vector3 VerticalAngle = new Vector3(90, 0, 0);
    
    [SerializeField]
    public float FlipAnimationTime = 1f;

    public string KnobRotationSound = "boardCircleRotate_S";

    private void Awake()
    {
        KnobCollider = gameObject.AddComponent<SphereCollider>();
        KnobCollider.isTrigger = true;
        KnobCollider.enabled = false;
        RigidBdy = gameObject.AddComponent<Rigidbody>();
        RigidBdy.useGravity = false;
        RigidBdy.isKinematic = true;
    }

    public void Flip()
    {
        // Orientation switches before the animation starts, so a second Flip mid-animation heads
        // back from the current in-between rotation. StopAllCoroutines keeps two flips from
        // fighting over the rotation.
        if (Orientation == CH4_PavelBoardKnobOrientationEnum.Horizontal)
        {
            Orientation = CH4_PavelBoardKnobOrientationEnum.Vertical;
            StopAllCoroutines();
            StartCoroutine(FlipRoutine(VerticalAngle));
        }
        else if(Orientation == CH4_PavelBoardKnobOrientationEnum.Vertical)
        {
            Orientation = CH4_PavelBoardKnobOrientationEnum.Horizontal;
            StopAllCoroutines();
            StartCoroutine(FlipRoutine(HorizontalAngle));
        }
    }

    public void InstantRestartToStartingPosition()
    {
        // Stopping any running flip keeps it from overwriting the instant rotation on a later
        // frame.
        StopAllCoroutines();
        Orientation = StartingOrientation;
        if (Orientation == CH4_PavelBoardKnobOrientationEnum.Horizontal)
        {
            transform.localRotation = Quaternion.Euler(HorizontalAngle);
        }
        else if(Orientation == CH4_PavelBoardKnobOrientationEnum.Vertical)
        {
            transform.localRotation = Quaternion.Euler(VerticalAngle);
        }
    }


    /// <summary>
    /// Blends from the rotation held at the start toward newAngle. With FlipAnimationTime 1 and a
    /// 0.25 s frame, phase is 0.25 on that frame. If FlipAnimationTime is 0 or less, the loop is
    /// skipped and the rotation snaps straight to the target.
    /// </summary>
    private IEnumerator FlipRoutine(Vector3 newAngle)
    {
        Quaternion startQuaternion = this.transform.localRotation;
        Quaternion endQuatertion = Quaternion.Euler(newAngle);

        AudioManager.Instance.PlayAudioSound(KnobRotationSound);


        float elapsedTime = 0f;

        while (elapsedTime < FlipAnimationTime)
        {
            elapsedTime += Time.deltaTime;

            float phase = elapsedTime / FlipAnimationTime;

            transform.localRotation = Quaternion.Lerp(startQuaternion, endQuatertion, phase);

            yield return null;
        }

        // The last frame's phase can exceed 1, which Quaternion.Lerp clamps; this assignment
        // guarantees the exact target rotation.
        transform.localRotation = endQuatertion;
    }
}
