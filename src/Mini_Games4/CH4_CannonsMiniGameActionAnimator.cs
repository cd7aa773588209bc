/*
 * Loads a cannon by drag and drop, gunpowder first and then the ball. Picking up either part
 * disables both parts' colliders and puts the dragged one on the drag layer. On release, a raycast
 * checks for PlaceForParts. The two loaded flags then choose between a loading animation, a custom
 * signal and a reset. Loading slides the part from LoadingCannonMAS to LoadingCannonMAE while
 * stage transitions and the rotator collider are blocked, then returns both parts to the local
 * positions captured in Start. Taking the ball starts a cooldown the length of
 * CannonBallLoadAnimationClip; a reset during that time hides the ball and finishes at cooldown
 * end.
 */
using System.Collections;
using UnityEngine;

public class CH4_CannonsMiniGameActionAnimator : Base_MG_ActionAnimator
{
    [Header("Parts")]
    public ActionObject GunPowderAO;
    public ParticleSystem GunPowderParticle;
    public ActionObject CannonBallAO;
    public AnimationClip CannonBallLoadAnimationClip;

    [Header("PlaceForParts")]
    public Collider PlaceForParts;

    [Header("Loading Cannon")]
    public GameObject LoadingCannonMAS;
    public GameObject LoadingCannonMAE;
    [Range(0.5f, 5.0f)]
    public float LoadingDuration = 1.5f;
    public AnimationCurve LoadingCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    [Header("Cannon Rotator Collider")]
    public Collider CannonRotator;

    [Header("Parts Layers")]
    public string LayerOnDrag = "InvObj3DDragObject";
    public string LayerOnDefault = "ActionObjects";

    /// <summary>
    /// Captured once in Start. Every reset restores these local positions.
    /// </summary>
    private Vector3 GunPowderStartPositionLocal;
    private Vector3 CannonBallstartPositionLocal;

    private ActionObject CurrentActionObject;

    /// <summary>
    /// True while TakeBallCooldown runs. A ball reset during that time is deferred.
    /// </summary>
    private bool TakeBallOnCooldown;
    /// <summary>
    /// Set when a ball reset is requested during the cooldown. Cleared when the cooldown performs
    /// that reset, or when the ball is picked up again.
    /// </summary>
    private bool ResetBallWhenCooldownFinished;
    private bool GunPowderLoaded;
    private bool CannonBallLoaded;

    public void REFLNODE_EmptyCanon()
    {
        // Clears only the flags and does not move either part.
        GunPowderLoaded = false;
        CannonBallLoaded = false;
    }

    public override void Start()
    {
        base.Start();

        GunPowderStartPositionLocal = GunPowderAO.transform.localPosition;
        CannonBallstartPositionLocal = CannonBallAO.transform.localPosition;
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);

        CurrentActionObject = from;

        // Both colliders are disabled whichever part is grabbed, so the other part cannot be
        // picked up mid-drag and the release raycast is not blocked by the dragged one.
        if (GunPowderAO.ActionObjectCollider != null)
        {
            GunPowderAO.ActionObjectCollider.enabled = false;
        }

        if (CannonBallAO.ActionObjectCollider != null)
        {
            CannonBallAO.ActionObjectCollider.enabled = false;
        }

