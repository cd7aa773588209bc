/*
 * Runs a simpler drag step for a blanket scroll. The prefab copy is spawned at the start transform
 * and follows the input-plane point. On release, a pointer raycast checks whether it landed on
 * placeCollider. Either way the finish sound plays, but only a drop on placeCollider calls
 * CheckEndMG. The copy is destroyed in FinishingActionAnimation whatever the outcome, and no
 * resting object is hidden or restored here.
 */
using UnityEngine;

public class Achievement_PrintPressMovingScroll : Base_MG_ActionAnimator
{
    [SerializeField]
    [Header("PlaceCollider")]
    private Collider placeCollider;

    [SerializeField]
    [Header("StartPosition")]
    private Transform startPosition;

    [SerializeField]
    [Header("Prefabs")]
    private GameObject blanketScroll;
    private GameObject tmpBlanketScroll;

    private string LayerOnDrag = "InvObj3DDragObject";
    private string LayerOnDefault = "ActionObjects";

    [SerializeField]
    private string initSound = string.Empty;

    [SerializeField]
    private string finishSound = string.Empty;

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);

        if (!string.IsNullOrEmpty(initSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(initSound);
        }

        // With worldPositionStays false, the copy sits at startPosition's origin as its child.
        tmpBlanketScroll = Instantiate<GameObject>(blanketScroll, startPosition, false);
        // The root and its first child go to the drag layer; the prefab needs at least one child
        // for GetChild(0).
        tmpBlanketScroll.gameObject.layer = LayerMask.NameToLayer(LayerOnDrag);
        tmpBlanketScroll.gameObject.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer(LayerOnDrag);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        if (tmpBlanketScroll != null)
        {
            tmpBlanketScroll.transform.position = UpdatedInputPlaneHit;
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {

        Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
        RaycastHit hit;

        // The ray reaches 50 units and skips only the "BBT" layer. A miss is handled like a drop
        // on the wrong collider.
        if (Physics.Raycast(ray, out hit, 50.0f, ~(1 << LayerMask.NameToLayer("BBT"))))
        {
            Collider collider = hit.collider.GetComponent<Collider>();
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

        // Runs after both branches, so the dragged copy never outlives the release.
        Destroy(tmpBlanketScroll);
        base.FinishingActionAnimation(from);
    }

    /// <summary>
    /// Only plays the finish sound. Removing the copy is left to the destroy that follows in
    /// FinishingActionAnimation.
    /// </summary>
    private void ReturnObjectToStartPosition()
    {
        if (!string.IsNullOrEmpty(finishSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(finishSound);
        }
    }

    private void FinishMoved()
    {
        if (!string.IsNullOrEmpty(finishSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(finishSound);
        }

        CheckEndMG();
    }

    /// <summary>
    /// Reports the mini-game as finished whenever it is queried.
    /// </summary>
    protected override bool IsMGFinished()
    {
        return true;
    }
}
