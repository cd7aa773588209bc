/*
 * Lets a double click move a camera target to the clicked point on a PhysicObject-layer collider
 * while the observer is active. Setting ObserverActive runs Refresh. When active, Refresh enables
 * this object's collider on that layer and subscribes to InputManagerAdvanced's DoubleClicked
 * event; when inactive, it disables the collider and unsubscribes.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ObserveAndSetCameraTarget : BaseObserver
{
        private Collider UsedCollider;

        [SerializeField]
        private GameObject _cameraTargetToMove;
        public GameObject CameraTargetToMove
        {
                get
                {
                        return _cameraTargetToMove;
                }

                set
                {
                        _cameraTargetToMove = value;
                }
        }

        public override bool ObserverActive
        {
                get
                {
                        return base.ObserverActive;
                }

                set
                {
                        base.ObserverActive = value;
                        Refresh();
                }
        }

        /// <summary>
        /// UsedCollider is fetched before base.Start so Refresh can use it if base.Start sets
        /// ObserverActive. Refresh depends on Start having run.
        /// </summary>
        public   override void Start()
        {
                UsedCollider = GetComponent<Collider>();
                base.Start();
        }


        private void Refresh()
        {
                if (ObserverActive)
                {
                        UsedCollider.gameObject.layer = LayerMask.NameToLayer("PhysicObject");
                        UsedCollider.enabled = true;
                        // Each activation adds the handler again, so setting true twice makes one
                        // double click run it twice; removing a handler that is absent does
                        // nothing.
                        InputManagerAdvanced.Instance.DoubleClicked += Instance_DoubleClicked;
                }
                else
                {
                        UsedCollider.enabled = false;
                        InputManagerAdvanced.Instance.DoubleClicked -= Instance_DoubleClicked;
                }
        }

        private void Instance_DoubleClicked(InputInfoAdvanced info)
        {
                // Double clicks over UI zones are ignored.
                if (info.ZoneFlags.ContainsUIZone())
                {
                        return;
                }

                Ray ray = Camera.main.ScreenPointToRay(InputManagerAdvanced.Instance.CurrentScreenPosition);

                RaycastHit hit;

                bool isHit = false;

                // The ray reaches at most 25 units and tests only the PhysicObject layer, given as
                // the bit mask 1 << layer index.
                isHit = Physics.Raycast(ray, out hit, 25, (1 << LayerMask.NameToLayer("PhysicObject")));

                if (isHit && _cameraTargetToMove != null)
                {
                        _cameraTargetToMove.transform.position = hit.point;
                }

        }
}