        if (CurrentActionObject == CannonBallAO)
        {
            SendMinigameCustomSignal("takeBall");
            StartCoroutine(TakeBallCooldown());

            // StartCoroutine has already set TakeBallOnCooldown synchronously. This drops any
            // deferred reset left over from an earlier pickup.
            ResetBallWhenCooldownFinished = false;
        }
        else if (CurrentActionObject == GunPowderAO)
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound("Pick gunpowder (S)");
            GunPowderParticle.Play();
        }

        CurrentActionObject.gameObject.layer = LayerMask.NameToLayer(LayerOnDrag);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        if (CurrentActionObject != null)
        {
            CurrentActionObject.transform.position = UpdatedInputPlaneHit;
        }
    }

    public override void MinigameEnter()
    {
        base.MinigameEnter();
        PlaceForParts.enabled = true;
    }

    public override void MinigameExit()
    {
        base.MinigameExit();
        PlaceForParts.enabled = false;
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        // Cleared before the base call, whereas CurrentActionObject stays set after release.
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);

        Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 50.0f, ~(1 << LayerMask.NameToLayer("BBT"))))
        {
            Collider HitCollider = hit.collider.GetComponent<Collider>();

            if (HitCollider == PlaceForParts)
            {
                // Outcomes by part: gunpowder with the ball loaded signals cannonAlreadyLoaded,
                // with powder loaded signals dontNeedMoreGunpowder, and otherwise loads. The ball
                // with the ball loaded signals cannonAlreadyLoaded, with powder loaded loads and
                // signals cannonLoaded, and otherwise signals missingGunpowder.
                if (from == GunPowderAO)
                {
                    if (CannonBallLoaded)
                    {
                        SendMinigameCustomSignal("cannonAlreadyLoaded");
                        GenericResetOfBallAndPowder();
                    }
                    else if (GunPowderLoaded)
                    {
                        SendMinigameCustomSignal("dontNeedMoreGunpowder");
                        GenericResetOfBallAndPowder();
                    }
                    else
                    {
                        StartCoroutine(LoadingObjectToCannon(GunPowderAO.gameObject));
                        MonoSingleton<AudioManager>.Instance.PlayAudioSound("Drop gunpowder (S)");
                        // The flag is set at once, while the loading coroutine is still moving the
                        // part.
                        GunPowderLoaded = true;
                    }
                }
                else if (from == CannonBallAO)
                {
                    if (CannonBallLoaded)
                    {
                        SendMinigameCustomSignal("cannonAlreadyLoaded");
                        GenericResetOfBallAndPowder();
                    }
                    else if (GunPowderLoaded)
                    {
                        StartCoroutine(LoadingObjectToCannon(CannonBallAO.gameObject));
                        CannonBallLoaded = true;
                        SendMinigameCustomSignal("cannonLoaded");
                    }
                    else
                    {
                        SendMinigameCustomSignal("missingGunpowder");
                        GenericResetOfBallAndPowder();
                    }
                }
            }
            else
            {
                GenericResetOfBallAndPowder();
            }
        }
        else
        {
            GenericResetOfBallAndPowder();
        }
    }

    private void ResetCannonBall()
    {
        // Shows the renderer again if GenericResetCannonBall hid it during the cooldown.
        CannonBallAO.GetComponent<Renderer>().enabled = true;
        CannonBallAO.transform.localPosition = CannonBallstartPositionLocal;
        // Outside the minigame the ball keeps its collider disabled.
        if (CurrentlyInMinigame && CannonBallAO.ActionObjectCollider != null)
        {
            CannonBallAO.ActionObjectCollider.enabled = true;
        }
        CannonBallAO.gameObject.layer = LayerMask.NameToLayer(LayerOnDefault);
    }

    private IEnumerator TakeBallCooldown()
    {
        TakeBallOnCooldown = true;
        // Waits exactly the length of the ball-loading clip.
        yield return new WaitForSeconds(CannonBallLoadAnimationClip.length);
        TakeBallOnCooldown = false;
        // Performs the reset that GenericResetCannonBall put off while the cooldown was active.
        if (ResetBallWhenCooldownFinished)
        {
            ResetCannonBall();
            ResetBallWhenCooldownFinished = false;
        }
    }

    private void GenericResetGunPowder()
    {
        // The gunpowder goes back to its start position only when it has a collider, since the
        // same null check guards both steps.
        if (GunPowderAO.ActionObjectCollider != null)
        {
            GunPowderAO.transform.localPosition = GunPowderStartPositionLocal;
        }
        if (GunPowderAO.ActionObjectCollider != null)
        {
            GunPowderAO.ActionObjectCollider.enabled = true;
        }
        // Stops the particle effect started when the gunpowder was picked up.
        GunPowderParticle.Stop();
        GunPowderAO.gameObject.layer = LayerMask.NameToLayer(LayerOnDefault);
    }

    private void GenericResetCannonBall()
    {
        // During the cooldown the ball is hidden and parked 100 units below the world origin until
        // the deferred reset runs.
        if (TakeBallOnCooldown)
        {
            ResetBallWhenCooldownFinished = true;
            CannonBallAO.GetComponent<Renderer>().enabled = false;
            CannonBallAO.transform.position = Vector3.up * -100f;
        }
        else
        {
            ResetCannonBall();
        }
    }

    private void GenericResetOfBallAndPowder()
    {
        // Both parts are reset whichever one was dragged.
        GenericResetGunPowder();
        GenericResetCannonBall();
    }

    private IEnumerator LoadingObjectToCannon(GameObject whatToLoad)
    {
        float elapsedTime = 0.0f;
        float phase;

        whatToLoad.layer = LayerMask.NameToLayer(LayerOnDefault);

        // Stage transitions and the cannon rotator stay blocked until the loading motion ends.
        MonoSingleton<StageManager>.Instance.CanTransitionStage = false;
        CannonRotator.enabled = false;
        while (elapsedTime < LoadingDuration)
        {
            elapsedTime += Time.deltaTime;
            // For example, with LoadingDuration 1.5 and 0.75 s elapsed, the phase is 0.5. On the
            // last frame the phase can slightly exceed 1.
            phase = elapsedTime / LoadingDuration;

            whatToLoad.transform.position = Vector3.Lerp(LoadingCannonMAS.transform.position, LoadingCannonMAE.transform.position, LoadingCurve.Evaluate(phase));
            yield return null;
        }

        MonoSingleton<StageManager>.Instance.CanTransitionStage = true;
        CannonRotator.enabled = true;
        // The loaded part returns to its start spot, but GunPowderLoaded and CannonBallLoaded stay
        // true until REFLNODE_EmptyCanon clears them.
        GenericResetOfBallAndPowder();
    }
}
