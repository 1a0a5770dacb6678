/*
 * Turns the mouse cursor into a pointer over the 3D scene. Each frame it raycasts from the camera
 * through the cursor to hover IInteract targets, and on the E input it starts a press interaction
 * on the hit target. It tracks one held interaction (enter) and one hovered target
 * (pointerEnterer), and hover tracking pauses while an interaction is held. InputController events
 * drive pressing, releasing and toggling control, while Update advances the held interaction's
 * progress.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace CamInteractions
{
    public class CamInteractor : MonoBehaviour
    {
        [SerializeField] private Camera cam;
        [SerializeField] private LayerMask layerMask;
        [SerializeField] private float distance;
        /// <summary>
        /// When false, Update does no raycasts at all; it is set by the game-control toggle.
        /// </summary>
        private bool _canControl = true;

        /// <summary>
        /// Target of the interaction currently held; null when nothing is pressed.
        /// </summary>
        private IInteract enter;
        /// <summary>
        /// Target currently hovered, kept so it can receive OnPointerExit when the cursor leaves it
        /// or moves onto another target.
        /// </summary>
        private IInteract pointerEnterer;

        private InputController _input;

        /// <summary>
        /// Injected by Zenject; OnEnable dereferences _input, so injection has to happen before the
        /// component is enabled.
        /// </summary>
        [Inject]
        private void Construct(InputController inputController)
        {
            _input = inputController;
        }

        public void OnEnable()
        {
            _input.OnPerformGameControl += ControlSwitched;
            _input.OnE += OnStartInteract;
        }
        public void OnDisable()
        {
            _input.OnPerformGameControl -= ControlSwitched;
            _input.OnE -= OnStartInteract;
        }

        /// <summary>
        /// Any toggle, on or off, cancels the held interaction and clears hover, so no target stays
        /// marked as pressed or hovered.
        /// </summary>
        private void ControlSwitched(bool isActive)
        {
            _canControl= isActive;

            enter?.OnStopInteract();
            enter = null;
            pointerEnterer?.OnPointerExit();
            pointerEnterer = null;
        }

        /// <summary>
        /// True on press: raycast through the cursor and, if the hit collider carries an IInteract,
        /// make it the held target and call OnInteract. False on release: stop and drop the held
        /// target if there is one.
        /// </summary>
        private void OnStartInteract(bool isInteract)
        {
            if (isInteract)
            {
                var ray = cam.ScreenPointToRay(Mouse.current
                        .position
                        .ReadValue());
                ray.direction *= distance;
                if (Physics.Raycast(ray, out var hit, distance, layerMask.value,
                    QueryTriggerInteraction.Ignore))
                {
                    if (hit.collider.TryGetComponent(out IInteract interact))
                    {
                        enter = interact;
                        enter.OnInteract();
                    }
                    else
                    {
                        isInteract = false;
                    }
                }
                else
                {
                    isInteract = false;
                }
            }
            else
            {
                if (enter != null)
                {
                    enter?.OnStopInteract();
                    enter = null;
                }
            }
        }

        void Update()
        {
            if (_canControl)
            {
                var ray = cam.ScreenPointToRay(Mouse.current
                        .position
                        .ReadValue());
                ray.direction *= distance;

                //Проверки на взаимодействие
                if (enter != null)
                {
                    // The held interaction continues only while the cursor ray still hits that
                    // same target; otherwise it is stopped at once.
                    if (Physics.Raycast(ray, out var hit, distance, layerMask.value,
                         QueryTriggerInteraction.Ignore) && hit.collider.TryGetComponent(out IInteract interact) &&
                        enter == interact)
                    {
                        // A true result means the interaction is complete; the field is cleared
                        // before OnStopInteract runs, so that callback runs with no target held.
                        if (enter.UpdateInteractProgress(Time.deltaTime))
                        {
                            var finished = enter;
                            enter = null;
                            finished.OnStopInteract();
                        }
                    }
                    else
                    {
                        enter?.OnStopInteract();
                        enter = null;
                    }
                }
                else if (Physics.Raycast(ray, out var pointHit, distance, layerMask.value,
                    QueryTriggerInteraction.Ignore) && pointHit.collider.TryGetComponent(out IInteract pointInteract))
                {
                    if (pointerEnterer == null)
                    {
                        pointInteract.OnPointerEnter();
                        pointerEnterer = pointInteract;
                    }
                    else if (pointerEnterer != pointInteract)
                    {
                        // The cursor moved straight from one target to another, so the old target
                        // gets OnPointerExit before the new one gets OnPointerEnter.
                        pointerEnterer?.OnPointerExit();
                        pointerEnterer = null;

                        pointInteract.OnPointerEnter();
                        pointerEnterer = pointInteract;
                    }
                }
                else if (pointerEnterer != null)
                {
                    // The ray hits nothing interactive now, so the previously hovered target is
                    // exited.
                    Debug.Log("Exit");
                    pointerEnterer?.OnPointerExit();
                    pointerEnterer = null;
                }
            }
        }
    }
}
