/*
 * Turns this object toward the current primary camera's source, with a weight that blends the
 * effect in and out. Start creates a child helper object. While following is on, each LateUpdate
 * puts the helper at a fixed rest point and pulls it toward the camera source by FollowWeight.
 * This object then looks at the helper and applies AngleCorrectionsForObject. The REFLNODE methods
 * stop any transition in progress and ramp FollowWeight toward 1 or 0 over TransitionDuration.
 */
using UnityEngine;
using System.Collections;

public class FollowCameraSource : MonoBehaviour
{
    public Vector3 AngleCorrectionsForObject = new Vector3(0f, -90f, -90f);
    public Vector3 AngleCorrectionsForTemp = new Vector3(-90f, 0f, 90f);

    public float TransitionDuration = 1f;
    public AnimationCurve TransitionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    bool FollowActive = false;
    float FollowWeight = 0f;

    GameObject FollowCameraSourceTempObject = null;

    void Start()
    {
        FollowCameraSourceTempObject = new GameObject(this.name + "-FollowCameraSourceTempObject");
        FollowCameraSourceTempObject.transform.SetParent(this.transform);
    }

    public void REFLNODE_StartFollowing()
    {
        StopAllCoroutines();
        StartCoroutine(StartFollowRoutine());
    }

    public void REFLNODE_EndFollowing()
    {
        StopAllCoroutines();
        StartCoroutine(EndFollowRoutine());
    }

    void LateUpdate()
    {
        if (FollowActive)
        {
            // Correction for temp object look at
            FollowCameraSourceTempObject.transform.localPosition = Vector3.zero;
            FollowCameraSourceTempObject.transform.localRotation = Quaternion.identity;
            FollowCameraSourceTempObject.transform.Rotate(AngleCorrectionsForTemp);
            // The rest point is one unit along the helper's forward axis after the temp rotation.
            // The object aims there when FollowWeight is 0.
            FollowCameraSourceTempObject.transform.Translate(Vector3.forward, Space.Self);

            if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
            {
                // A weight of 0 leaves the helper at the rest point, and a weight of 1 puts it
                // exactly on the camera source. Values in between aim part of the way.
                FollowCameraSourceTempObject.transform.position = Vector3.Lerp(FollowCameraSourceTempObject.transform.position, MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraSource.transform.position, FollowWeight);
                this.transform.LookAt(FollowCameraSourceTempObject.transform);

                // rotation of the object
                this.transform.Rotate(AngleCorrectionsForObject);
            }
        }
    }

    IEnumerator StartFollowRoutine()
    {
        FollowActive = true;

        // A zero duration skips the loop and snaps straight to the final weight, which also avoids
        // dividing by zero.
        if (TransitionDuration != 0)
        {
            // Starting from the current weight lets an interrupted transition reverse without a
            // jump. For example, ending at weight 0.4 and then starting again ramps from 0.4 to 1.
            float StartWeight = FollowWeight;
            float ElapsedTime = 0;
            while (ElapsedTime < TransitionDuration)
            {
                ElapsedTime += Time.deltaTime;
                FollowWeight = Mathf.Lerp(StartWeight, 1, TransitionCurve.Evaluate(ElapsedTime / TransitionDuration));
                yield return 0;
            }
        }
        // The last loop frame can overshoot, or the curve may not end at 1, so the weight is set
        // exactly here.
        FollowWeight = 1;
    }

    IEnumerator EndFollowRoutine()
    {
        if (TransitionDuration != 0)
        {
            float StartWeight = FollowWeight;
            float ElapsedTime = 0;
            while (ElapsedTime < TransitionDuration)
            {
                ElapsedTime += Time.deltaTime;
                FollowWeight = Mathf.Lerp(StartWeight, 0, TransitionCurve.Evaluate(ElapsedTime / TransitionDuration));
                yield return 0;
            }
        }
        FollowWeight = 0;
        // Following is turned off only after the weight reaches 0, so LateUpdate keeps easing the
        // object during the fade-out.
        FollowActive = false;
    }
}
