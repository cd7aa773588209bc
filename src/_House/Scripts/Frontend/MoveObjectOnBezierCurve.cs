/*
 * Moves a model along a Bezier curve over a set duration, with progress shaped by an animation
 * curve, then optionally hides it. Starting again cancels any running animation first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveObjectOnBezierCurve : MonoBehaviour
{
    public BezierCurve BezCurve;
    public GameObject ModelRoot;
    public float AnimatonDuration = 5f;
    public AnimationCurve AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public bool TurnOffAthTheEnd = true;

    public void REFLNODE_StartModelAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(AnimationRoutine());
    }

    System.Collections.IEnumerator AnimationRoutine()
    {
        if (BezCurve != null && ModelRoot != null)
        {
            float elapsedTime = 0;
            
            // A zero or negative duration skips everything, so the model is neither shown nor
            // hidden.
            if (AnimatonDuration > 0f)
            {
                ModelRoot.SetActive(true);

                while (elapsedTime <= AnimatonDuration)
                {
                    elapsedTime += Time.deltaTime;
                    // Time is added before dividing, so the last frame can pass a phase above 1,
                    // e.g. (4.99 + 0.02) / 5 = 1.002.
                    float phase = elapsedTime / AnimatonDuration;
                    float truePhase = AnimationCurve.Evaluate(phase);

                    Vector3 normalDump;
                    Quaternion newRotation;
                    Vector3 newPosition = BezCurve.EvaluatePositionOnCurve(truePhase, out normalDump, out newRotation, 10);

                    ModelRoot.transform.position = newPosition;
                    ModelRoot.transform.rotation = newRotation;

                    yield return 0;
                }

                if (TurnOffAthTheEnd)
                {
                    ModelRoot.SetActive(false);
                }
            }
        }
    }
}
