/*
 * Runs a drag-and-drop step that places printed scrolls. When a drag starts, a copy of the
 * printed-scroll prefab is spawned at the start transform, and the resting scroll and its optional
 * shadow are hidden. While the drag goes on, the copy follows the input-plane point. On release, a
 * raycast from the pointer decides the outcome. A drop on placeCollider reveals the next
 * pre-placed scroll from printedScrolls and calls CheckEndMG; any other result shows the hidden
 * originals again. The dragged copy is destroyed in both cases.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement_PrintPressMovingPrintedScroll : Base_MG_ActionAnimator
{
    [SerializeField]
    [Header("PlaceCollider")]
    private Collider placeCollider;

    [SerializeField]
    [Header("StartPosition")]
    private Transform startPosition;

    [SerializeField]
    [Header("Prefabs")]
    private GameObject printedScroll;

    [SerializeField]
    [Header("OriginalScollAO")]
    private GameObject originalScroll;
    [SerializeField]
    private GameObject shadowOriginalScroll;

    [SerializeField]
    [Header("PrintedScrolls")]
    private List<GameObject> printedScrolls;

    private GameObject tmpBlanketScroll;

    /// <summary>
    /// Index of the next entry in printedScrolls to reveal. maxCountPrintedScrolls stops it at 20,
    /// so from the 21st successful drop on, nothing new appears, but the sound still plays and
    /// CheckEndMG is still called.
    /// </summary>
    private int countPrintedScrolls;
    private int maxCountPrintedScrolls = 20;

    private string LayerOnDrag = "InvObj3DDragObject";
    private string LayerOnDefault = "ActionObjects";

    [SerializeField]
    private string initSound = string.Empty;

    [SerializeField]
    private string finishSound = string.Empty;

    public override void Awake()
    {
        base.Awake();
        // Every placed scroll starts hidden and is revealed one at a time as drops succeed.
        for (int i = 0; i < printedScrolls.Count; i++)
        {
            printedScrolls[i].SetActive(false);
        }
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);

        if (!string.IsNullOrEmpty(initSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(initSound);
        }

        // Passing false for worldPositionStays puts the copy at startPosition's origin as its
        // child. The reference is kept until the release destroys it.
        tmpBlanketScroll = Instantiate<GameObject>(printedScroll, startPosition, false);
        // Only the root and its first child move to the drag layer; deeper children keep the
        // prefab's layers. GetChild(0) needs the prefab to have at least one child.
        tmpBlanketScroll.gameObject.layer = LayerMask.NameToLayer(LayerOnDrag);
        tmpBlanketScroll.gameObject.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer(LayerOnDrag);
        originalScroll.SetActive(false);
        if (shadowOriginalScroll != null)
        {

            shadowOriginalScroll.SetActive(false);
        }


    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        // After the release, the destroyed copy compares equal to null, so late updates move
        // nothing.
        if (tmpBlanketScroll != null)
        {
            tmpBlanketScroll.transform.position = UpdatedInputPlaneHit;
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {

        Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
        RaycastHit hit;

        // The ray reaches 50 units, and the mask leaves out only the "BBT" layer. A miss counts
        // the same as a wrong target.
        if (Physics.Raycast(ray, out hit, 50.0f, ~(1 << LayerMask.NameToLayer("BBT"))))
        {
            Collider collider = hit.collider.GetComponent<Collider>();
            // Only the exact placeCollider counts as a valid drop. Any other collider that is hit
            // sends the scroll back.
            if (collider.Equals(placeCollider))
            {
                FinishMoved();
            }
            else
            {
                ReturnObjectToStartPosition();
            }
        }
        else
        {
            ReturnObjectToStartPosition();
        }
        base.FinishingActionAnimation(from);
    }

    private void ReturnObjectToStartPosition()
    {
        if (!string.IsNullOrEmpty(finishSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(finishSound);
        }
        Destroy(tmpBlanketScroll);
        originalScroll.SetActive(true);
        if (shadowOriginalScroll != null)
        {
            shadowOriginalScroll.SetActive(true);
        }

    }

    private void FinishMoved()
    {
        if (!string.IsNullOrEmpty(finishSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(finishSound);
        }
        // Reveal first, then advance the index. For example, with 3 successful drops, indices 0, 1
        // and 2 are shown and the count is 3.
        if (countPrintedScrolls < maxCountPrintedScrolls)
        {
            printedScrolls[countPrintedScrolls].SetActive(true);
            countPrintedScrolls++;
        }
        Destroy(tmpBlanketScroll);
        CheckEndMG();
    }

    protected override bool IsMGFinished()
    {
        return true;
    }
}
