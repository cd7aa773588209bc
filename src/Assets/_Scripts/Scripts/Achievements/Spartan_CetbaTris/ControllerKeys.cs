/*
 * Lets the player press instrument keys by clicking them. Awake subscribes to the input manager's
 * click-down event, and the handler acts only while REFLNODE_inControlKeysStage has switched the
 * stage flag on. A pointer raycast that hits a collider listed in longKeys or shortKeys starts a
 * coroutine. The coroutine tilts the collider's parent around local X and back; each leg lasts
 * DurationRotation and is shaped by phaseCurveRotation. While a press runs, camera manipulation is
 * blocked. Custom signals go to the current stage's logic handler at the start and end of each
 * press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerKeys : MonoBehaviour
{
    [SerializeField]
    private float DurationRotation;

    [SerializeField]
    private List<Collider> longKeys = new List<Collider>();
    [SerializeField]
    private List<Collider> shortKeys = new List<Collider>();


    [Header("Rotation keys info")]
    [SerializeField]
    private AnimationCurve phaseCurveRotation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    /// <summary>
    /// Tilt offsets added to the key's current local Euler angles: 5 degrees for long keys and 3
    /// for short keys.
    /// </summary>
    private Vector3 endLongKeyRotation = new Vector3(5, 0, 0);
    private Vector3 endShortKeyRotation = new Vector3(3, 0, 0);
    [SerializeField]
    private string initSound = string.Empty;

    private const string CHECK_PEDAL_READY = "CheckPedalReady";
    private const string START_CLICK_KEY = "StartPushKey";
    private const string END_CLICK_KEY = "EndPushKey";

    private bool isInControlStageKeys;

    /// <summary>
    /// The only subscription is made here; isInControlStageKeys decides whether a click does
    /// anything.
    /// </summary>
    private void Awake()
    {
        MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += Instance_ClickedDown;
    }

    private void Instance_ClickedDown(InputInfoAdvanced info)
    {
        if (isInControlStageKeys)
        {
            Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 50.0f, ~(1 << LayerMask.NameToLayer("BBT"))))
            {
                Collider collider = hit.collider.GetComponent<Collider>();



                // The init sound plays for any hit within the mask, even when the collider is in
                // neither key list.
                if (!string.IsNullOrEmpty(initSound))
                {
                    MonoSingleton<AudioManager>.Instance.PlayAudioSound(initSound);
                }

                if (longKeys.Contains(collider))
                {
                    // The rotation goes to the collider's parent, so each key collider must sit
                    // under the transform that acts as its pivot.
                    rotateViolaKey(collider.transform.parent.gameObject, endLongKeyRotation);
                }
                else if (shortKeys.Contains(collider))
                {
                    rotateViolaKey(collider.transform.parent.gameObject, endShortKeyRotation);
                }


            }
        }
    }

    private void rotateViolaKey(GameObject rotatingObject, Vector3 rotationEnd)
    {
        Quaternion StartObjectRotation = rotatingObject.transform.localRotation;
        // The start pose is read when the click happens. For example, a long key at (0,0,0)
        // targets (5,0,0). A click during a running press captures the partly tilted pose as its
        // start.
        Quaternion EndObjectRotation = Quaternion.Euler(rotatingObject.transform.localRotation.eulerAngles + rotationEnd);

        StartCoroutine(rotateViolaKey(rotatingObject, StartObjectRotation, EndObjectRotation));
    }

    private IEnumerator rotateViolaKey(GameObject rotatingObject, Quaternion StartObjectRotation, Quaternion EndObjectRotation)
    {
        float ElapsedTime = 0;
        sendCustomSignal(START_CLICK_KEY);
        MonoSingleton<InputActionManager>.Instance.CanManipulteCamera = false;
        // If DurationRotation is zero or less, both loops are skipped and only the final reset and
        // the signals run. With 0.2 seconds at about 0.016 seconds per frame, each leg takes
        // around 13 frames.
        while (ElapsedTime < DurationRotation)
        {
            ElapsedTime += Time.deltaTime;
            float rawPhase = Mathf.Clamp01(ElapsedTime / DurationRotation);
            rotatingObject.transform.localRotation = Quaternion.Lerp(StartObjectRotation, EndObjectRotation, phaseCurveRotation.Evaluate(rawPhase));
            // Each loop pass waits until the end of the current frame, so the key advances once
            // per frame.
            yield return new WaitForEndOfFrame();
        }
        ElapsedTime = 0;
        // The second leg mirrors the first, lerping from the tilted pose back to the start.
        while (ElapsedTime < DurationRotation)
        {
            ElapsedTime += Time.deltaTime;
            float rawPhase = Mathf.Clamp01(ElapsedTime / DurationRotation);
            rotatingObject.transform.localRotation = Quaternion.Lerp(EndObjectRotation, StartObjectRotation, phaseCurveRotation.Evaluate(rawPhase));
            yield return new WaitForEndOfFrame();
        }
        // Camera control comes back before the exact start rotation is restored. That reset
        // removes any leftover from the last lerp step.
        MonoSingleton<InputActionManager>.Instance.CanManipulteCamera = true;
        rotatingObject.transform.localRotation = StartObjectRotation;
        // END_CLICK_KEY is sent before CHECK_PEDAL_READY, so the logic handler sees the end of the
        // press first.
        sendCustomSignal(END_CLICK_KEY);
        sendCustomSignal(CHECK_PEDAL_READY);
    }

    private void sendCustomSignal(string signal)
    {
        // Each signal is wrapped in a new CustomSignalEventData and handed to the current stage's
        // logic handler, so a current stage must exist.
        CustomSignalEventData data = new CustomSignalEventData();
        data.CustomSignal = signal;
        MonoSingleton<StageManager>.Instance.CurrentStageControl.LogicHandler.NewEvent(data);
    }

    /// <summary>
    /// Gate for the click handler. Presses that are already running continue after it is switched
    /// off.
    /// </summary>
    public void REFLNODE_inControlKeysStage(bool enabled)
    {
        isInControlStageKeys = enabled;
    }
}
