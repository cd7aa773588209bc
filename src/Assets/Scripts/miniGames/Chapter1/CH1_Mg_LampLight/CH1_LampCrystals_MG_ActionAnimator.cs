/*
 * Runs a crystal-rotation mini game by passing drag input to the angular animator of the crystal
 * whose action object was grabbed. While a drag is active, only the light rays of the whole
 * crystal chain are refreshed. On release, a coroutine checks the dragged crystal each frame until
 * its angular speed reaches zero. It then refreshes rays and particles and calls CheckEndMG. The
 * shared finishMovement flag is false while that wait runs, and update and finish calls are not
 * forwarded during that time. A new InitActionAnimation cancels the wait and resets the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CH1_LampCrystals_MG_ActionAnimator : Base_MG_ActionAnimator
{
    CH1_LampCrystals_MG_CrystalDesc currentDesc;
    bool finishMovement = true;

    [SerializeField] private List<CH1_LampCrystals_MG_CrystalDesc> _crystalDescriptors = new List<CH1_LampCrystals_MG_CrystalDesc>();
    public List<CH1_LampCrystals_MG_CrystalDesc> CrystalDescriptors { get { return _crystalDescriptors; } set { _crystalDescriptors = value; } }

    /// <summary>
    /// Returns the first non-null descriptor whose CrystalActionObject matches by plain linear
    /// search. Returns null for null input or no match, and later calls then do nothing.
    /// </summary>
    CH1_LampCrystals_MG_CrystalDesc FindTower(ActionObject actionObject)
    {
        if (actionObject == null)
            return null;
 
        for (int i = 0; i < CrystalDescriptors.Count; i++)
        {
            if (CrystalDescriptors[i] == null) continue;
            if (CrystalDescriptors[i].CrystalActionObject == actionObject)
                return CrystalDescriptors[i];
        }

        return null;
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);
        // Cancels any pending end-of-movement wait, so the previously released crystal never gets
        // its final refresh or CheckEndMG call from that wait.
        StopAllCoroutines();
        finishMovement = true;
        currentDesc = FindTower(from);
        if (currentDesc == null || currentDesc.CrystalAngularAnim == null) return;
        currentDesc.CrystalAngularAnim.InitActionAnimation(firstPointOnInputPlane, from);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);

        if (currentDesc == null || currentDesc.CrystalAngularAnim == null) return;

        if (finishMovement) 
        {
            // Only rays are updated during the drag, and particles change only once movement has
            // ended.
            SetObjects(true, false);
            currentDesc.CrystalAngularAnim.UpdateActionAnimation(newInputPlanePoint, from);
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);

        if (currentDesc == null || currentDesc.CrystalAngularAnim == null) return;

        if  (finishMovement) 
        {
            currentDesc.CrystalAngularAnim.FinishingActionAnimation(from);
            // The coroutine clears finishMovement as its first step, which blocks update and
            // finish forwarding until the crystal stops.
            StartCoroutine(ActiveWaitToEndMovement());
        }
    }

    /// <summary>
    /// Checks the speed, then yields until the end of the frame, so at least one frame passes even
    /// if the crystal is already still.
    /// </summary>
    IEnumerator ActiveWaitToEndMovement()
    {

        finishMovement = false;
        while (!finishMovement)
        {
            finishMovement = checkFinishMovementCurrentAnnimator();
            yield return new WaitForEndOfFrame();
        }

        SetObjects(true, true);
        CheckEndMG();
    }

    public override void Start()
    {
        base.Start();

        for (int i = 0; i < CrystalDescriptors.Count; i++)
        {
            if (CrystalDescriptors[i] == null) continue;

            for (int o = 0; o < CrystalDescriptors[i].ParticlesWhenInCorrectPosition.Count; o++)
            {
                if (CrystalDescriptors[i].ParticlesWhenInCorrectPosition[o] == null) continue;
                CrystalDescriptors[i].ParticlesWhenInCorrectPosition[o].Simulate(0);
            }
        }

        Debug.Log("HOT FIX Particle by sa inak nezobrazovali .. maybe unity BUG ");
    }

    /// <summary>
    /// Treats descriptors as a chain in list order: once one crystal is outside its correct phase
    /// range, every later crystal is shown as not correct. Example: in-range results true, false,
    /// true are displayed as true, false, false.
    /// </summary>
    void SetObjects(bool rays, bool particles) 
    {
        bool readyForDiactivation = false;
        bool valueBefore = true;
        for (int i = 0; i < CrystalDescriptors.Count; i++)
        {
            if (CrystalDescriptors[i] == null) continue;

           bool val =  PhaseInfo.IsInPhaseRange(CrystalDescriptors[i].CrystalAngularAnim.CurrentPhase, CrystalDescriptors[i].CorrectCrystalPosition);

           if (rays)
           {
                SetObjectsOnDescRays(CrystalDescriptors[i], readyForDiactivation ? false : val, valueBefore);
           }

           if (particles)
           {
                SetObjectsOnDescParticles(CrystalDescriptors[i], readyForDiactivation ? false : val, valueBefore);
           }

            // valueBefore carries the displayed state of the previous crystal, and starts as true
            // for the first one.
            valueBefore = readyForDiactivation ? false : val;

            if (val == false)
            {
                readyForDiactivation = true;
            }
        }
    }
      
    private void SetObjectsOnDescRays(CH1_LampCrystals_MG_CrystalDesc desc, bool val, bool valueBefore)
    {
        if (desc == null) return;

        for (int i = 0; i < desc.CorrectRay.Count; i++)
        {
            if (desc.CorrectRay[i] == null) continue;
            desc.CorrectRay[i].SetActive(val);
        }
        
        // Lights the not-correct ray only on the first incorrect crystal in the chain. In the
        // true, false, false example, only the second crystal shows it.
        if (desc.NotCorrectRay != null) desc.NotCorrectRay.SetActive(val == false && valueBefore);
    }

    private void SetObjectsOnDescParticles(CH1_LampCrystals_MG_CrystalDesc desc, bool val, bool valueBefore)
    {
        if (desc == null) return;

        if (val)
        {
            for (int i = 0; i < desc.ParticlesWhenInCorrectPosition.Count; i++)
            {
                if (desc.ParticlesWhenInCorrectPosition[i] == null) continue;
                desc.ParticlesWhenInCorrectPosition[i].Play();
            }
        }
        else
        {
            for (int i = 0; i < desc.ParticlesWhenInCorrectPosition.Count; i++)
            {
                if (desc.ParticlesWhenInCorrectPosition[i] == null) continue;
                desc.ParticlesWhenInCorrectPosition[i].Stop();
            }
        }

    }

    /// <summary>
    /// Skips null descriptors and those without an animator, so an empty or fully skipped list
    /// counts as finished.
    /// </summary>
    protected override bool IsMGFinished()
    {
        for (int i = 0; i < CrystalDescriptors.Count; i++)
        {
            if (CrystalDescriptors[i] == null) continue;
            if (CrystalDescriptors[i].CrystalAngularAnim == null) continue;

            if (PhaseInfo.IsInPhaseRange(CrystalDescriptors[i].CrystalAngularAnim.CurrentPhase, CrystalDescriptors[i].CorrectCrystalPosition) == false) return false;
        }

        return true;
    }

    private bool checkFinishMovementCurrentAnnimator()
    {
        if (currentDesc == null || currentDesc.CrystalAngularAnim == null) return true;

        // Zero or negative speed counts as stopped. A missing descriptor or animator ends the wait
        // at once.
        return currentDesc.CrystalAngularAnim.AngularSpeedOfActionObject <= 0 ? true : false;
    }
}

/// <summary>
/// Serializable so Unity can store and edit the descriptor list on the animator component.
/// </summary>
[System.Serializable]
public class CH1_LampCrystals_MG_CrystalDesc
{
    public ActionObject CrystalActionObject;
    public ActionAnimatorTriggerMovableAngular CrystalAngularAnim;
    public PhaseInfo CorrectCrystalPosition;

    public GameObject NotCorrectRay;
    public List<ParticleSystem> ParticlesWhenInCorrectPosition = new List<ParticleSystem>();

    public List<GameObject> CorrectRay = new List<GameObject>();

}
