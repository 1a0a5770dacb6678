/*
 * Contract for objects that CamInteractor hovers, presses and updates each frame.
 */
namespace CamInteractions
{

    public interface IInteract
    {
        void OnPointerEnter();
        void OnPointerExit();
        void OnInteract();
        bool UpdateInteractProgress(float t);
        void OnStopInteract();
    }
}
