/*
 * Moves one action object with the drag and, on release, raycasts from the current screen
 * position. A hit on placeCollider leaves the object where it was dropped and calls CheckEndMG.
 * Anything else, including no hit, puts the object back at the start transform's local position.
 * During the drag the object sits on the drag layer with its collider off. The default layer comes
 * back in both outcomes, but the collider comes back only when the object is returned.
 */
using UnityEngine;

public class CH3_TestTubeMove : Base_MG_ActionAnimator
{
    [Header("PlaceCollider")]
    [SerializeField]
    private Collider placeCollider;

    [Header("StartPosition")]
    [SerializeField]
    private Transform startPosition;

    private string LayerOnDrag = "InvObj3DDragObject";
    private string LayerOnDefault = "ActionObjects";
    
    [SerializeField]
    private string initSound = string.Empty;
    [SerializeField]
    private string finishSound = string.Empty;

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        // Assigned before the base call, because the lines below use AnimatedActionObject to
        // change the collider and layer of this same object.
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);

        // A disabled collider is ignored by physics raycasts, so the release raycast can reach
        // what lies under the dragged object.
        AnimatedActionObject.ActionObjectCollider.enabled = false;
        if (!string.IsNullOrEmpty(initSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(initSound);
        }
        AnimatedActionObject.gameObject.layer = LayerMask.NameToLayer(LayerOnDrag);
    }

    public override void UpdateActionAnimation(Vector3 newInputPlanePoint, ActionObject from)
    {
        base.UpdateActionAnimation(newInputPlanePoint, from);
        if (AnimatedActionObject != null)
        {
            // Puts the object exactly on the base class's current input-plane hit point each
            // update, with no offset from where it was grabbed.
            AnimatedActionObject.transform.position = UpdatedInputPlaneHit;
        }
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
        RaycastHit hit;

        // Casts at most 50 units. The mask ~(1 << n) keeps every layer except "BBT".
        if (Physics.Raycast(ray, out hit, 50.0f, ~(1 << LayerMask.NameToLayer("BBT"))))
        {
            Collider HitCollider = hit.collider.GetComponent<Collider>();

            if (HitCollider.Equals(placeCollider))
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
        // Cleared only after FinishMoved or ReturnObjectToStartPosition, since both of them
        // dereference it.
        AnimatedActionObject = null;
        base.FinishingActionAnimation(from);
    }

    private void ReturnObjectToStartPosition()
    {
        if (!string.IsNullOrEmpty(finishSound))
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(finishSound);
        }
        AnimatedActionObject.transform.localPosition = startPosition.localPosition;
        AnimatedActionObject.gameObject.layer = LayerMask.NameToLayer(LayerOnDefault);
        AnimatedActionObject.ActionObjectCollider.enabled = true;
    }

    private void FinishMoved()
    {
        // The collider is left disabled, so once placed the object cannot be dragged again.
        AnimatedActionObject.gameObject.layer = LayerMask.NameToLayer(LayerOnDefault);
        CheckEndMG();
    }

    protected override bool IsMGFinished()
    {
        return true;
    }
}
